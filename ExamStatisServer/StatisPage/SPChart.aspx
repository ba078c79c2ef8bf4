<%@ Page Language="C#" Inherits="ExamStatisServer.StatisPage.SPChart" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title><%= reportCardText %></title>
<link rel="stylesheet" href="../Scripts/StatisPage.css" />
<script src="../Scripts/StatisPage.js"></script>
<style>table { border-collapse: collapse; } th, td { border: 1px solid #ccc; padding: 2px 6px; text-align: center; }</style>
</head>
<body data-lessonid="<%: ExamStatisServer.Utility.Config.Instance.CurrentLessionId %>" data-paperid="<%: ExamStatisServer.Utility.Config.Instance.CurrentPaperId %>">
<h3><%= reportCardText %></h3>
<div><%= clickNameHintText %></div>
<form id="form1" runat="server">
<%-- The code names each row's button after its student; Mono does not find a renamed button on
     postback, so the click opens the student's paper in the browser (OpenUserResult). --%>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" EnableViewState="false" OnRowCreated="GridView1_RowCreated">
<Columns>
<asp:TemplateField><ItemTemplate><asp:Button ID="btnName" runat="server" OnClick="ShowExam" OnClientClick="OpenUserResult(this.name.split('$').pop()); return false;" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="正确率" />
</Columns>
</asp:GridView>
</form>
</body>
</html>
