/*
 * Reads the "consolelog" app setting and, through the kernel32 AllocConsole and FreeConsole calls,
 * either gives the process a new console or detaches its current one; any exception is logged and
 * reported as false.
 */
using System;
using System.Configuration;
using System.Runtime.InteropServices;

namespace TRACEBoard.Logger
{
    /// <summary>
    /// 打开控制台
    /// </summary>
    public class ConsoleLog
    {
        /// <summary>
        /// 为调用进程分配一个新的控制台
        /// </summary>
        /// <returns></returns>
        [DllImport("kernel32.dll", EntryPoint = "AllocConsole")]
        public static extern bool AllocConsole();

        /// <summary>
        /// 删除与调用进程关联的控制台
        /// </summary>
        /// <returns></returns>
        [DllImport("kernel32.dll", EntryPoint = "FreeConsole")]
        public static extern bool FreeConsole();

        /// <summary>
        /// 设置Exe的控制台
        /// </summary>
        /// <returns></returns>
        public static bool SetConsoleLogExe()
        {
            bool result = true;
            try
            {
                string consoleLog = ConfigurationManager.AppSettings["consolelog"];
                // A missing or empty setting, or "false", frees the console; bool.Parse throws on
                // values such as "yes", which ends in the catch.
                if (string.IsNullOrEmpty(consoleLog) || false == bool.Parse(consoleLog))
                {
                    result = FreeConsole();
                }
                else
                {
                    // AllocConsole returns false if the process already has a console.
                    result = AllocConsole();
                }
            }
            catch (Exception ex)
            {
                result = false;
                TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace, "public static bool SetConsoleLogExe()", "54");
            }
            return result;
        }
    }
}
