using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ELTAREL.IPC;
using TraceBoard.Core;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.TraceServer;
using TRACEBoard.Logger;
using Xunit;

namespace TraceBoard.Tests.Server
{
    /// <summary>
    /// The class server's form past the licence check (the tests' config, which names no licensed
    /// module), in an application domain of its own: there the server's Application.Exit and
    /// ClassroomFacade reach no other test's forms and activities.
    /// </summary>
    public sealed class ServerDomain : MarshalByRefObject
    {
        private const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        /// <summary>
        /// Runs work on a ServerDomain in a new application domain, unloaded afterwards.
        /// </summary>
        public static T Run<T>(Func<ServerDomain, T> work)
        {
            AppDomain domain = AppDomain.CreateDomain("TraceClassService", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                return work((ServerDomain)domain.CreateInstanceAndUnwrap(typeof(ServerDomain).Assembly.FullName, typeof(ServerDomain).FullName));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// ShortCutRun's message to Program's pipe server; true when the scan-code page it leads to
        /// is shown.
        /// </summary>
        public bool SendScancodeMessage()
        {
            bool shown = false;
            RunOnUIThread(() =>
            {
                Type program = typeof(StartForm).Assembly.GetType("TraceBoard.TraceServer.Program");
                using (StartForm form = new StartForm())
                {
                    // Its window: the message is handed to the UI thread through it.
                    Assert.NotEqual(IntPtr.Zero, form.Handle);
                    program.GetField("mainForm", hidden).SetValue(null, form);
                    Thread listener = new Thread(() => program.GetMethod("ListenScancode", hidden).Invoke(null, null)) { IsBackground = true };
                    listener.Start();
                    Write("lanuchscancode");

                    DateTime end = DateTime.Now.AddSeconds(10);
                    while (!shown && DateTime.Now < end)
                    {
                        Application.DoEvents();
                        IPreviewPage page = ClassroomFacade.Instance.PreviewWPF.GetPage(PreviewType.ScanCodeSelectClass, -1, false);
                        shown = page != null && page.Visiable;
                        Thread.Sleep(50);
                    }
                    form.Dispose();
                    // The listener ends at its next message once the form is gone.
                    Write("");
                    listener.Join(10000);
                }
            });
            return shown;
        }

        /// <summary>
        /// Starts a class server and the form hosting it, then clicks the tray menu's Exit; returns
        /// the server's port.
        /// </summary>
        public int StartAndExit()
        {
            int port = 0;
            RunOnUIThread(() =>
            {
                JApplication application = new JApplication(Logger.Instance, Path.GetTempPath(), "127.0.0.1");
                application.Start();
                port = application.JServer.Port;
                StartForm form = new StartForm();
                typeof(StartForm).GetField("_app", hidden).SetValue(form, application);
                ((ToolStripMenuItem)typeof(StartForm).GetField("tsmi_Exit", hidden).GetValue(form)).PerformClick();
            });
            return port;
        }

        /// <summary>
        /// The OS major version that the form's browser check stores, on this machine with no IE.
        /// </summary>
        public int CheckBrowserVersion()
        {
            RunOnUIThread(() =>
            {
                using (StartForm form = new StartForm())
                    typeof(StartForm).GetMethod("CheckBrowserVersion", hidden).Invoke(form, null);
            });
            return TraceBoard.Models.Objects.ClassConfig.Instance.OSVersion;
        }

        public bool ExamPageExists()
        {
            return ClassroomFacade.Instance.Preview.GetPage(PreviewType.ExaminationService, -1, false) != null;
        }

        private static void Write(string message)
        {
            using (IInterProcessConnection connection = new ClientPipeConnection("TraceclassScancodeGotoClass", "."))
            {
                connection.Connect();
                connection.Write(message);
            }
        }

        private static void RunOnUIThread(Action action)
        {
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    failure = exception;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
            {
                throw new InvalidOperationException(failure.ToString());
            }
        }
    }
}
