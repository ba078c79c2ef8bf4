/*
 * Action kinds numbered 0 to 3 in declaration order, with Default as 0.
 */
namespace WelneZo.PPTDocumentViewEventExtends
{
  public enum ShapeActionTypes
  {
    Default,
    QuestionSend,
    ExamSend,
    ExamView,
  }
}
