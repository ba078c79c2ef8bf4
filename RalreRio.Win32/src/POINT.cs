namespace RalreRio.Win32.Struct
{
    /// <summary>Win32 POINT: a position in screen or client coordinates.</summary>
    internal struct POINT
    {
        internal int x;

        internal int y;
    }
}
