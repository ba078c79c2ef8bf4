/*
 * A three-level rating running from Fully (0) through Little to Ignorant (2).
 */
namespace TraceBoard.Models.Enums
{
    public enum ClassRealizeType
    {
        Fully = 0,
        Little = 1,
        Ignorant = 2
    }
}
