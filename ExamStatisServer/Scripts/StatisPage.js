/*
 * Script of the statistics pages: asks the page itself for its data (oper=...), reads the
 * ';'-separated series the page returns and draws them with Chartist.
 */

// Asks the current page for data: query is e.g. "oper=loaddata&id=1.2".
function statisGet(query, done) {
    var request = new XMLHttpRequest();
    request.open('GET', location.pathname + '?' + query + '&_=' + new Date().getTime());
    request.onload = function () { done(request.responseText); };
    request.send();
}

// "[1.1,1.2];['50@green']" -> [[1.1, 1.2], ['50@green']]: each part is a script literal.
function statisParse(text, count) {
    var parts = text.split(';');
    if (count && parts.length > count) {
        parts = parts.slice(0, count - 1).concat([parts.slice(count - 1).join(';')]);
    }
    return parts.map(function (part) {
        try { return new Function('return ' + part)(); } catch (e) { return part; }
    });
}

// "12-green" or "50@green" -> { value: 12, color: 'green' }
function statisValueColor(text, separator) {
    var at = String(text).lastIndexOf(separator);
    return { value: parseFloat(String(text).substring(0, at)), color: String(text).substring(at + 1) };
}

function statisStyle(chart, type, color, width) {
    chart.on('draw', function (context) {
        if (context.type === type) {
            var style = (type === 'slice' ? 'fill:' : 'stroke:') + color(context) + (width ? ';stroke-width:' + width + 'px' : '');
            context.element.attr({ style: style });
            if (chart.statisClick) {
                context.element.getNode().style.cursor = 'pointer';
                context.element.getNode().addEventListener('click', function () { chart.statisClick(context.index); });
            }
        }
    });
}

// Bars, one colour each; onClick(index) when a bar is clicked.
function statisBar(element, labels, values, colors, onClick) {
    var options = { height: (parseInt(statisQuery('height')) || 400) + 'px', axisY: { onlyInteger: true } };
    if (statisQuery('width')) {
        options.width = statisQuery('width') + 'px';
    }
    var chart = new Chartist.BarChart(element, { labels: labels, series: [values] }, options);
    chart.statisClick = onClick;
    statisStyle(chart, 'bar', function (context) { return colors[context.index]; }, 24);
    return chart;
}

// Stacked bars: one series per row of values, each value with its own colour.
function statisStackedBar(element, labels, series, colors, width) {
    var options = { stackBars: true, height: '500px', axisY: { onlyInteger: true } };
    if (width) {
        options.width = width + 'px';
    }
    var chart = new Chartist.BarChart(element, { labels: labels, series: series }, options);
    statisStyle(chart, 'bar', function (context) { return colors[context.seriesIndex][context.index]; }, 20);
    return chart;
}

// A pie, one colour per slice; onClick(index) when a slice is clicked.
function statisPie(element, labels, values, colors, onClick) {
    var chart = new Chartist.PieChart(element, { labels: labels, series: values }, { height: '400px' });
    chart.statisClick = onClick;
    statisStyle(chart, 'slice', function (context) { return colors[context.index]; });
    return chart;
}

// Writes rows of text into element, one line each.
function statisList(element, rows) {
    element.innerHTML = '';
    rows.forEach(function (row) {
        var line = document.createElement('div');
        line.textContent = row;
        element.appendChild(line);
    });
}

function statisQuery(name) {
    var match = new RegExp('[?&]' + name + '=([^&]*)').exec(location.search);
    return match ? decodeURIComponent(match[1]) : null;
}

// Opens a student's answered paper: /result renders it and returns its address.
function OpenUserResult(studentId) {
    var body = document.body;
    var request = new XMLHttpRequest();
    request.open('GET', '/result?lessonid=' + encodeURIComponent(body.getAttribute('data-lessonid'))
        + '&paperid=' + encodeURIComponent(body.getAttribute('data-paperid'))
        + '&studentid=' + encodeURIComponent(studentId));
    request.onload = function () { window.open(request.responseText, '_blank'); };
    request.send();
}
