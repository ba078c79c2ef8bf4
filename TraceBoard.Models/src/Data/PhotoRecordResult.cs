/*
 * Entity for a photo result, keyed by ResultId, holding a user, a file path and an integer type.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TraceBoard.Models.Data
{
    public class PhotoRecordResult
    {
        [Key]
        public string ResultId { get; set; }

        public string UserId { get; set; }

        public string FilePath { get; set; }

        public int Type { get; set; }
    }
}
