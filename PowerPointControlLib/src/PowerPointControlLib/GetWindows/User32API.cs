/*
 * SetForegroundWindow for UCSlideShow. Without user32 (Mono on Linux) the window, if it is one of
 * this process's controls, is activated through Windows Forms instead.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PowerPointControlLib.GetWindows
{
    public static class User32API
    {
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool NativeSetForegroundWindow(int hWnd);

        public static bool SetForegroundWindow(int hWnd)
        {
            try
            {
                return NativeSetForegroundWindow(hWnd);
            }
            catch (Exception missing) when (missing is DllNotFoundException || missing is EntryPointNotFoundException)
            {
                Control control = Control.FromHandle(new IntPtr(hWnd));
                Form form = control == null ? null : control.FindForm();
                if (form == null)
                {
                    return false;
                }
                form.Activate();
                return true;
            }
        }
    }
}
