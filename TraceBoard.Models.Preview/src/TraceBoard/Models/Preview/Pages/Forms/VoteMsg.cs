/*
 * Holds one vote message: card id, answer, repeat flag and version, all as strings.
 */
namespace TraceBoard.Models.Preview.Pages.Forms
{
    public class VoteMsg
    {
        public string CardID { get; set; }

        public string Answer { get; set; }

        public string RepeatFlag { get; set; }

        public string Version { get; set; }
    }
}
