/*
 * Holds a single integer status value for a statistics service reply.
 */
namespace ExamStatisServer.Objects.Model
{
    public class StatisticsServiceReturn
    {
        public int status { set; get; }
    }
}
