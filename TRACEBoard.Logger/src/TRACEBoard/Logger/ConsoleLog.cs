/*
 * Opens or releases a Windows console for the process according to the "consolelog" app setting,
 * and returns whether the kernel32 call succeeded.
 */
using System;
using System.Configuration;
using System.Runtime.InteropServices;

namespace TRACEBoard.Logger
{
    /// <summary>
    /// 用于控制台日志文档
    /// </summary>
    public class ConsoleLog
    {
        [DllImport("kernel32.dll")]
        public static extern bool AllocConsole();
        [DllImport("kernel32.dll")]
        public static extern bool FreeConsole();
        /// <summary>
        /// 调试打开控制台
        /// </summary>
        /// <returns></returns>
        public static bool SetConsoleLogExe()
        {
            bool succeeded = true;
            try
            {
                string consolelog = ConfigurationManager.AppSettings["consolelog"];
                // A missing, empty or "false" setting releases the console; any value bool.Parse
                // rejects, such as "yes", throws and is handled by the catch below.
                if (string.IsNullOrEmpty(consolelog) || (!bool.Parse(consolelog)))
                {
                    succeeded = FreeConsole();
                }
                else
                {
                    succeeded = AllocConsole();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a bad setting, makes the method return false after
                // logging the exception.
                succeeded = false;
                TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace, "public static bool SetConsoleLogExe()", "54");
            }
            return succeeded;
        }
    }
}
