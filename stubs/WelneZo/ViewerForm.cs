/*
 * The window of the courseware viewer stand-in: shows one file where it is told (the top-left corner
 * of a screen), filling that screen. A lesson (.tbk) shows its first page (SVGLib's page picture), a
 * picture shows itself, any other file its text, or its name and size when it isn't text. The
 * caption names the file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Stubs.WelneZo
{
    internal class ViewerForm : Form
    {
        private static readonly string[] Pictures = { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };

        public ViewerForm(string path, Point? location)
        {
            string extension = Path.GetExtension(path).ToLowerInvariant();
            this.Text = "WelneZo - " + Path.GetFileName(path);
            this.BackColor = Color.White;
            if (location.HasValue)
            {
                this.StartPosition = FormStartPosition.Manual;
                this.Location = location.Value;
                this.WindowState = FormWindowState.Maximized;
            }

            Control view;
            if (extension == ".tbk" || Pictures.Contains(extension))
            {
                view = new PictureBox { SizeMode = PictureBoxSizeMode.Zoom, Image = PictureOf(path, extension) };
            }
            else
            {
                view = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Text = TextOf(path) };
            }
            view.Dock = DockStyle.Fill;
            this.Controls.Add(view);
        }

        private static Image PictureOf(string path, string extension)
        {
            if (extension != ".tbk")
            {
                return Image.FromStream(new MemoryStream(File.ReadAllBytes(path)));
            }
            using (global::WelneZo.SvgDocument lesson = global::WelneZo.SvgDocument.FromFile(path))
            {
                return lesson == null || lesson.Count == 0 ? null : new Bitmap(lesson[0].ThumbnailImage);
            }
        }

        private static string TextOf(string path)
        {
            byte[] content = File.ReadAllBytes(path);
            if (Array.IndexOf(content, (byte)0) >= 0)
            {
                return string.Format("{0} ({1} B)", Path.GetFileName(path), content.Length);
            }
            return Encoding.UTF8.GetString(content);
        }
    }
}
