/*
 * Reads the main-module file of a process of either bitness, for InitializPPTHost when
 * Process.MainModule cannot be read (a 32-bit process looking at a 64-bit one). The image path
 * comes from QueryFullProcessImageName and the version from the file itself. Returns "" when the
 * process or its file cannot be read, and where kernel32 does not exist.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using PowerPointControlLib.Entitys;

namespace PowerPointControlLib.Comms
{
    public static class AnyBitsProcessConsoleManager
    {
        private const int PROCESS_QUERY_LIMITED_INFORMATION = 0x1000;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr OpenProcess(int dwDesiredAccess, bool bInheritHandle, int dwProcessId);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool QueryFullProcessImageName(IntPtr hProcess, int dwFlags, StringBuilder lpExeName, ref int lpdwSize);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// 获取进程主模块的文件版本
        /// </summary>
        public static string GetProcessInfo(int processId)
        {
            ShareProcessInfo info = ReadProcessInfo(processId);
            return info == null ? string.Empty : info.FileVersion;
        }

        private static ShareProcessInfo ReadProcessInfo(int processId)
        {
            try
            {
                IntPtr handle = OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION, false, processId);
                if (handle == IntPtr.Zero)
                {
                    return null;
                }
                try
                {
                    StringBuilder path = new StringBuilder(1024);
                    int size = path.Capacity;
                    if (!QueryFullProcessImageName(handle, 0, path, ref size))
                    {
                        return null;
                    }
                    FileVersionInfo version = FileVersionInfo.GetVersionInfo(path.ToString());
                    return new ShareProcessInfo
                    {
                        ProcessId = processId,
                        FileName = path.ToString(),
                        ModuleName = Path.GetFileName(path.ToString()),
                        FileVersion = version.FileVersion
                    };
                }
                finally
                {
                    CloseHandle(handle);
                }
            }
            catch (Exception missing) when (missing is DllNotFoundException || missing is EntryPointNotFoundException)
            {
                return null;
            }
        }
    }
}
