<%@ Page Language="C#" Inherits="ExamStatisServer.StatisPage.ProcessChart" %><%-- The page answers its own oper=... requests with data and Response.End; under Mono that does
     not always stop the page, so its markup is left out of those replies. --%><% if (Request["oper"] == null) { %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title><%= answerProcessText %></title>
<link rel="stylesheet" href="../Scripts/StatisPage.css" />
<script src="../Scripts/chartist.min.js"></script>
<script src="../Scripts/StatisPage.js"></script>
</head>
<body>
<h3><%= answerProcessText %></h3>
<div><%= studentText %></div>
<div id="chart" class="chartscroll"></div>
<script>
statisGet('oper=loaddata', function (text) {
    var parts = statisParse(text);
    var cells = parts[2].map(function (row) { return row.map(function (item) { return statisValueColor(item, '-'); }); });
    // More students than fit: the chart gets wider and scrolls.
    var width = parts[3] === true ? 1000 * 100 / (parts[5] - parts[4]) : null;
    statisStackedBar('#chart', parts[1], cells.map(function (row) { return row.map(function (cell) { return cell.value; }); }),
        cells.map(function (row) { return row.map(function (cell) { return cell.color; }); }), width);
});
</script>
</body>
</html>
<% } %>