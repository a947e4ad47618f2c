// Check boxes of the list grid (NorroVik.UserControls.DataList).

// Puts the ids of the checked boxes named `name`, joined by form feeds, into the hidden field
// `hiddenId`, which the grid reads back on postback.
function GetSelectedIDs(name, hiddenId) {
    var boxes = document.getElementsByName(name), ids = [];
    for (var i = 0; i < boxes.length; i++)
        if (boxes[i].checked) ids.push(boxes[i].id);
    document.getElementsByName(hiddenId)[0].value = ids.join('\f');
    return true;
}

// Ticks the "all" box when every box is checked.
function CheckOne(allId, name) {
    var boxes = document.getElementsByName(name), all = boxes.length > 0;
    for (var i = 0; i < boxes.length; i++)
        if (!boxes[i].checked) all = false;
    document.getElementById(allId).checked = all;
}

// Sets every box like the "all" box.
function CheckAll(allId, name) {
    var boxes = document.getElementsByName(name), on = document.getElementById(allId).checked;
    for (var i = 0; i < boxes.length; i++)
        boxes[i].checked = on;
    return true;
}
