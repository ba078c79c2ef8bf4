/*
 * Stand-in for the Gecko browser control (Geckofx with its xulrunner runtime), which can't be had
 * here. Navigate fetches the page (http, https, file or about:blank) and shows its text, without
 * markup, scripts or styles, in a read-only box filling the control, then raises
 * DocumentCompleted. The page's script cannot run, so message listeners are kept but never called.
 * Document gives the fetched page's elements by tag name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Gecko.Events;

namespace Gecko
{
    public static class Xpcom
    {
        /// <summary>
        /// The stand-in needs no runtime, so there is nothing to load.
        /// </summary>
        public static void Initialize(string binDirectory)
        {
        }
    }

    public class GeckoWebBrowser : Control
    {
        private readonly TextBox text = new TextBox();
        private readonly Dictionary<string, Action<string>> listeners = new Dictionary<string, Action<string>>();

        public GeckoWebBrowser()
        {
            text.Multiline = true;
            text.ReadOnly = true;
            text.ScrollBars = ScrollBars.Vertical;
            text.BorderStyle = BorderStyle.None;
            text.BackColor = Color.White;
            text.Dock = DockStyle.Fill;
            this.Controls.Add(text);
            Document = new GeckoDocument(string.Empty);
        }

        public event EventHandler<GeckoDocumentCompletedEventArgs> DocumentCompleted;

        public bool NoDefaultContextMenu { get; set; }

        public GeckoDocument Document { get; private set; }

        public void AddMessageEventListener(string eventName, Action<string> action)
        {
            listeners[eventName] = action;
        }

        public void Navigate(string url)
        {
            Uri uri = new Uri(url);
            Task.Run(() => Fetch(uri)).ContinueWith(task =>
            {
                string html = task.IsFaulted ? string.Empty : task.Result;
                if (this.IsDisposed) return;
                Action show = () =>
                {
                    Document = new GeckoDocument(html);
                    text.Text = GeckoDocument.TextOf(html);
                    if (DocumentCompleted != null)
                    {
                        DocumentCompleted(this, new GeckoDocumentCompletedEventArgs(uri));
                    }
                };
                if (this.IsHandleCreated) this.BeginInvoke(show); else show();
            });
        }

        private static string Fetch(Uri uri)
        {
            if (uri.Scheme == "about") return string.Empty;
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return client.DownloadString(uri);
            }
        }
    }

    public class GeckoDocument
    {
        private readonly string html;

        internal GeckoDocument(string html)
        {
            this.html = html ?? string.Empty;
        }

        public IEnumerable<GeckoHtmlElement> GetElementsByTagName(string tagName)
        {
            return Regex.Matches(html, "<" + Regex.Escape(tagName) + @"(\s[^>]*)?>", RegexOptions.IgnoreCase)
                .Cast<Match>()
                .Select(m => new GeckoHtmlElement(m.Groups[1].Value))
                .ToList();
        }

        internal static string TextOf(string html)
        {
            string text = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, @"<(br|/p|/div|/tr|/li|/h\d)[^>]*>", "\r\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]+>", string.Empty);
            return WebUtility.HtmlDecode(text).Trim();
        }
    }

    public class GeckoHtmlElement
    {
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();

        internal GeckoHtmlElement(string attributeText)
        {
            foreach (Match m in Regex.Matches(attributeText, @"([\w-]+)\s*=\s*(""[^""]*""|'[^']*'|\S+)"))
            {
                attributes[m.Groups[1].Value] = m.Groups[2].Value.Trim('"', '\'');
            }
        }

        public void SetAttribute(string name, string value)
        {
            attributes[name] = value;
        }
    }
}

namespace Gecko.Events
{
    public class GeckoDocumentCompletedEventArgs : EventArgs
    {
        public GeckoDocumentCompletedEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; private set; }
    }
}
