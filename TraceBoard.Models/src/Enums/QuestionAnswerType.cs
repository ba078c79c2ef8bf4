/*
 * Ways of answering a question, numbered 1 to 7, including success results for pre-emptive answers
 * and hand-ups.
 */
namespace TraceBoard.Models.Enums
{
    public enum QuestionAnswerType
    {
        PreemptiveAnswer = 1,
        HandUp = 2,
        Random = 3,
        PointOut = 4,
        TimelyTest = 5,
        PreemptiveAnswerSuccess = 6,
        HandUpSuccess = 7
    }
}
