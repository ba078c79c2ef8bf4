<%@ Page Language="C#" Inherits="ExamStatisServer.StatisPage.QuestionAccuracyChart" %><%-- The page answers its own oper=... requests with data and Response.End; under Mono that does
     not always stop the page, so its markup is left out of those replies. --%><% if (Request["oper"] == null) { %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title><%= answerStatisticsText %></title>
<link rel="stylesheet" href="../Scripts/StatisPage.css" />
<script src="../Scripts/chartist.min.js"></script>
<script src="../Scripts/StatisPage.js"></script>
</head>
<body>
<form id="form1" runat="server">
<asp:ImageButton ID="ImageButton1" runat="server" ImageUrl="../Images/back.svg" AlternateText="&lt;&lt;" OnClick="ImageButton1_Click" />
<h3><%= answerStatisticsText %> <%= Server.HtmlEncode(Request["id"]) %></h3>
<div id="divsubject" runat="server"></div>
<asp:Button ID="btnShowAnswer" runat="server" OnClick="btnShowAnswer_Click" />
<asp:Label ID="lblAnswer" runat="server" />
</form>
<div id="chart"></div>
<div id="students" class="list"></div>
<script>
var id = statisQuery('id');
statisGet('oper=loaddata&id=' + encodeURIComponent(id), function (text) {
    var parts = statisParse(text);
    var bars = parts[1].map(function (item) { return statisValueColor(item, '-'); });
    statisBar('#chart', parts[0], bars.map(function (bar) { return bar.value; }), bars.map(function (bar) { return bar.color; }),
        function (index) {
            statisGet('oper=getstulist&id=' + encodeURIComponent(id) + '&choose=' + encodeURIComponent(parts[0][index]), function (list) {
                statisList(document.getElementById('students'), JSON.parse(list).map(function (student) { return student.stuname + '  ' + student.time + 's'; }));
            });
        });
});
</script>
</body>
</html>
<% } %>