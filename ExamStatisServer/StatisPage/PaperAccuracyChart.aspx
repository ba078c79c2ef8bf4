<%@ Page Language="C#" Inherits="ExamStatisServer.StatisPage.PaperAccuracyChart" %><%-- The page answers its own oper=... requests with data and Response.End; under Mono that does
     not always stop the page, so its markup is left out of those replies. --%><% if (Request["oper"] == null) { %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title><%= paperAccuracyText %></title>
<link rel="stylesheet" href="../Scripts/StatisPage.css" />
<script src="../Scripts/chartist.min.js"></script>
<script src="../Scripts/StatisPage.js"></script>
</head>
<body>
<h3><%= paperAccuracyText %></h3>
<div><%= questionNumberText %> / <%= accuracyText %>(%)</div>
<div id="chart"></div>
<script>
statisGet('oper=loaddata', function (text) {
    var parts = statisParse(text);
    var labels = parts[0].map(String);
    var bars = parts[1].map(function (item) { return statisValueColor(item, '@'); });
    statisBar('#chart', labels, bars.map(function (bar) { return bar.value; }), bars.map(function (bar) { return bar.color; }),
        function (index) { location.href = 'QuestionAccuracyChart.aspx?id=' + labels[index]; });
});
</script>
</body>
</html>
<% } %>