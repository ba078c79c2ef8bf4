/*
 * Replaces the lesson id held in Current.LessionId with the given string, unchecked.
 */
using TraceBoard.Models.Data;

namespace TraceBoard.Models.ClassModel
{
    internal partial class Global
    {
        private void UpdateLessonid(string newLessonid)
        {
            Current.LessionId = newLessonid;
        }
    }
}
