/*
 * A busy indicator shown while a page is being prepared: a bar whose pointer runs from left to
 * right and starts again, until the page closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TraceBoard.Models.Preview.Pages.Forms
{
    public class ProgressForm : PreviewFormBase
    {
        private const int Step = 10;

        private readonly PictureBox picBar = new PictureBox();
        private readonly PictureBox picPointer = new PictureBox();
        private readonly Timer timer = new Timer();

        public ProgressForm()
        {
            this.IsDisplayCloseButton = false;
            this.TopMost = true;
            this.BackColor = Color.White;
            this.ClientSize = new Size(500, 60);
            this.StartPosition = FormStartPosition.CenterScreen;

            picBar.Image = PreviewResource.progress_bg;
            picBar.SizeMode = PictureBoxSizeMode.StretchImage;
            picBar.Bounds = new Rectangle(10, 20, 480, 20);

            picPointer.Image = PreviewResource.progress_pointer_normal;
            picPointer.SizeMode = PictureBoxSizeMode.StretchImage;
            picPointer.BackColor = Color.Transparent;
            picPointer.Bounds = new Rectangle(10, 15, 30, 30);

            this.Controls.Add(picPointer);
            this.Controls.Add(picBar);

            timer.Interval = 100;
            timer.Tick += Timer_Tick;
            this.VisibleChanged += (sender, e) =>
            {
                if (this.Visible) timer.Start(); else timer.Stop();
            };
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            int left = picPointer.Left + Step;
            if (left + picPointer.Width > picBar.Right)
            {
                left = picBar.Left;
            }
            picPointer.Left = left;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
