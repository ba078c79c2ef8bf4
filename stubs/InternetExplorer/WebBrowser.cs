/*
 * Stand-in for Internet Explorer's browser control, the WinForms WebBrowser, whose engine is absent
 * under Mono (it loads nothing and raises no DocumentCompleted). Navigate and Url fetch the page
 * (http, https, file, or a file path), DocumentText takes the page itself; the control shows the
 * page's text, without markup, scripts or styles, in a read-only box filling it, then raises
 * DocumentCompleted. The page's script cannot run, so ObjectForScripting is kept but never called.
 * Document.Body.Style's zoom scales the text; Document.Window scrolls it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace InternetExplorer
{
    public class WebBrowser : Control
    {
        private readonly TextBox text = new TextBox();
        private readonly float fontSize;
        private string html = string.Empty;
        private Uri url;

        public WebBrowser()
        {
            text.Multiline = true;
            text.ReadOnly = true;
            text.ScrollBars = ScrollBars.Vertical;
            text.BorderStyle = BorderStyle.None;
            text.BackColor = Color.White;
            text.Dock = DockStyle.Fill;
            fontSize = text.Font.Size;
            this.Controls.Add(text);
            Document = new HtmlDocument(this);
        }

        public event WebBrowserDocumentCompletedEventHandler DocumentCompleted;

        public object ObjectForScripting { get; set; }

        public bool ScriptErrorsSuppressed { get; set; }

        public bool IsWebBrowserContextMenuEnabled { get; set; }

        public bool ScrollBarsEnabled
        {
            get { return text.ScrollBars != ScrollBars.None; }
            set { text.ScrollBars = value ? ScrollBars.Vertical : ScrollBars.None; }
        }

        public HtmlDocument Document { get; private set; }

        public Uri Url
        {
            get { return url; }
            set { Navigate(value); }
        }

        public string DocumentText
        {
            get { return html; }
            set { Show(new Uri("about:blank"), value ?? string.Empty); }
        }

        public void Navigate(string urlString)
        {
            // No address is the blank page, as with the browser control.
            if (string.IsNullOrEmpty(urlString)) urlString = "about:blank";
            Navigate(new Uri(urlString, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(urlString) : new Uri(Path.GetFullPath(urlString)));
        }

        public void Navigate(Uri uri)
        {
            Task.Run(() => Fetch(uri)).ContinueWith(task => Show(uri, task.IsFaulted ? string.Empty : task.Result, true));
        }

        private static string Fetch(Uri uri)
        {
            if (uri.Scheme == "about") return string.Empty;
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return client.DownloadString(uri);
            }
        }

        private void Show(Uri uri, string page, bool fetched = false)
        {
            if (this.IsDisposed) return;
            Action show = () =>
            {
                url = uri;
                html = page;
                text.Text = TextOf(page);
                if (DocumentCompleted != null)
                {
                    DocumentCompleted(this, new WebBrowserDocumentCompletedEventArgs(uri));
                }
            };
            if (fetched && !this.IsHandleCreated)
            {
                // A page fetched before the control has its window shows once it has one, on the
                // window's thread: the text box measured off that thread raced its drawing in GDI+.
                int shown = 0;
                EventHandler created = null;
                created = (sender, e) =>
                {
                    this.HandleCreated -= created;
                    if (Interlocked.Exchange(ref shown, 1) == 0) this.BeginInvoke(show);
                };
                this.HandleCreated += created;
                if (this.IsHandleCreated) created(this, EventArgs.Empty);
            }
            else if (this.IsHandleCreated && this.InvokeRequired) this.BeginInvoke(show); else show();
        }

        internal void Zoom(int percent)
        {
            text.Font = new Font(text.Font.FontFamily, fontSize * percent / 100);
        }

        internal Size ViewSize
        {
            get { return text.ClientSize; }
        }

        internal void ScrollTo(Point point)
        {
            text.SelectionStart = text.GetCharIndexFromPosition(new Point(0, point.Y));
            text.ScrollToCaret();
        }

        private static string TextOf(string page)
        {
            string body = Regex.Replace(page, @"<(script|style)[^>]*>.*?</\1>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            body = Regex.Replace(body, @"<(br|/p|/div|/tr|/li|/h\d)[^>]*>", "\r\n", RegexOptions.IgnoreCase);
            body = Regex.Replace(body, "<[^>]+>", string.Empty);
            return WebUtility.HtmlDecode(body).Trim();
        }
    }

    public class HtmlDocument
    {
        internal HtmlDocument(WebBrowser browser)
        {
            Body = new HtmlElement(browser);
            Window = new HtmlWindow(browser);
        }

        public HtmlElement Body { get; private set; }

        public HtmlWindow Window { get; private set; }
    }

    public class HtmlElement
    {
        private readonly WebBrowser browser;
        private string style = string.Empty;

        internal HtmlElement(WebBrowser browser)
        {
            this.browser = browser;
        }

        /// <summary>
        /// The inline style; of it, the stand-in follows zoom (e.g. "zoom:125%;").
        /// </summary>
        public string Style
        {
            get { return style; }
            set
            {
                style = value ?? string.Empty;
                Match zoom = Regex.Match(style, @"zoom\s*:\s*(\d+)%", RegexOptions.IgnoreCase);
                browser.Zoom(zoom.Success ? int.Parse(zoom.Groups[1].Value) : 100);
            }
        }
    }

    public class HtmlWindow
    {
        private readonly WebBrowser browser;

        internal HtmlWindow(WebBrowser browser)
        {
            this.browser = browser;
        }

        public Size Size
        {
            get { return browser.ViewSize; }
        }

        public void ScrollTo(Point point)
        {
            browser.ScrollTo(point);
        }
    }
}
