/*
 * Question kinds coded in steps of ten, with Line and Subjective adjacent at 60 and 61.
 */
namespace TraceBoard.Models.Enums
{
    public enum QuestionType
    {
        OneChoise = 10,
        MultiChoise = 20,
        Decide = 30,
        FillBank = 40,
        Line = 60,
        Subjective = 61
    }
}
