<%@ WebHandler Language="C#" Class="ExamStatisServer.StatisPage.GetStatusData" %>
