/*
 * Rule kinds Last, Remove, Append and Clear, numbered zero to three.
 */
namespace TraceBoard.Core
{
    public enum RuleTypes
    {
        Last = 0,
        Remove = 1,
        Append = 2,
        Clear = 3,
    }
}
