/*
 * Two user status kinds: CutScreen is 0 and LockScreen is 1.
 */
namespace TraceBoard.Models.Enums
{
    public enum UserStatus
    {
        CutScreen,
        LockScreen
    }
}
