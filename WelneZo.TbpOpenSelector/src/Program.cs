/*
 * Start of the lesson-package opener. The command line is a package path (a local lesson), or
 * "-play <lesson.json>" for a lesson the teaching platform hands over (its PrepareLessonsInfoEntity
 * as JSON in that file; a package path may stand beside it). The arguments are kept for the
 * authoring program. Which program started this one is looked up on a background thread, because
 * the process query is slow: the form waits for it only where it matters, whether the class
 * service (TraceClassService) started it. Then the invisible MainForm runs the opening flow.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using WelneZo.BeginClassLib;

namespace WelneZo.TbpOpenSelector
{
    /// <summary>
    /// 启动本程序的程序类型
    /// </summary>
    public enum RunWithAppTypes
    {
        /// <summary>
        /// 尚未查明
        /// </summary>
        Default,
        /// <summary>
        /// 上课服务
        /// </summary>
        TraceClassService,
        /// <summary>
        /// 其它程序
        /// </summary>
        Other
    }

    internal static class Program
    {
        /// <summary>
        /// 启动参数，原样转给备课程序
        /// </summary>
        public static string[] RunArgs;

        /// <summary>
        /// 要打开的课件包
        /// </summary>
        public static TbpOpenSelectParameters TbpOpenParameters;

        /// <summary>
        /// 启动本程序的程序类型，查明前为 Default
        /// </summary>
        public static volatile RunWithAppTypes AppRunWithType = RunWithAppTypes.Default;

        [STAThread]
        private static void Main(string[] args)
        {
            RunArgs = args;
            TbpOpenParameters = new TbpOpenSelectParameters();
            TbpOpenParameters.TBPStemFrom = TBPStemFromTypes.Local;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "-play" && i + 1 < args.Length)
                {
                    i++;
                    TbpOpenParameters.TBPStemFrom = TBPStemFromTypes.FPLessons;
                    TbpOpenParameters.PLInfo = PrepareLessonsInfoEntity.CreateInstance(File.ReadAllText(args[i]));
                }
                else
                {
                    TbpOpenParameters.TBPFilePath = Path.GetFullPath(args[i]);
                }
            }

            Thread parentLookup = new Thread(() =>
            {
                Process parent = ProcessToolHelper.GetParentProcessInfo(Process.GetCurrentProcess().Id);
                AppRunWithType = parent != null && parent.ProcessName == "TraceClassService"
                    ? RunWithAppTypes.TraceClassService
                    : RunWithAppTypes.Other;
            });
            parentLookup.IsBackground = true;
            parentLookup.Start();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
