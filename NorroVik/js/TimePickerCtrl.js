// Time picker of the time fields (NorroVik.UserControls.TimePickerCtrl, DateTimeCtrl).
// fmt: 0 for 12-hour ("9:30 PM"), 1 for 24-hour ("21:30").

function formatTime(h, m, fmt) {
    var mm = (m < 10 ? '0' : '') + m;
    if (fmt == 1) return h + ':' + mm;
    return (h % 12 == 0 ? 12 : h % 12) + ':' + mm + (h < 12 ? ' AM' : ' PM');
}

// Shows the half hours of the day under the text box; a click writes one.
function showTimePickerX(id, fmt) {
    var input = document.getElementById(id), list = document.getElementById(id + '_picker');
    if (!list) {
        list = document.createElement('div');
        list.id = id + '_picker';
        list.className = 'TimePicker';
        for (var i = 0; i < 48; i++) {
            var item = document.createElement('div');
            item.innerHTML = formatTime(Math.floor(i / 2), (i % 2) * 30, fmt);
            item.onclick = function () { input.value = this.innerHTML; hideTimePickerX(id); };
            list.appendChild(item);
        }
        input.parentNode.insertBefore(list, input.nextSibling);
    }
    list.style.display = 'block';
}

function hideTimePickerX(id) {
    var list = document.getElementById(id + '_picker');
    if (list) list.style.display = 'none';
}

function setCurrentTime(id, fmt) {
    var now = new Date();
    document.getElementById(id).value = formatTime(now.getHours(), now.getMinutes(), fmt);
}

function clearTime(id) {
    document.getElementById(id).value = '';
}
