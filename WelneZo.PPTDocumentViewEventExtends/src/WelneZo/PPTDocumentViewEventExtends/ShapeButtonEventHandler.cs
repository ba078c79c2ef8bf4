/*
 * Handler signature for shape button events, which carries a ShapeButtonEventArgs.
 */
namespace WelneZo.PPTDocumentViewEventExtends
{
  public delegate void ShapeButtonEventHandler(object sender, ShapeButtonEventArgs e);
}
