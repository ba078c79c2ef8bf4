/*
 * Application error categories, explicitly numbered one through seven.
 */
namespace TraceBoard.Core.Exceptions
{
    public enum ApplicationErrorCode
    {
        Server = 1,
        Application = 2,
        Config = 3,
        Moduler = 4,
        Handler = 5,
        Controller = 6,
        Business = 7,
    }
}
