/*
 * Lesson scene kinds numbered implicitly from 0, so inserting or reordering members shifts the
 * numeric values of those after it.
 */
namespace TraceBoard.Models.Enums
{
    public enum LessionSceneType
    {
        ViewAttendance,
        ReceiveLessionHomework,
        ReceiveGuidanceHomework,
        TimelyQuestion,
        TimelyTesting,
        LessionExamination,
        SelfProbel,
        GroupProbel,
        Exercise,
        ClassActivity,
    }
}
