<%@ WebHandler Language="C#" Class="ExamStatisServer.verHandler" %>
