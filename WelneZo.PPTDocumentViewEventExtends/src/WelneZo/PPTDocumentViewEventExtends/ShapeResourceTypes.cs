/*
 * Resource kinds numbered 0 to 6 in declaration order.
 */
namespace WelneZo.PPTDocumentViewEventExtends
{
  public enum ShapeResourceTypes
  {
    Default,
    Question,
    Exam,
    Sound,
    Movie,
    Kmind,
    Video,
    /// <summary>
    /// NULL is an alias of Default, and both are 0, so converting 0 to text may give either name.
    /// </summary>
    NULL = Default,
  }
}
