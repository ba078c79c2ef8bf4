/*
 * Wraps a single LessionStatusType value in the settable status property.
 */
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class LessonStatusReturn
    {
        public LessionStatusType status { get; set; }
    }
}
