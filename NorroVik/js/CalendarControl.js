// Date picker of the date fields (NorroVik.UserControls.CalendarCtrl, DateTimeCtrl).

// Writes date d into the text box as format fmt (yyyy, MMM, MM, dd, M, d), e.g. "MM/dd/yyyy".
function formatDate(d, fmt) {
    var two = function (n) { return (n < 10 ? '0' : '') + n; };
    return fmt.replace('yyyy', d.getFullYear()).replace('MMM', d.toLocaleString('en', { month: 'short' })).replace('MM', two(d.getMonth() + 1))
        .replace('dd', two(d.getDate())).replace(/\bM\b/, d.getMonth() + 1).replace(/\bd\b/, d.getDate());
}

// Shows a month under the text box; a click on a day writes it and closes the month.
function showCalendarControl(input, fmt, month) {
    var cal = document.getElementById('CalendarControl');
    if (!cal) {
        cal = document.createElement('div');
        cal.id = 'CalendarControl';
        document.body.appendChild(cal);
    }
    var parsed = new Date(input.value);
    month = month || (isNaN(parsed) ? new Date() : parsed);
    month = new Date(month.getFullYear(), month.getMonth(), 1);
    var html = '<table><tr><td class="CalNav" data-m="-1">&lt;</td><td colspan="5">'
        + month.toLocaleString('en', { month: 'long', year: 'numeric' }) + '</td><td class="CalNav" data-m="1">&gt;</td></tr><tr>';
    for (var i = 0; i < month.getDay(); i++) html += '<td></td>';
    for (var d = new Date(month); d.getMonth() == month.getMonth(); d.setDate(d.getDate() + 1)) {
        if (d.getDay() == 0 && d.getDate() > 1) html += '</tr><tr>';
        html += '<td class="CalDay">' + d.getDate() + '</td>';
    }
    cal.innerHTML = html + '</tr></table>';
    var r = input.getBoundingClientRect();
    cal.style.left = (r.left + window.pageXOffset) + 'px';
    cal.style.top = (r.bottom + window.pageYOffset) + 'px';
    cal.style.display = 'block';
    cal.onclick = function (e) {
        var t = e.target;
        if (t.className == 'CalNav')
            showCalendarControl(input, fmt, new Date(month.getFullYear(), month.getMonth() + Number(t.getAttribute('data-m')), 1));
        else if (t.className == 'CalDay') {
            input.value = formatDate(new Date(month.getFullYear(), month.getMonth(), Number(t.innerHTML)), fmt);
            cal.style.display = 'none';
        }
    };
}

function setCurrentDate(id, fmt) {
    document.getElementById(id).value = formatDate(new Date(), fmt);
}

function clearDate(id) {
    document.getElementById(id).value = '';
}
