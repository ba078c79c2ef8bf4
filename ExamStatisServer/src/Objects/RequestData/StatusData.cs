/*
 * Defines message envelopes that pair a StatusType and a time string with a payload. StatusData
 * carries an untyped object, while the other three classes fix the payload to exam info, one
 * student's answer, or a submitted answer set. StudentItemInfo is the per-answer payload: it
 * locates one question by paper, main number and question number, and holds the chosen option.
 */
using ExamStatisServer.Request.Model;

namespace ExamStatisServer.Objects.RequestData
{
    public class StatusData
    {
        public StatusType status { get; set; }
        public string time { get; set; }
        public object data { get; set; }
    }

    public class SendExamData
    {
        public StatusType status { get; set; }
        public string time { get; set; }
        public ExamInfo data { get; set; }
    }

    public class StudentSendNextData
    {
        public StatusType status { get; set; }
        public string time { get; set; }
        public StudentItemInfo data { get; set; }
    }

    public class StuSubmitExamData{
        public StatusType status { get; set; }
        public string time { get; set; }
        public StudentExamintionAnswerNew data { get; set; }
    }

    public class StudentItemInfo
    {
        public string studentid { get; set; }
        public string studentname { get; set; }
        public int gender { get; set; }
        public string paperid { get; set; }
        public int papermainnum { get; set; }
        public int paperquestionnum { get; set; }
        public string paperquestionid { get; set; }
        public string paperoption { get; set; }
    }
}
