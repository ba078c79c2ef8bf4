/*
 * Data shapes for per-student course and homework states and for homework answer statistics, where
 * each question lists its answers and each answer lists the students who gave it. List members
 * have no initializer and stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace TraceBoard.Models.Objects
{
    [Serializable]
    public class GuidanceState
    {
        public string pstudentid { get; set; }
        /// <summary>
        /// pstate is a plain int whose values are not fixed in this code.
        /// </summary>
        public int pstate { get; set; }
    }
    public class GuidanceList
    {
        public List<GuidanceState> pcourse { get; set; }
    }

    [Serializable]
    public class HomeworkState
    {
        public string pstudentid { get; set; }
        public int pstate { get; set; }
    }
    [Serializable]
    public class HomeworkStateList
    {
        public List<HomeworkState> phomework { get; set; }
    }

    [Serializable]
    public class GuidanceStateList
    {
        /// <summary>
        /// Holds HomeworkState items, not GuidanceState, though the two classes have the same
        /// members.
        /// </summary>
        public List<HomeworkState> pcourse { get; set; }
    }

    [Serializable]
    public class HomeworkStatistic
    {
        public List<Question> phomework { get; set; }
    }

    /// <summary>
    /// Same members as ExaminationQuestion, except that panswer holds QuestionAnswer instead of
    /// ExaminationAnswer, so values can be copied across field by field.
    /// </summary>
    [Serializable]
    public class Question
    {
        public string pquestionid { get; set; }
        public string pquestion { get; set; }
        public float prightscale { get; set; }
        public string prightanswer { get; set; }
        public List<QuestionAnswer> panswer { get; set; }
    }
    [Serializable]
    public class QuestionAnswer
    {
        public string pcontent { get; set; }
        public string pcontent_text { get; set; }
        public float pscale { get; set; }
        public List<Student> pstudent { get; set; }
    }
}
