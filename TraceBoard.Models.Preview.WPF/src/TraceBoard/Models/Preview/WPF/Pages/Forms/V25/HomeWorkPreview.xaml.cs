/*
 * Shows one or two students' homework answer pages in embedded WebBrowser controls on a
 * full-screen window. PreviewStudentHomeWork disposes the previous browsers and builds a CAS login
 * URL per student; its service parameter points at that student's answer page for the work id. It
 * stores the work id and student list so that CancelPreview can drop students and rebuild the view
 * from the rest. Browsers are also disposed when the window is hidden, which clicking the image
 * does by collapsing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using TraceBoard.Models.Preview.Native;
using System.Security.Cryptography;
using System.Windows.Threading;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Enums;
using TraceBoard.Models;
using TraceBoard.Core;
using TraceBoard.Vote;
using TraceBoard.Models.ClassModel.Utility;

namespace TraceBoard.Models.Preview.WPF.Pages.Forms.V25
{
    /// <summary>
    /// HomeWorkPreview.xaml 的交互逻辑
    /// </summary>
    public partial class HomeWorkPreview : PreviewFormBase
    {
        /// 窗体显示后的处理
        private void PreviewFormBase_Loaded(object sender, RoutedEventArgs e)
        {
        }

        public HomeWorkPreview()
        {
            this.InitializeComponent();
            WindowState = WindowState.Maximized;
            // Capping the size at the primary screen's working area keeps the maximized window
            // inside the screen minus the taskbar.
            MaxWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
            MaxHeight = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
            this.IsVisibleChanged += HomeWorkPreview_IsVisibleChanged;
        }

        /// <summary>
        /// Collapsing instead of closing keeps the instance reusable, and it triggers the
        /// visibility handler that disposes the browsers.
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// browser holds the single or left-hand page and browser1 the right-hand one. Both are
        /// kept in fields so a later call or the visibility handler can dispose them.
        /// </summary>
        System.Windows.Controls.WebBrowser browser = null;
        System.Windows.Controls.WebBrowser browser1 = null;
        string workid = string.Empty;
        /// <summary>
        /// This is the last list passed to PreviewStudentHomeWork, and CancelPreview filters it.
        /// </summary>
        RStudentOpenWeb[] curStus;
        public void PreviewStudentHomeWork(string workid, RStudentOpenWeb[] stus)
        {

            // Calls from other threads are sent synchronously to the UI thread. The return keeps
            // the body from running twice.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new System.Windows.Forms.MethodInvoker(() => PreviewStudentHomeWork(workid, stus)));
                return;
            }
            UpdateLayout();
            // The panel is emptied and the old controls disposed before new ones are built, so
            // only the current preview's browsers remain.
            panshow.Children.Clear();
            if (browser != null)
                browser.Dispose();
            if (browser1 != null)
                browser1.Dispose();
            browser = null;
            browser1 = null;

            curStus = stus;
            this.workid = workid;
            // The key is an MD5 of IiNum, today's date as yyyy-MM-dd and a fixed suffix, so it
            // changes each calendar day. It is sent as the password alongside tsbMd5Check=true.
            string passKey = Common.ConvertToMd5(JApplication.Current.IiNum + DateTime.Now.ToString("yyyy-MM-dd") + @"tsb");
            string casweb = @"http://cas.edu-portal.example/cas/login";
            // Server config, when present, replaces the built-in login and resource hosts.
            if (ClassConfig.Instance.ISCHOOLOMSSERVER_DATA != null)
            {
                casweb = ClassConfig.Instance.ISCHOOLOMSSERVER_DATA.cas_login;
            }
            string localserver = @"http://www.edu-portal.example";
            if (ClassConfig.Instance.ISCHOOLOMSSERVER_DATA != null)
            {
                localserver = ClassConfig.Instance.ISCHOOLOMSSERVER_DATA.res_upload;
            }
            // With an empty array neither branch runs, so the window is left empty after the
            // teardown above.
            if (stus.Length == 1)
            {

                // The format yields
                // casweb?service=localserver/Bookroom/Newtask/answer/workid/{workid}/studentid/{id},
                // followed by the username and password parameters.
                string url = string.Format(@"{0}?service={1}/Bookroom/Newtask/answer/workid/{2}/studentid/{3}&username={4}&password={5}&tsbMd5Check=true",
   casweb,
   localserver,
   workid,
   stus[0].rstudentid,
   JApplication.Current.IiNum,
   passKey);

                browser = new WebBrowser();
                browser.Navigate(url);
                // The browser is made silent after Navigate. If the underlying COM object is not
                // yet available, the helper does nothing.
                SetWebBrowserSilent(browser, true);
                // A single browser leaves 50 on each side: with Width 1100 and Height 1000 it is
                // 1000 wide and 770 tall, at (50, 30).
                browser.Width = (this.Width - 100);
                browser.Height = this.Height * 0.8 - 30;
                Canvas.SetLeft(browser, 50);
                Canvas.SetTop(browser, 30);

                string studentname = string.Empty;
                // If the user is unknown the label stays empty.
                if (ClassroomFacade.Instance.UserManagement.GetUser(stus[0].rstudentid) != null)
                {
                    studentname = ClassroomFacade.Instance.UserManagement.GetUser(stus[0].rstudentid).UserName;
                }
                TextBlock tb = new TextBlock();
                tb.Text = studentname;
                tb.Foreground = Brushes.White;
                tb.FontSize = 15;
                Canvas.SetLeft(tb, 50);
                // The name sits 10 below the browser's bottom edge; with a height of 770 that is a
                // top of 810.
                Canvas.SetTop(tb, browser.Height + 30 + 10);
                panshow.Children.Add(browser);
                panshow.Children.Add(tb);

            }

            else if (stus.Length >= 2)
            {

                // With two or more students only the last two are shown: stus[Length-2] on the
                // left and stus[Length-1] on the right. For four students those are indices 2 and
                // 3.
                string url = string.Format(@"{0}?service={1}/Bookroom/Newtask/answer/workid/{2}/studentid/{3}&username={4}&password={5}&tsbMd5Check=true",
   casweb,
   localserver,
   workid,
   stus[stus.Length - 2].rstudentid,
   JApplication.Current.IiNum,
   passKey);

                browser = new WebBrowser();
                browser.Navigate(url);
                SetWebBrowserSilent(browser, true);
                // With Width 1140 the left browser is (1140-140)/2 = 500 wide and the right one
                // (1140-120)/2 = 510.
                browser.Width = (this.Width - 100 - 40) / 2;
                browser.Height = this.Height * 0.8 - 20;
                Canvas.SetLeft(browser, 50);
                Canvas.SetTop(browser, 30);

                string studentname = string.Empty;
                if (ClassroomFacade.Instance.UserManagement.GetUser(stus[stus.Length - 2].rstudentid) != null)
                {
                    studentname = ClassroomFacade.Instance.UserManagement.GetUser(stus[stus.Length - 2].rstudentid).UserName;
                }
                TextBlock tb = new TextBlock();
                tb.Text = studentname;
                tb.Foreground = Brushes.White;
                tb.FontSize = 15;
                Canvas.SetLeft(tb, 50);
                Canvas.SetTop(tb, browser.Height + 30 + 10);
                panshow.Children.Add(tb);

                string url1 = string.Format(@"{0}?service={1}/Bookroom/Newtask/answer/workid/{2}/studentid/{3}&username={4}&password={5}&tsbMd5Check=true",
   casweb,
   localserver,
   workid,
   stus[stus.Length - 1].rstudentid,
   JApplication.Current.IiNum,
   passKey);

                browser1 = new WebBrowser();
                browser1.Navigate(url1);
                SetWebBrowserSilent(browser1, true);
                browser1.Width = (this.Width - 100 - 20) / 2;
                browser1.Height = this.Height * 0.8 - 20;
                // The right page starts 10 past the left one's edge; with a left width of 500 that
                // is at 560.
                Canvas.SetLeft(browser1, 50 + browser.Width + 10);
                Canvas.SetTop(browser1, 30);

                string studentname1 = string.Empty;
                if (ClassroomFacade.Instance.UserManagement.GetUser(stus[stus.Length - 1].rstudentid) != null)
                {
                    studentname1 = ClassroomFacade.Instance.UserManagement.GetUser(stus[stus.Length - 1].rstudentid).UserName;
                }
                TextBlock tb1 = new TextBlock();
                tb1.Text = studentname1;
                tb1.Foreground = Brushes.White;
                tb1.FontSize = 15;
                Canvas.SetLeft(tb1, 50 + browser.Width + 10);
                Canvas.SetTop(tb1, browser.Height + 30 + 10);
                panshow.Children.Add(tb1);

                panshow.Children.Add(browser);
                panshow.Children.Add(browser1);

            }
        }


        /// <summary>
        /// Keeps each current student whose rstudentid is absent from students, then previews again
        /// with the same work id. With [A, B, C] showing, cancelling [C] shows A left and B right;
        /// cancelling all of them leaves the window empty.
        /// </summary>
        public void CancelPreview(RStudentOpenWeb[] students)
        {
            System.Collections.Generic.List<RStudentOpenWeb> stus = new List<RStudentOpenWeb>();
            foreach (RStudentOpenWeb stu in curStus)
            {
                if (students.Where(s => s.rstudentid == stu.rstudentid).Count() <= 0)
                {
                    stus.Add(stu);
                }
            }
            this.PreviewStudentHomeWork(this.workid, stus.ToArray());
        }

        /// <summary>
        /// Uses reflection to read WebBrowser's non-public _axIWebBrowser2 field, which holds the
        /// hosted ActiveX browser, and sets its Silent property by late binding. If the field or
        /// its value is null, nothing happens.
        /// </summary>
        private void SetWebBrowserSilent(WebBrowser webBrowser, bool silent)
        {
            //禁用webbrowse的错误提示
            System.Reflection.FieldInfo fieldInfo = typeof(System.Windows.Controls.WebBrowser).GetField("_axIWebBrowser2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (fieldInfo != null)
            {
                object objComWebBrowser = fieldInfo.GetValue(webBrowser);
                if (objComWebBrowser != null)
                {
                    objComWebBrowser.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, objComWebBrowser, new object[] { silent });
                }
            }
        }

        /// <summary>
        /// Exceptions from Dispose are swallowed, so hiding the window cannot fail in this handler.
        /// </summary>
        void HomeWorkPreview_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Becoming visible does nothing here; new browsers come only from the next
            // PreviewStudentHomeWork call.
            if (Visibility == System.Windows.Visibility.Hidden || Visibility == System.Windows.Visibility.Collapsed)
            {
                try
                {
                    if (browser != null)
                        browser.Dispose();
                    if (browser1 != null)
                        browser1.Dispose();
                }
                catch
                { }
            }
        }
    }
}
