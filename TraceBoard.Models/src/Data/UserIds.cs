/*
 * A fixed user id that stands for WelneZo.
 */
namespace TraceBoard.Models.Data
{
    public class UserIds
    {
        public const string WelneZoUserId = "04DC56B4B5CB49B3B6A765ED83D77C73";
    }
}
