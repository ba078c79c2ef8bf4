/*
 * Stand-in for the lesson-package opener's start window (WPF, which Mono lacks). It talks on the
 * console: it shows the package download's progress and asks whether to open the package in the
 * authoring program (1) or to begin the class at once (2). A disabled choice is not offered;
 * anything else, or the end of the input, cancels like closing the window.
 */
using System;
using System.Windows;

namespace WelneZo.OSControlLibs
{
    /// <summary>
    /// 打开方式
    /// </summary>
    public enum StartWithTypes
    {
        None,
        OpenNow,
        BeginClassDirect
    }

    public class StartWithWindow
    {
        private bool welneZoEnabled = true;
        private bool beginClassEnabled = true;
        private int loadProgressValue = -1;

        public event RoutedEventHandler Loaded;

        public StartWithTypes StartWithType { get; private set; }

        public void DisableWelneZoClick()
        {
            welneZoEnabled = false;
        }

        public void DisableBeginClassClick()
        {
            beginClassEnabled = false;
        }

        public void SetLoadProgressValue(int value)
        {
            if (value != loadProgressValue)
            {
                loadProgressValue = value;
                Console.WriteLine("课件下载 {0}%", value);
            }
        }

        public bool? ShowDialog()
        {
            if (Loaded != null)
            {
                Loaded(this, new RoutedEventArgs());
            }

            Console.WriteLine("选择打开方式:");
            if (welneZoEnabled)
            {
                Console.WriteLine("  1 打开备课");
            }
            if (beginClassEnabled)
            {
                Console.WriteLine("  2 直接上课");
            }

            string choice = (Console.In.ReadLine() ?? string.Empty).Trim();
            if (choice == "1" && welneZoEnabled)
            {
                StartWithType = StartWithTypes.OpenNow;
                return true;
            }
            if (choice == "2" && beginClassEnabled)
            {
                StartWithType = StartWithTypes.BeginClassDirect;
                return true;
            }
            return false;
        }
    }
}
