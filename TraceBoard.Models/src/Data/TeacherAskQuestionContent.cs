/*
 * Entity for a teacher's question to a student, keyed by AskId, with a type and a praise score.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TraceBoard.Models.Data
{
    public class TeacherAskQuestionContent
    {
        [Key]
        public string AskId { get; set; }

        public int Type { get; set; }

        public string StudentId { get; set; }

        public int PraiseScore { get; set; }
    }
}
