/*
 * Status and message of a resume attempt, defaulting to ResumeErrorCode.Others and an empty
 * message.
 */
namespace TraceBoard.Models.Objects
{
    public class ResumeConnectionStatus
    {
        public ResumeErrorCode pstatus { get; set; }
        public string pmessage { get; set; }
        public ResumeConnectionStatus()
        {
            pstatus = ResumeErrorCode.Others;
            pmessage = string.Empty;
        }
    }
}
