/*
 * Base of the version 2.3 forms (assistant robot, score, message box). It adds the 2.3 close
 * button in the top-right corner (IsDisplay23CloseButton), and SetBitmap, which shows a picture as
 * the whole window at the position UpdateAssistantPos last recorded, with the given opacity
 * (0-255).
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TraceBoard.Models.Preview.Pages.Forms
{
    public class Form23Base : PreviewFormBase
    {
        private readonly PictureBox btnClose23 = new PictureBox();
        private Point _assistantPos;

        public Form23Base()
        {
            btnClose23.BackColor = Color.Transparent;
            btnClose23.SizeMode = PictureBoxSizeMode.AutoSize;
            btnClose23.Image = PreviewResource.btn_close_normal;
            btnClose23.Visible = false;
            btnClose23.Cursor = Cursors.Hand;
            btnClose23.Click += (sender, e) => this.Close();
            btnClose23.MouseEnter += (sender, e) => btnClose23.Image = PreviewResource.btn_close_selected;
            btnClose23.MouseLeave += (sender, e) => btnClose23.Image = PreviewResource.btn_close_normal;
            this.Controls.Add(btnClose23);
            this.Resize += Form23Base_Resize;
        }

        /// <summary>
        /// 是否显示2.3版本的关闭按钮（右上角）
        /// </summary>
        public bool IsDisplay23CloseButton
        {
            get { return btnClose23.Visible; }
            set
            {
                btnClose23.Visible = value;
                Form23Base_Resize(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 使用小尺寸背景图
        /// </summary>
        public bool UseSmallBgImage { get; set; }

        /// <summary>
        /// 记录窗口位置，SetBitmap 在此位置显示图片
        /// </summary>
        public void UpdateAssistantPos(Point position)
        {
            _assistantPos = position;
        }

        /// <summary>
        /// 以图片作为整个窗口显示，opacity 为 0-255
        /// </summary>
        public void SetBitmap(Bitmap bitmap, int opacity)
        {
            if (bitmap == null) return;
            this.Location = _assistantPos;
            this.ClientSize = bitmap.Size;
            this.BackgroundImage = bitmap;
            this.Opacity = Math.Max(0, Math.Min(255, opacity)) / 255.0;
        }

        private void Form23Base_Resize(object sender, EventArgs e)
        {
            if (btnClose23.Visible)
            {
                btnClose23.Left = this.ClientSize.Width - btnClose23.Width - 5;
                btnClose23.Top = 5;
                btnClose23.BringToFront();
            }
        }
    }
}
