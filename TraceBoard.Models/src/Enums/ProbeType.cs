/*
 * Lists the kinds of probe as a short-backed enum; a default value of 0 matches no named kind.
 */
namespace TraceBoard.Models.Enums
{
    public enum ProbeType : short
    {
        Self = 1,
        Common = 2,
        SelfCheck = 3,
        SelfPromotion = 4,
        TimelyAnswer = 5
    }
}
