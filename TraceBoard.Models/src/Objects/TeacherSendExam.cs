/*
 * Exam question payload: exam and question ids, plus a list of StudentAnswer entries that each
 * hold a user's id, name and answer text.
 */
using System;
using System.Collections.Generic;

namespace TraceBoard.Models.Objects
{
    public class TeacherSendExam
    {
        public String examid { get; set; }

        public String questionid { get; set; }

        public List<StudentAnswer> students { get; set; }
    }


    public class StudentAnswer
    {
        public String userid { get; set; }
        public String username { get; set; }
        public String answer { get; set; }
    }
}
