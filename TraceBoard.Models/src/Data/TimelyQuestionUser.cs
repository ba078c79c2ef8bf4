/*
 * Entity for one user's entry in a timely question, keyed by RecordID and linked to its record
 * through TimelyQuestionRecordID. HaveSucess is stored as a string, not a bool.
 */
using System.ComponentModel.DataAnnotations;

namespace TraceBoard.Models.Data
{
    public class TimelyQuestionUser
    {
        [Key]
        public string RecordID { get; set; }

        public string UserID { get; set; }

        public string TimelyQuestionRecordID { get; set; }

        public long EndTime { get; set; }

        public string HaveSucess { get; set; }

        public string rpbk1 { get; set; }

        public string rpbk2 { get; set; }

        public string rpbk3 { get; set; }
    }
}
