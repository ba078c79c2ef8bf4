using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace TraceBoard.Tests
{
    /// <summary>
    /// Before any test runs: no thread gets a WinForms synchronization context. Under Mono a control
    /// installs one on the thread that creates it, and Mono's HttpWebRequest awaits its own tasks on
    /// the caller's context; Mono's context posts to the thread of the first control ever made, so a
    /// blocked GetResponse on such a thread waited out its time-out whenever the reply came late.
    /// </summary>
    internal static class MonoWinForms
    {
        [ModuleInitializer]
        internal static void NoSynchronizationContext()
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
