/*
 * Int-valued status codes: 200 succeed, 300 business error, 500 server error, 600 invalid request.
 */
namespace TraceBoard.Core
{
    public enum StatusCode:int
    {
        Succeed = 200,
        BusinessError = 300,
        ServerError = 500,
        InvalidRequest = 600,
    }
}
