/*
 * Buttons whose values equal the matching down flags in MouseEventTypes.
 */
namespace MouseKeyboardLibrary
{
    public enum MouseButton
    {
        Left = 0x0002,
        Right = 0x0008,
        Middle = 0x0020
    }
}
