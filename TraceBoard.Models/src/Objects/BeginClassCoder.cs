/*
 * Class with only an empty parameterless constructor and no members.
 */
namespace TraceBoard.Models.Objects
{
    public class BeginClassCoder
    {
        public BeginClassCoder()
        {
        }
    }
}
