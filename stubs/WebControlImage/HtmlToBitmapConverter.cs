/*
 * Stand-in for the converter that renders a page through Internet Explorer into a picture, which
 * can't be had here. Render takes the page (its HTML, or its address, which is fetched) and draws
 * its text, without markup, scripts or styles, black on white into a picture of the given size.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace WebControlImage
{
    public class HtmlToBitmapConverter
    {
        private const int Margin = 20;

        public Bitmap Render(Uri uri, Size size)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return Render(client.DownloadString(uri), size);
            }
        }

        public Bitmap Render(string html, Size size)
        {
            var bitmap = new Bitmap(size.Width, size.Height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 16F))
            {
                graphics.Clear(Color.White);
                graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                var area = new RectangleF(Margin, Margin, size.Width - 2 * Margin, size.Height - 2 * Margin);
                graphics.DrawString(TextOf(html), font, Brushes.Black, area);
            }
            return bitmap;
        }

        private static string TextOf(string html)
        {
            string text = Regex.Replace(html ?? string.Empty, @"<(script|style)[^>]*>.*?</\1>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, @"<(br|/p|/div|/tr|/li|/h\d)[^>]*>", "\r\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]+>", string.Empty);
            return WebUtility.HtmlDecode(text).Trim();
        }
    }
}
