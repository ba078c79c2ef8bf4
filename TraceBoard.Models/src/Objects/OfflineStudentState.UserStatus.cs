/*
 * Holds one student's name, id, IP address, string page index and integer online flag as settable
 * properties.
 */
namespace TraceBoard.Models.Objects
{
    public partial class OfflineStudentState
    {
        public string username { get; set; }
        public string userid { get; set; }
        public string userip { get; set; }
        public string pageindex { get; set; }
        public int isonline { get; set; }
    }
}
