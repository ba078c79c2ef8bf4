/*
 * Entity record for a student listed under a lesson and paper, with an integer gender code, photo
 * URL and KeyID key.
 */
namespace ExamStatisServer.Data.Model
{
    public class Students
    {

        [System.ComponentModel.DataAnnotations.Key]
        public string KeyID { get; set; }

        public string lessonid { get; set; }

        public string paperid { get; set; }
        public string studentid { get; set; }

        public string studentname { get; set; }

        public int gender { get; set; }

        public string photourl { get; set; }
    }
}
