/*
 * Wraps a single presult string, with no other members or logic.
 */
namespace TraceBoard.Models.CloudProxy.Objects
{
    public class UrlResult
    {
        public string presult { get; set; }
    }
}
