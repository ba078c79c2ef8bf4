/*
 * Entity record tying a student's answer file path and time to a lesson and paper, keyed by KeyID.
 */
namespace ExamStatisServer.Data.Model
{
    public class AnswerData
    {

        [System.ComponentModel.DataAnnotations.Key]
        public string KeyID { get; set; }
        public string lessonid { get; set; }

        public string paperid { get; set; }

        public string stuid { get; set; }

        public string stuname { get; set; }

        public string time { get; set; }

        public string answerpath { get; set; }

    }
}
