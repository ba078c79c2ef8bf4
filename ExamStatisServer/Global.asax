<%@ Application Language="C#" Inherits="ExamStatisServer.Global" %>
