/*
 * The user32/kernel32 functions the print helpers and the window manager call. Where the system
 * has no user32/kernel32 (Mono on Linux throws DllNotFoundException or EntryPointNotFoundException),
 * each call falls back to the smallest working answer: every window belongs to this process (the
 * PowerPoint stand-in runs in it), no other top-level window is listed, and no named event can be
 * made or waited on.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace PowerPointControlLib.Comms
{
    public static class WinAPI
    {
        private const uint WAIT_FAILED = 0xFFFFFFFF;

        private static T Call<T>(Func<T> native, T fallback)
        {
            try
            {
                return native();
            }
            catch (Exception missing) when (missing is DllNotFoundException || missing is EntryPointNotFoundException)
            {
                return fallback;
            }
        }

        public static int GetWindowThreadProcessId(IntPtr hWnd, out int processId)
        {
            try
            {
                return NativeMethods.GetWindowThreadProcessId(hWnd, out processId);
            }
            catch (Exception missing) when (missing is DllNotFoundException || missing is EntryPointNotFoundException)
            {
                processId = Process.GetCurrentProcess().Id;
                return 0;
            }
        }

        public static IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName)
        {
            return Call(() => NativeMethods.CreateEvent(lpEventAttributes, bManualReset, bInitialState, lpName), IntPtr.Zero);
        }

        public static uint WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds)
        {
            return Call(() => NativeMethods.WaitForSingleObject(hHandle, dwMilliseconds), WAIT_FAILED);
        }

        public static bool CloseHandle(IntPtr hObject)
        {
            return Call(() => NativeMethods.CloseHandle(hObject), false);
        }

        public static bool IsWindowVisible(IntPtr hWnd)
        {
            return Call(() => NativeMethods.IsWindowVisible(hWnd), false);
        }

        public static int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount)
        {
            return Call(() => NativeMethods.GetWindowText(hWnd, lpString, nMaxCount), 0);
        }

        public static bool IsIconic(IntPtr hWnd)
        {
            return Call(() => NativeMethods.IsIconic(hWnd), false);
        }

        public static bool IsZoomed(IntPtr hWnd)
        {
            return Call(() => NativeMethods.IsZoomed(hWnd), false);
        }

        public static bool GetWindowRect(IntPtr hWnd, ref RECT lpRect)
        {
            try
            {
                return NativeMethods.GetWindowRect(hWnd, ref lpRect);
            }
            catch (Exception missing) when (missing is DllNotFoundException || missing is EntryPointNotFoundException)
            {
                return false;
            }
        }

        public static IntPtr FindWindow(string lpClassName, string lpWindowName)
        {
            return Call(() => NativeMethods.FindWindow(lpClassName, lpWindowName), IntPtr.Zero);
        }

        public static bool EnumWindows(WindowsManager.EnumWindowsProc lpEnumFunc, int lParam)
        {
            return Call(() => NativeMethods.EnumWindows(lpEnumFunc, lParam), false);
        }

        private static class NativeMethods
        {
            [DllImport("user32.dll")]
            internal static extern int GetWindowThreadProcessId(IntPtr hWnd, out int processId);

            [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
            internal static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

            [DllImport("kernel32.dll")]
            internal static extern uint WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);

            [DllImport("kernel32.dll")]
            internal static extern bool CloseHandle(IntPtr hObject);

            [DllImport("user32.dll")]
            internal static extern bool IsWindowVisible(IntPtr hWnd);

            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            internal static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

            [DllImport("user32.dll")]
            internal static extern bool IsIconic(IntPtr hWnd);

            [DllImport("user32.dll")]
            internal static extern bool IsZoomed(IntPtr hWnd);

            [DllImport("user32.dll")]
            internal static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            internal static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

            [DllImport("user32.dll")]
            internal static extern bool EnumWindows(WindowsManager.EnumWindowsProc lpEnumFunc, int lParam);
        }
    }
}
