/*
 * String tags for kinds of score: praise, self score, teacher score, class evaluation and scores
 * between students.
 */
namespace TraceBoard.Models.Enums
{
    public class ScoreType
    {
        public const string Praising = "Praising";
        public const string ScoreBySelf = "ScoreBySelf";
        public const string ScoreByTeacher = "ScoreByTeacher";
        public const string ClassEvaluation = "ClassEvaluation";
        public const string ScoreBetweenStudents = "ScoreBetweenStudents";
    }
}
