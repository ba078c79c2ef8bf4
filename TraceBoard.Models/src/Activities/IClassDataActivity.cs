/*
 * Host-bound contract for class data: check for lesson data or whether it can resume, then
 * serialize, deserialize or clear it.
 */
using System.Runtime.Serialization.Json;
using TraceBoard.Models.Data;

namespace TraceBoard.Models.Activities
{
    public interface IClassDataActivity : IHost
    {
        void ReviewClassInitialize();
        bool HasLessonData { get; }
        bool CanLessonResume();
        void Serialize();
        void Deserialize();
        void ClearData();
    }
}
