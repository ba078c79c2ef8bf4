/*
 * Plain data holder with one settable string property, ver, and no behavior.
 */
namespace ExamStatisServer.Request.RequestData
{
    public class StatisticeVersion
    {
        public string ver { get; set; }
    }
}
