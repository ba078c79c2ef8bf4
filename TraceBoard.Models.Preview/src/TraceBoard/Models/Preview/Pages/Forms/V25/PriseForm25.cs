/*
 * The 2.5 praise screen: the praise text over a bunch of flowers, shown on its screen for a few
 * seconds after each OnShow and then hidden. OnShow plays the named sound through the media player
 * when a file of that name exists beside the program's sounds.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TraceBoard.Models.Preview.Pages.Common;

namespace TraceBoard.Models.Preview.Pages.Forms.V25
{
    public class PriseForm25 : PreviewFormBase
    {
        private const int ShowMilliseconds = 3000;

        private readonly TraceLabel lblText = new TraceLabel();
        private readonly PictureBox picFlower = new PictureBox();
        private readonly Timer timer = new Timer();
        private WMPLib.WindowsMediaPlayerClass _player;

        public PriseForm25()
        {
            this.BackgroundImage = PreviewResource.priseall;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.BackColor = Color.White;

            picFlower.Dock = DockStyle.Fill;
            picFlower.SizeMode = PictureBoxSizeMode.CenterImage;
            picFlower.BackColor = Color.Transparent;
            picFlower.Image = PreviewResource.xianhua;

            lblText.Dock = DockStyle.Top;
            lblText.Height = 160;
            lblText.BackColor = Color.Transparent;
            lblText.ForeColor = Color.OrangeRed;
            lblText.Font = new Font("黑体", 48F, FontStyle.Bold);
            lblText.TextAlign = ContentAlignment.MiddleCenter;

            this.Controls.Add(picFlower);
            this.Controls.Add(lblText);

            timer.Interval = ShowMilliseconds;
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                this.Hide();
            };
        }

        /// <summary>
        /// 显示表扬：text 表扬文字，code 表扬类型，voice 音频文件名称
        /// </summary>
        public void OnShow(string text, int code, string voice)
        {
            lblText.Text = text;
            timer.Stop();
            timer.Start();

            string sound = string.IsNullOrEmpty(voice) ? null : Path.Combine(Application.StartupPath, "sound", voice);
            if (sound != null && File.Exists(sound))
            {
                if (_player != null)
                {
                    _player.close();
                }
                _player = new WMPLib.WindowsMediaPlayerClass();
                _player.URL = sound;
                _player.play();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
                if (_player != null)
                {
                    _player.close();
                }
            }
            base.Dispose(disposing);
        }
    }
}
