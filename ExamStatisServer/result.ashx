<%@ WebHandler Language="C#" Class="ExamStatisServer.result" %>
