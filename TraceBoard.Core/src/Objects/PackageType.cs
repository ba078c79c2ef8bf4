/*
 * Package kinds, explicitly numbered zero to three, with Invalid last.
 */
namespace TraceBoard.Core.Objects
{
    public enum PackageType
    {
        BeatConnection = 0,
        BusinessRequest = 1,
        UnitTest = 2,
        Invalid = 3,
    }
}
