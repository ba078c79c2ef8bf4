/*
 * Entity record that locates an exam file by lesson, paper and time, with KeyID as its key.
 */
namespace ExamStatisServer.Data.Model
{
    public class ExamData
    {

        [System.ComponentModel.DataAnnotations.Key]
        public string KeyID { get; set; }
        public string lessonid { get; set; }

        public string paperid { get; set; }

        public string time { get; set; }

        public string exampath { get; set; }

    }
}
