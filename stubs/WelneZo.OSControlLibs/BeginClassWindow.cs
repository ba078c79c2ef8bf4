/*
 * Stand-in for the lesson-package opener's begin-class window (WPF, which Mono lacks). It talks on
 * the console: texts, progress and speed are printed, errors go to the error output. While it is
 * shown it keeps the calling thread's window messages flowing, as a modal window does. After a
 * download error a line of input clicks the error's "continue" link; after any other error, or at
 * the end of the input, the window closes, as when the teacher closes it.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Windows;
using System.Windows.Documents;

namespace WelneZo.OSControlLibs
{
    public class BeginClassWindow
    {
        private volatile bool closed;
        private int progressPercentage = -1;
        private readonly ConcurrentQueue<Hyperlink> clickedLinks = new ConcurrentQueue<Hyperlink>();

        public event RoutedEventHandler Loaded;

        public event RoutedEventHandler HyperlinkClick;

        public void SetViewText(string text)
        {
            Console.WriteLine(text);
        }

        public void SetViewErrorText(string text)
        {
            Console.Error.WriteLine(text);
            WaitForTeacher(null, "按回车关闭");
        }

        public void ShowTbpDownErrorMsg()
        {
            Console.Error.WriteLine("课件下载失败。");
            WaitForTeacher("DownTbpFileError_Continue", "按回车继续下载");
        }

        public void ShowStuErrorMsg()
        {
            Console.Error.WriteLine("学生信息下载失败。");
            WaitForTeacher("DownStuInfoError_Continue", "按回车继续上课");
        }

        public void SetProgressPercentage(int value)
        {
            if (value != progressPercentage)
            {
                progressPercentage = value;
                Console.WriteLine("进度 {0}%", value);
            }
        }

        public void SetSpeedValue(string speed)
        {
            if (speed != null)
            {
                Console.WriteLine("下载速度 {0}", speed);
            }
        }

        public bool? ShowDialog()
        {
            if (Loaded != null)
            {
                Loaded(this, new RoutedEventArgs());
            }

            while (!closed)
            {
                Hyperlink link;
                while (clickedLinks.TryDequeue(out link))
                {
                    if (HyperlinkClick != null)
                    {
                        HyperlinkClick(link, new RoutedEventArgs());
                    }
                }
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        public void Close()
        {
            closed = true;
        }

        /// <summary>
        /// A line of input clicks the link with this tag (none: closes); the end of input closes.
        /// </summary>
        private void WaitForTeacher(string linkTag, string prompt)
        {
            Console.WriteLine(prompt);
            new Thread(() =>
            {
                string line = Console.In.ReadLine();
                if (line != null && linkTag != null)
                {
                    clickedLinks.Enqueue(new Hyperlink() { Tag = linkTag });
                }
                else
                {
                    Close();
                }
            }) { IsBackground = true }.Start();
        }
    }
}
