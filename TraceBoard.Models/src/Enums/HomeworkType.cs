/*
 * Two homework kinds with implicit values: Guidance is 0 and Lession is 1.
 */
namespace TraceBoard.Models.Enums
{
    public enum HomeworkType
    {
        Guidance,
        Lession
    }
}
