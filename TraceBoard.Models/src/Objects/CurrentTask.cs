/*
 * Holds the current task as an int type code and a string id.
 */
namespace TraceBoard.Models.Objects
{
    public class CurrentTask
    {
        public int TaskType { get; set; }
        public string TaskID { get; set; }
    }
}
