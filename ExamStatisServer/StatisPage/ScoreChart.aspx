<%@ Page Language="C#" Inherits="ExamStatisServer.StatisPage.ScoreChart" %><%-- The page answers its own oper=... requests with data and Response.End; under Mono that does
     not always stop the page, so its markup is left out of those replies. --%><% if (Request["oper"] == null) { %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title><%= scoreDistributionText %></title>
<link rel="stylesheet" href="../Scripts/StatisPage.css" />
<script src="../Scripts/chartist.min.js"></script>
<script src="../Scripts/StatisPage.js"></script>
</head>
<body>
<h3><%= scoreDistributionText %></h3>
<div id="chart"></div>
<div id="students" class="list"></div>
<script>
var bandColors = ['green', 'turquoise', 'orange', 'firebrick'];
statisGet('oper=loaddata', function (text) {
    var bands = JSON.parse(text).map(function (band, index) { band.color = band.color || bandColors[index]; return band; })
        .filter(function (band) { return band.count > 0; });
    statisPie('#chart', bands.map(function (band) { return band.name + ' ' + band.count + ' <%= peopleText %>'; }), bands.map(function (band) { return band.count; }),
        bands.map(function (band) { return band.color; }),
        function (index) {
            statisGet('oper=getstulist&choose=' + encodeURIComponent(bands[index].name), function (list) {
                statisList(document.getElementById('students'), JSON.parse(list).map(function (student) { return student.studentname + '  ' + student.right + '%'; }));
            });
        });
});
</script>
</body>
</html>
<% } %>