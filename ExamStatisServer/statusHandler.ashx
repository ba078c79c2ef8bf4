<%@ WebHandler Language="C#" Class="ExamStatisServer.statusHandler" %>
