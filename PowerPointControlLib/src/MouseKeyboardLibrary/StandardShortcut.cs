/*
 * Common editing and file shortcuts, numbered implicitly from zero.
 */
namespace MouseKeyboardLibrary
{
    public enum StandardShortcut
    {
        Copy,
        Cut,
        Paste,
        SelectAll,
        Save,
        Open,
        New,
        Close,
        Print
    }
}
