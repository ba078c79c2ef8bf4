/*
 * Links a user's chosen option key to a question id.
 */
namespace TraceBoard.Models.Objects
{
    public class UserQuestionOption
    {
        public string QuestionId { get; set; }
        public string UserId { get; set; }
        public string OptionKey { get; set; }
    }
}
