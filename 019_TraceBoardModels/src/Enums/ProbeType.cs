namespace TraceBoard.Models.Enums
{
    public enum ProbeType : short
    {
        Self = 1,
        Common = 2
    }
}
