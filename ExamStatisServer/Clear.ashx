<%@ WebHandler Language="C#" Class="ExamStatisServer.Clear" %>
