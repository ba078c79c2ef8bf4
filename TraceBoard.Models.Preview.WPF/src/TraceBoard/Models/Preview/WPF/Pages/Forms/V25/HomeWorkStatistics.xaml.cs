/*
 * Shows one class-level homework report page in an embedded WebBrowser on a maximized window.
 * PreviewStudentHomeWork picks the page path and title from rtype and builds a CAS login URL
 * carrying a daily key. It then replaces any browser in panshow with a new one sized to the panel.
 * No browser is kept in a field; the old one is found by scanning the panel's children. Clicking
 * the image collapses the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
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
    /// HomeWorkStatistics.xaml 的交互逻辑
    /// </summary>
    public partial class HomeWorkStatistics : PreviewFormBase
    {
        /// 窗体显示后的处理
        private void PreviewFormBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The native handle exists once the window has loaded, so it is read here and passed
            // to Win32APIWPF.UniteShowWindow.
            Win32APIWPF.UniteShowWindow(new WindowInteropHelper(this).Handle);
        }
        public HomeWorkStatistics()
        {
            this.InitializeComponent();
            WindowState = WindowState.Maximized;
            WindowState = WindowState.Maximized;
            // The size is capped to the primary screen's working area so the maximized window
            // stays clear of the taskbar.
            MaxWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
            MaxHeight = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
        }

        public void PreviewStudentHomeWork(string rworkid, string rclassid, int rtype)
        {
            // A layout pass makes panshow.ActualWidth and ActualHeight current before they size
            // the browser below.
            UpdateLayout();
            // The key is an MD5 of IiNum, today's date as yyyy-MM-dd and a fixed suffix, so it
            // changes daily. It is sent as the password with tsbMd5Check=true.
            string passKey = Common.ConvertToMd5(JApplication.Current.IiNum + DateTime.Now.ToString("yyyy-MM-dd") + @"tsb");
            string curl = string.Empty;
            string casweb = @"http://cas.edu-portal.example/cas/login";
            if (ClassConfig.Instance.ISCHOOLOMSSERVER_DATA != null)
            {
                casweb = ClassConfig.Instance.ISCHOOLOMSSERVER_DATA.cas_login;
            }
            string localserver = @"http://www.edu-portal.example";
            if (ClassConfig.Instance.ISCHOOLOMSSERVER_DATA != null)
            {
                localserver = ClassConfig.Instance.ISCHOOLOMSSERVER_DATA.res_upload;
            }
            // rtype 1 selects the all page, 2 sortglasses and 3 part, each with its own title. Any
            // other value leaves curl empty and the title unchanged.
            if (rtype == 1)
            {
                tbTitle.Text = "全班作业整体情况";
                curl = string.Format(@"{0}?service={1}/Bookroom/Newtask/all/workid/{2}/classid/{3}&username={4}&password={5}&tsbMd5Check=true",
   casweb,
   localserver,
   rworkid,
   rclassid,
   JApplication.Current.IiNum,
   passKey);
            }
            else if (rtype == 2)
            {
                tbTitle.Text = "全班排名";
                curl = string.Format(@"{0}?service={1}/Bookroom/Newtask/sortglasses/workid/{2}/classid/{3}&username={4}&password={5}&tsbMd5Check=true",
   casweb,
   localserver,
   rworkid,
   rclassid,
   JApplication.Current.IiNum,
   passKey);
            }
            else if (rtype == 3)
            {
                tbTitle.Text = "作业分析";
                curl = string.Format(@"{0}?service={1}/Bookroom/Newtask/part/workid/{2}/classid/{3}&username={4}&password={5}&tsbMd5Check=true",
   casweb,
   localserver,
   rworkid,
   rclassid,
   JApplication.Current.IiNum,
   passKey);
            }

            // The loop walks backwards so RemoveAt does not shift children not yet visited. Only
            // WebBrowser children are removed and disposed; others stay in the panel.
            for (int i = panshow.Children.Count - 1; i >= 0; i--)
            {
                WebBrowser oldBrowser = panshow.Children[i] as WebBrowser;
                if (oldBrowser != null)
                {
                    panshow.Children.RemoveAt(i);
                    oldBrowser.Dispose();
                }
            }

            WebBrowser browser = new WebBrowser();
            browser.Navigate(curl);
            SetWebBrowserSilent(browser, true);
            // The browser leaves a 50 margin at each side and 10 at top and bottom: a 1200×900
            // panel gives 1100×880 at (50, 10).
            browser.Width = panshow.ActualWidth - 100;
            browser.Height = panshow.ActualHeight - 20;
            Canvas.SetLeft(browser, 50);
            Canvas.SetTop(browser, 10);

            panshow.Children.Add(browser);
        }

        /// <summary>
        /// Reflection reaches WebBrowser's non-public _axIWebBrowser2 ActiveX object and sets its
        /// Silent property. If the field or its value is null, nothing happens.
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
        /// Collapsing keeps the window instance for the next report.
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Visibility = System.Windows.Visibility.Collapsed;
        }


    }
}
