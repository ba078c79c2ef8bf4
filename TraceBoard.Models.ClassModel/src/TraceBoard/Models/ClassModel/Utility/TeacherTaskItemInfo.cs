/*
 * Carries a question id and a URL string, with no logic.
 */
namespace TraceBoard.Models.ClassModel.Utility
{
    public class TeacherTaskItemInfo
    {
        public string pquestionid { get; set; }
        public string purl { get; set; }

    }
}
