using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TraceBoard.Internationality;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.Models.License;
using TraceBoard.Models.Objects;
using TraceBoard.Service.Tools.Common;
using TRACEBoard.Logger;

namespace TraceBoard.TraceServer
{
    static class Program
    {
        /// <summary>
        /// The pipe through which ShortCutRun tells the running class server to go to the
        /// scan-code page, the message it writes, and the argument it starts the server with instead.
        /// </summary>
        private const string scancode_pipe_name = "TraceclassScancodeGotoClass";
        private const string scancode_message = "lanuchscancode";
        private const string scancode_argument = "scancode";

        private static StartForm mainForm;

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (IsRunning())
            {
                return;
            }

            // Logger.Instance (log4net) from the <log4net> element of this program's config, before
            // the class server's start (JApplication) configures it again from the same file.
            log4net.Config.XmlConfigurator.Configure();
            int language = 0;
            int.TryParse(ConfigurationManager.AppSettings["language"], out language);
            ResourceCulture.Instance.SetResourceCulture(language);
            ConsoleLog.SetConsoleLogExe();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            mainForm = new StartForm();
            mainForm.LoadConfigServerIP();
            ClassConfig.Instance.MachineCode = MachineCodeManage.MachineCode;
            ClassConfig.Instance.NetWorkResult = LicenseValidater.ValidateNetwork();

            new Thread(ListenScancode) { IsBackground = true }.Start();
            if (args.Contains(scancode_argument))
            {
                // After StartForm_Load (its handler comes first): only when the server started,
                // since a failed start closes the form.
                mainForm.Load += (sender, e) =>
                {
                    if (!mainForm.IsDisposed)
                    {
                        GotoScanCode();
                    }
                };
            }
            try
            {
                Application.Run(mainForm);
            }
            catch (ObjectDisposedException) when (mainForm.IsDisposed)
            {
                // Mono goes on showing a minimized form that closed itself in its Load (a failed start).
            }
        }

        /// <summary>
        /// Whether another process of this program runs.
        /// </summary>
        private static bool IsRunning()
        {
            int current = Process.GetCurrentProcess().Id;
            return ProcessTable.GetProcessesByName(Assembly.GetExecutingAssembly().GetName().Name).Any(process => process.Id != current);
        }

        /// <summary>
        /// Answers ShortCutRun while the main form lives: each connection to the pipe carries one message.
        /// </summary>
        private static void ListenScancode()
        {
            while (!mainForm.IsDisposed)
            {
                try
                {
                    using (NamedPipeServerStream pipe = new NamedPipeServerStream(scancode_pipe_name, PipeDirection.In))
                    {
                        pipe.WaitForConnection();
                        string message = new StreamReader(pipe).ReadToEnd();
                        if (message == scancode_message)
                        {
                            GotoScanCode();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error("扫码上课管道错误：" + ex.Message);
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// Opens the scan-code page (ScanCodeSelectClass, a WPF page of the teacher's PC) on the UI thread.
        /// </summary>
        private static void GotoScanCode()
        {
            mainForm.BeginInvoke(new MethodInvoker(delegate()
            {
                try
                {
                    ClassroomFacade.Instance.PreviewWPF.GetPage(PreviewType.ScanCodeSelectClass, -1, true).Open();
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error("扫码上课页面打开错误：" + ex.Message);
                }
            }));
        }
    }
}
