/*
 * Reply payload for a licence call: code, error code, data and error message, all strings.
 */
namespace TraceBoard.Models.NewAuthorize
{
    public class openlicenseretdata
    {
        public string code { get; set; }
        public string errorCode { get; set; }
        public string data { get; set; }
        public string errorMessage { get; set; }
    }
}
