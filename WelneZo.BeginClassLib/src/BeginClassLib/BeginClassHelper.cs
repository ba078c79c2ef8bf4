/*
 * Finds and launches the local class service program. ServerInstallPath locates its executable and
 * caches the first existing file in a static field. It looks first in the DisplayIcon value of the
 * TRACEClass uninstall entry, under both the native and the Wow6432Node registry keys. If neither
 * gives an existing file, it uses a fixed folder under Common Program Files (x86).
 * IsServerInstalled and RunClassServer both look for a running TraceClassService process first and
 * fall back to that path, and RunClassServer goes on to start the executable. IsCanBeginClass
 * simply calls RunClassServer.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using TRACEBoard.Logger;

namespace WelneZo.BeginClassLib
{
    /// <summary>
    /// 上课助手帮助类
    /// </summary>
    public static class BeginClassHelper
    {
        /// <summary>
        /// Stays null until a lookup finds an existing file, so a lookup that finds nothing is
        /// repeated on every read.
        /// </summary>
        private static string _ServerInstallPath = null;

        /// <summary>
        /// 判断当前电脑是否可以上课
        /// </summary>
        public static bool IsCanBeginClass
        {
            get
            {
                // Reading this property has a side effect: if no service process is running, one
                // is started.
                return RunClassServer();
            }
        }

        /// <summary>
        /// 上课助手是否安装
        /// </summary>
        public static bool IsServerInstalled
        {
            get
            {
                bool isInstall = false;

                try
                {
                    Process[] processlist = ProcessTable.GetProcessesByName("TraceClassService");
                    if (null != processlist && processlist.Length > 0)
                    {
                        isInstall = true;
                    }
                }
                catch { }

                // A running process counts as installed even when no executable can be located;
                // the file is checked only when no process is found.
                if (!isInstall)
                {
                    string fileName = ServerInstallPath;
                    if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                    {
                        isInstall = true;
                    }
                }

                return isInstall;
            }
        }

        /// <summary>
        /// 上课助手安装路径
        /// </summary>
        public static string ServerInstallPath
        {
            get
            {
                try
                {
                    if (string.IsNullOrEmpty(_ServerInstallPath))
                    {
                        string[] regKeys = new string[] { @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\TRACEClass", @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\TRACEClass" };
                        string fileName = null;

                        foreach (var keyName in regKeys)
                        {
                            try
                            {
                                // Registry.GetValue returns null when the key is absent and the
                                // given empty string when the value is absent; ToStringEx keeps
                                // null as null, so both cases fail the check below.
                                fileName = Microsoft.Win32.Registry.GetValue(keyName, "DisplayIcon", string.Empty).ToStringEx();
                                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                                {
                                    break;
                                }
                            }
                            catch { }
                        }

                        // Checked again after the loop because, when no key matched, fileName
                        // still holds the last key's value, and that value must not be cached.
                        if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                        {
                            _ServerInstallPath = fileName;
                        }
                    }

                    if (string.IsNullOrEmpty(_ServerInstallPath))
                    {
                        // Fallback path, used only when neither registry key yielded an existing
                        // file.
                        string fileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86), "TraceClass", "TraceClass", "TraceClassService.exe");
                        if (File.Exists(fileName))
                        {
                            _ServerInstallPath = fileName;
                        }
                    }
                }
                catch (Exception ex)
                {
                    TestLog.WriteLogAndRow(ex.ToStringEx(), "public static string ServerInstallPath", "82", false, false);
                }

                return _ServerInstallPath;
            }
        }

        /// <summary>
        /// 启动上课服务
        /// </summary>
        /// <returns>成功返回：true 失败返回：false</returns>
        public static bool RunClassServer()
        {
            bool isRunning = false;
            try
            {
                Process[] processlist = ProcessTable.GetProcessesByName("TraceClassService");
                if (null != processlist && processlist.Length > 0)
                {
                    isRunning = true;
                }
            }
            catch { }

            try
            {
                if (!isRunning)
                {
                    string fileName = ServerInstallPath;
                    if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                    {
                        // The launch is not awaited, so true means only that Process.Start
                        // returned without throwing, not that the service is ready; any exception
                        // leaves false.
                        Process.Start(new ProcessStartInfo(fileName));
                        isRunning = true;
                    }
                }
            }
            catch { }

            return isRunning;
        }
    }
}
