/*
 * A type with no members; Json.NET serializes it as an empty object.
 */
namespace TraceBoard.Models.CloudProxy.Objects
{
    public class QuestionResource
    {
    }
}
