/*
 * Payload that pairs one exam paper's content with the list of students taking it; each student
 * has an id, a name, a gender code and a photo URL.
 */
using ExamStatisServer.Objects.Model;
using System.Collections.Generic;

namespace ExamStatisServer.Objects.RequestData
{
    public class ExamInfo
    {
        public StudentExamintionContentNew paper { get; set; }

        public List<StudentInfo> students { get; set; }
    }

    public class StudentInfo
    {
        public string studentid { get; set; }
        public string studentname { get; set; }
        public int gender { get; set; }
        public string photourl { get; set; }
    }
}
