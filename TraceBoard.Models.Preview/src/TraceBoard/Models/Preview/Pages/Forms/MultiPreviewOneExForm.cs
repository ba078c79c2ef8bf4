/*
 * One student's answer page on one screen: LoadUrl shows the page (the answer HTML beside the
 * result image, or an address) in a browser filling the form; Active brings the form to the front
 * of its screen.
 */
using System;
using System.Windows.Forms;
using WebBrowser = InternetExplorer.WebBrowser;

namespace TraceBoard.Models.Preview.Pages.Forms
{
    public class MultiPreviewOneExForm : MultiPreviewFormBase
    {
        private readonly WebBrowser browser = new WebBrowser();

        public MultiPreviewOneExForm()
        {
            browser.Dock = DockStyle.Fill;
            browser.ScriptErrorsSuppressed = true;
            browser.IsWebBrowserContextMenuEnabled = false;
            this.Controls.Add(browser);
            btnClose.BringToFront();
        }

        /// <summary>
        /// 加载页面
        /// </summary>
        public void LoadUrl(string url)
        {
            // The page's address is the window's title.
            this.Text = url;
            browser.Navigate(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url) : new Uri(System.IO.Path.GetFullPath(url)));
        }

        /// <summary>
        /// 激活窗体
        /// </summary>
        public void Active()
        {
            if (this.IsHandleCreated)
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    this.Activate();
                    this.BringToFront();
                }));
            }
        }
    }
}
