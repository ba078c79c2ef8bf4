/*
 * Entity for one logged message: source IP, action id, content, description, direction, success
 * flag and lesson.
 */
using System.ComponentModel.DataAnnotations;
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.Data
{
    public class Log
    {
        [Key ]
        public long Id { get; set; }
        public string IpAddress { get; set; }
        public int ActionId { get; set; }
        public string Content { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// An integer direction. MessageDirection defines Up as 0 and Down as 1.
        /// </summary>
        public int Direction { get; set; }
        public bool IsSucceeded { get; set; }
        public string LessionId { get; set; }
    }
}
