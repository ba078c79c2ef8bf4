<%@ WebHandler Language="C#" Class="ExamStatisServer.geturlHandler" %>
