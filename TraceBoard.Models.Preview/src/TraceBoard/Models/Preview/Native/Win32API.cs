/*
 * The user32/gdi32 calls the preview pages and forms make on window handles. On Windows they go to
 * user32/gdi32; where those libraries don't exist (Mono on Linux), each call falls back to the
 * Windows Forms control behind the handle when it belongs to this process, and otherwise does
 * nothing and reports failure, so a page keeps running.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TraceBoard.Models.Preview.Native
{
    /// <summary>
    /// Window messages the WelneZo courseware viewer understands.
    /// </summary>
    public enum MessageType : uint
    {
        WM_NEXT = 36864,
        WM_EXIT = 36865,
        WM_SETWBMODE = 36866
    }

    /// <summary>
    /// The wParam values of WM_ACTIVATE.
    /// </summary>
    public enum WindowActive : uint
    {
        WA_INACTIVE = 0,
        WA_ACTIVE = 1,
        WA_CLICKACTIVE = 2
    }

    public static class Win32API
    {
        public const int SRCCOPY = 0x00CC0020;

        private const int SW_MAXIMIZE = 3;
        private const int SW_SHOW = 5;
        private const int SW_RESTORE = 9;
        private const int HWND_TOPMOST = -1;
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_SHOWWINDOW = 0x0040;

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// user32 and gdi32 exist only on Windows.
        /// </summary>
        private static readonly bool HasUser32 = Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// The PowerPoint process whose main window PPTForm captures.
        /// </summary>
        public static Process proMainWindow { get; set; }

        public static bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint)
        {
            if (HasUser32)
                return NativeMethods.MoveWindow(hWnd, x, y, width, height, repaint);
            return OnControl(hWnd, c => c.Bounds = new Rectangle(x, y, width, height));
        }

        public static bool IsWindowVisible(IntPtr hWnd)
        {
            if (HasUser32)
                return NativeMethods.IsWindowVisible(hWnd);
            var control = FromHandle(hWnd);
            return control != null && control.Visible;
        }

        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            if (HasUser32)
                return NativeMethods.SetForegroundWindow(hWnd);
            return OnControl(hWnd, c => (c as Form)?.Activate());
        }

        public static IntPtr SetActiveWindow(IntPtr hWnd)
        {
            if (HasUser32)
                return NativeMethods.SetActiveWindow(hWnd);
            OnControl(hWnd, c => (c as Form)?.Activate());
            return IntPtr.Zero;
        }

        public static bool PostMessage(IntPtr hWnd, int msg, uint wParam, uint lParam)
        {
            // Without user32 there is no message queue to post to.
            return HasUser32 && NativeMethods.PostMessage(hWnd, msg, (IntPtr)wParam, (IntPtr)lParam);
        }

        public static bool PostMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam)
        {
            return PostMessage(hWnd, (int)msg, wParam, lParam);
        }

        /// <summary>
        /// Minimizes the window (user32's CloseWindow does not destroy it).
        /// </summary>
        public static bool CloseWindow(IntPtr hWnd)
        {
            if (HasUser32)
                return NativeMethods.CloseWindow(hWnd);
            return OnControl(hWnd, c => { if (c is Form form) form.WindowState = FormWindowState.Minimized; });
        }

        public static bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint flags)
        {
            if (HasUser32)
                return NativeMethods.SetWindowPos(hWnd, (IntPtr)hWndInsertAfter, x, y, cx, cy, flags);
            return OnControl(hWnd, c =>
            {
                if (c is Form form)
                    form.TopMost = hWndInsertAfter == HWND_TOPMOST;
                if ((flags & SWP_NOMOVE) == 0)
                    c.Location = new Point(x, y);
                if ((flags & SWP_NOSIZE) == 0)
                    c.Size = new Size(cx, cy);
            });
        }

        public static bool GetWindowRect(IntPtr hWnd, ref RECT rect)
        {
            if (HasUser32)
                return NativeMethods.GetWindowRect(hWnd, ref rect);
            var control = FromHandle(hWnd);
            if (control == null)
                return false;
            var bounds = control.Bounds;
            rect = new RECT { Left = bounds.Left, Top = bounds.Top, Right = bounds.Right, Bottom = bounds.Bottom };
            return true;
        }

        /// <summary>
        /// Whether the window covers the whole of the screen it is on.
        /// </summary>
        public static bool IsFullScreen(IntPtr hWnd)
        {
            var rect = new RECT();
            if (!GetWindowRect(hWnd, ref rect))
                return false;
            var bounds = Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
            return bounds.Contains(Screen.FromRectangle(bounds).Bounds);
        }

        public static bool IsMaximize(IntPtr hWnd)
        {
            if (HasUser32)
                return NativeMethods.IsZoomed(hWnd);
            return FromHandle(hWnd) is Form form && form.WindowState == FormWindowState.Maximized;
        }

        /// <summary>
        /// Maximizes the window, or restores it.
        /// </summary>
        public static void SetWindowState(IntPtr hWnd, bool maximize)
        {
            if (HasUser32)
                NativeMethods.ShowWindow(hWnd, maximize ? SW_MAXIMIZE : SW_RESTORE);
            else
                OnControl(hWnd, c => { if (c is Form form) form.WindowState = maximize ? FormWindowState.Maximized : FormWindowState.Normal; });
        }

        /// <summary>
        /// Shows the Windows taskbar again (a full-screen courseware window hides it).
        /// </summary>
        public static void ShowWindowsTaskbar()
        {
            if (HasUser32)
                NativeMethods.ShowWindow(NativeMethods.FindWindow("Shell_TrayWnd", null), SW_SHOW);
        }

        /// <summary>
        /// Shows the preview window above the teacher's board window.
        /// </summary>
        public static void UniteShowWindow(IntPtr hWnd)
        {
            SetWindowPos(hWnd, HWND_TOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_SHOWWINDOW);
        }

        /// <summary>
        /// Puts the preview window inside the cloud board window that hosts it.
        /// </summary>
        public static void UniteShowWindowToCloudTraceBoard(IntPtr parent, IntPtr hWnd)
        {
            if (HasUser32)
                NativeMethods.SetParent(hWnd, parent);
            else
                OnControl(hWnd, c => { if (c is Form form && FromHandle(parent) is Form owner) form.Owner = owner; });
        }

        public static IntPtr GetWindowDC(IntPtr hWnd)
        {
            return HasUser32 ? NativeMethods.GetWindowDC(hWnd) : IntPtr.Zero;
        }

        public static IntPtr CreateCompatibleDC(IntPtr hdc)
        {
            return HasUser32 ? NativeMethods.CreateCompatibleDC(hdc) : IntPtr.Zero;
        }

        public static IntPtr CreateCompatibleBitmap(IntPtr hdc, int width, int height)
        {
            return HasUser32 ? NativeMethods.CreateCompatibleBitmap(hdc, width, height) : IntPtr.Zero;
        }

        public static IntPtr SelectObject(IntPtr hdc, IntPtr hObject)
        {
            return HasUser32 ? NativeMethods.SelectObject(hdc, hObject) : IntPtr.Zero;
        }

        public static bool DeleteDC(IntPtr hdc)
        {
            return HasUser32 && NativeMethods.DeleteDC(hdc);
        }

        public static bool ReleaseDC(IntPtr hWnd, IntPtr hdc)
        {
            return HasUser32 && NativeMethods.ReleaseDC(hWnd, hdc) == 1;
        }

        public static bool DeleteObject(IntPtr hObject)
        {
            return HasUser32 && NativeMethods.DeleteObject(hObject);
        }

        public static bool PrintWindow(IntPtr hWnd, IntPtr hdcBlt, uint flags)
        {
            return HasUser32 && NativeMethods.PrintWindow(hWnd, hdcBlt, flags);
        }

        public static bool BitBlt(IntPtr hdcDest, int x, int y, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, int rop)
        {
            return HasUser32 && NativeMethods.BitBlt(hdcDest, x, y, width, height, hdcSrc, xSrc, ySrc, rop);
        }

        /// <summary>
        /// The outline of an image's opaque pixels, for a control's Region; null for no image.
        /// </summary>
        public static GraphicsPath NoteGraphicsPath(Image image)
        {
            if (image == null)
                return null;
            var path = new GraphicsPath();
            using (var bitmap = new Bitmap(image))
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    int start = -1;
                    for (int x = 0; x <= bitmap.Width; x++)
                    {
                        bool opaque = x < bitmap.Width && bitmap.GetPixel(x, y).A > 0;
                        if (opaque && start < 0)
                            start = x;
                        else if (!opaque && start >= 0)
                        {
                            path.AddRectangle(new Rectangle(start, y, x - start, 1));
                            start = -1;
                        }
                    }
                }
            }
            return path;
        }

        private static Control FromHandle(IntPtr hWnd)
        {
            return hWnd == IntPtr.Zero ? null : Control.FromHandle(hWnd);
        }

        /// <summary>
        /// Runs the action on the thread of the control behind the handle; false when the handle
        /// is no control of this process.
        /// </summary>
        private static bool OnControl(IntPtr hWnd, Action<Control> action)
        {
            var control = FromHandle(hWnd);
            if (control == null || control.IsDisposed)
                return false;
            if (control.InvokeRequired)
                control.BeginInvoke(action, control);
            else
                action(control);
            return true;
        }

        private static class NativeMethods
        {
            [DllImport("user32.dll")]
            public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

            [DllImport("user32.dll")]
            public static extern bool IsWindowVisible(IntPtr hWnd);

            [DllImport("user32.dll")]
            public static extern bool SetForegroundWindow(IntPtr hWnd);

            [DllImport("user32.dll")]
            public static extern IntPtr SetActiveWindow(IntPtr hWnd);

            [DllImport("user32.dll")]
            public static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

            [DllImport("user32.dll")]
            public static extern bool CloseWindow(IntPtr hWnd);

            [DllImport("user32.dll")]
            public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

            [DllImport("user32.dll")]
            public static extern bool GetWindowRect(IntPtr hWnd, ref RECT rect);

            [DllImport("user32.dll")]
            public static extern bool IsZoomed(IntPtr hWnd);

            [DllImport("user32.dll")]
            public static extern bool ShowWindow(IntPtr hWnd, int command);

            [DllImport("user32.dll")]
            public static extern IntPtr FindWindow(string className, string windowName);

            [DllImport("user32.dll")]
            public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndParent);

            [DllImport("user32.dll")]
            public static extern IntPtr GetWindowDC(IntPtr hWnd);

            [DllImport("user32.dll")]
            public static extern bool PrintWindow(IntPtr hWnd, IntPtr hdcBlt, uint flags);

            [DllImport("gdi32.dll")]
            public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

            [DllImport("gdi32.dll")]
            public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int width, int height);

            [DllImport("gdi32.dll")]
            public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hObject);

            [DllImport("gdi32.dll")]
            public static extern bool DeleteDC(IntPtr hdc);

            [DllImport("user32.dll")]
            public static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);

            [DllImport("gdi32.dll")]
            public static extern bool DeleteObject(IntPtr hObject);

            [DllImport("gdi32.dll")]
            public static extern bool BitBlt(IntPtr hdcDest, int x, int y, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, int rop);
        }
    }
}
