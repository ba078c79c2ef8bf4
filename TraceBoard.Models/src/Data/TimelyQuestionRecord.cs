/*
 * Entity for a timely question record, keyed by its id, with a record type, a start time and a
 * subtype.
 */
using System.ComponentModel.DataAnnotations;

namespace TraceBoard.Models.Data
{
    public class TimelyQuestionRecord
    {

        [Key]
        public string TimelyQuestionRecordID { get; set; }

        public string RecordType { get; set; }

        public long StartTime { get; set; }

        public int SubType { get; set; }
    }
}
