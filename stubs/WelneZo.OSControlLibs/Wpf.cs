/*
 * Stand-in for the WPF types the lesson-package opener (WelneZo.TbpOpenSelector) names, which Mono lacks: a routed
 * event with its handler and arguments, and the hyperlink whose Tag says what a click asks for.
 */
namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }
}

namespace System.Windows.Documents
{
    public class Hyperlink
    {
        public object Tag { get; set; }
    }
}
