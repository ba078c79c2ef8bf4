/*
 * Four int edges, so width is Right minus Left.
 */
namespace PowerPointControlLib
{
    //  Win32矩形对象
    //  （*注意：这个与.NET Framework类库中的Rectangle是不同的）
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
