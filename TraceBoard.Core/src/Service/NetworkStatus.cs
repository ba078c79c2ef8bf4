/*
 * Five signal levels ordered NoSignal to Strong, implicitly numbered zero to four.
 */
namespace TraceBoard.Core.Service
{
    public enum NetworkStatus
    {
        NoSignal,
        Weakness,
        Medium,
        MediumAbove,
        Strong
    }
}
