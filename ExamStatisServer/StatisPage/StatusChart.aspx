<%@ Page Language="C#" Inherits="ExamStatisServer.StatisPage.StatusChart" %><%-- The page answers its own oper=... requests with data and Response.End; under Mono that does
     not always stop the page, so its markup is left out of those replies. --%><% if (Request["oper"] == null) { %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title><%= completionText %></title>
<link rel="stylesheet" href="../Scripts/StatisPage.css" />
<script src="../Scripts/chartist.min.js"></script>
<script src="../Scripts/StatisPage.js"></script>
</head>
<body>
<h3><%= completionText %></h3>
<div><%= questionNumberText %> / <%= accuracyText %>(%)</div>
<div id="chart"></div>
<div><%= handedInCountText %>: <span id="submitCount"></span></div>
<div id="submitStatis" runat="server"></div>
<script>
var chart = null;
function showStatus(labels, values, submitCount) {
    var colors = values.map(function () { return 'green'; });
    if (chart) {
        chart.update({ labels: labels, series: [values] });
    } else {
        chart = statisBar('#chart', labels, values, colors);
    }
    document.getElementById('submitCount').textContent = submitCount;
}
// "keys;values;[''];[submitCount];studentsCount;paperid;lessonid", then every 5 seconds
// GetStatusData.ashx: "values;[submitCount];who submitted (html)".
statisGet('oper=statuschartdata', function (text) {
    var parts = statisParse(text);
    var labels = parts[0].map(String);
    showStatus(labels, parts[1], parts[3][0] + ' / ' + parts[4]);
    setInterval(function () {
        var request = new XMLHttpRequest();
        request.open('GET', 'GetStatusData.ashx?paperid=' + encodeURIComponent(parts[5]) + '&lessionid=' + encodeURIComponent(parts[6]) + '&_=' + new Date().getTime());
        request.onload = function () {
            var status = statisParse(request.responseText, 3);
            showStatus(labels, status[0], status[1][0] + ' / ' + parts[4]);
            document.getElementById('<%= submitStatis.ClientID %>').innerHTML = status[2];
        };
        request.send();
    }, 5000);
});
</script>
</body>
</html>
<% } %>