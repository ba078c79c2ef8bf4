/*
 * Error codes carried by CloudProxyException.ErrorCode.
 */
namespace TraceBoard.Models.CloudProxy
{
    public enum CloudErrorCode
    {
        ParameterError = -1,

        /// <summary>
        /// Implicitly 0, one past ParameterError's explicit -1.
        /// </summary>
        EmptyJsonReturn
    }
}
