/*
 * Handler signature that delivers event data as string key–value pairs in a dictionary.
 */
using System.Collections.Generic;

namespace WelneZo.PPTDocumentViewEventExtends
{
  public delegate void PPTRunViewVBEMouseEventHandler(object sender, Dictionary<string, string> dicEventArgs);
}
