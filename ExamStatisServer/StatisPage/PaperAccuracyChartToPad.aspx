<%@ Page Language="C#" Inherits="ExamStatisServer.StatisPage.PaperAccuracyChartToPad" %><%-- The page answers its own oper=... requests with data and Response.End; under Mono that does
     not always stop the page, so its markup is left out of those replies. --%><% if (Request["oper"] == null) { %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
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
    statisBar('#chart', labels, parts[1], parts[1].map(function (value) { return value > 0 ? 'green' : 'red'; }),
        function (index) { location.href = 'QuestionAccuracyChartToPad.aspx?id=' + labels[index]; });
});
</script>
</body>
</html>
<% } %>