using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TraceBoard.Models;

namespace TraceBoard.Tests.Preview
{
    /// <summary>
    /// The UI host the tray form hands the activities through SetMainUI: a form with its own UI
    /// thread, on which the preview pages build their forms; one for the test run. Messages it is
    /// asked to show and errors on its thread are kept, not shown.
    /// </summary>
    public sealed class PreviewHost : Form, IServiceHost
    {
        private static readonly Lazy<PreviewHost> _shared = new Lazy<PreviewHost>(Start);

        private PreviewHost()
        {
            ShowInTaskbar = false;
        }

        public static PreviewHost Shared
        {
            get { return _shared.Value; }
        }

        public string LastMessage { get; private set; }

        public Exception LastError { get; private set; }

        private static PreviewHost Start()
        {
            PreviewHost host = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                Application.ThreadException += (sender, e) => host.LastError = e.Exception;
                host = new PreviewHost();
                host.CreateHandle();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            return host;
        }

        public void ShowMessage(string message, ToolTipIcon icon = ToolTipIcon.Info)
        {
            LastMessage = message;
        }

        public void RegistryMenu(ToolStripItem menu)
        {
        }

        public void RemoveMenu(ToolStripItem menu)
        {
        }

        public void CloseService()
        {
        }

        /// <summary>
        /// Runs the function on the UI thread, after the work queued there before it; a UI thread
        /// that stays busy for 30 seconds fails the test.
        /// </summary>
        public T OnUi<T>(Func<T> function)
        {
            if (!InvokeRequired)
                return function();
            var result = BeginInvoke(function);
            if (!result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(30)))
                throw new TimeoutException("the UI thread stays busy");
            return (T)EndInvoke(result);
        }

        /// <summary>
        /// Waits up to ten seconds, asking on the UI thread, for the probe to give a value.
        /// </summary>
        public T WaitFor<T>(Func<T> probe) where T : class
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                var value = OnUi(probe);
                if (value != null)
                    return value;
                Thread.Sleep(50);
            }
            throw new TimeoutException("waited in vain for " + typeof(T).Name);
        }

        /// <summary>
        /// The shown form of the type, once the page has shown it.
        /// </summary>
        public TForm WaitForForm<TForm>() where TForm : Form
        {
            return WaitFor(() => Application.OpenForms.OfType<TForm>().FirstOrDefault(f => f.Visible));
        }

        public bool WaitUntil(Func<bool> condition)
        {
            return WaitFor(() => condition() ? this : null) != null;
        }

        public static TControl Find<TControl>(Control form, string name) where TControl : Control
        {
            return (TControl)form.Controls.Find(name, true).Single();
        }
    }
}
