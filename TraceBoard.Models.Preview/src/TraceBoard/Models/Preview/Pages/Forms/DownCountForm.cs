/*
 * The end-of-class countdown: ShowDownCount shows the number of seconds left in large figures and
 * counts down once a second; at zero the form closes itself, and that close is what the countdown
 * page reports as Closed to whoever ends the class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TraceBoard.Models.Preview.Pages.Forms
{
    public class DownCountForm : PreviewFormBase
    {
        private readonly Label lblCount = new Label();
        private readonly Timer timer = new Timer();
        private int _seconds;

        public DownCountForm()
        {
            this.BackColor = Color.Black;
            this.BackgroundImage = PreviewResource.background;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.IsDisplayCloseButton = false;

            lblCount.Dock = DockStyle.Fill;
            lblCount.BackColor = Color.Transparent;
            lblCount.ForeColor = Color.White;
            lblCount.Font = new Font("黑体", 160F, FontStyle.Bold);
            lblCount.TextAlign = ContentAlignment.MiddleCenter;
            this.Controls.Add(lblCount);

            timer.Interval = 1000;
            timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// 开始倒计时，到0时关闭窗体
        /// </summary>
        public void ShowDownCount(int seconds)
        {
            timer.Stop();
            _seconds = seconds;
            lblCount.Text = _seconds.ToString();
            timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            _seconds--;
            lblCount.Text = Math.Max(_seconds, 0).ToString();
            if (_seconds <= 0)
            {
                timer.Stop();
                this.Close();
            }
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
