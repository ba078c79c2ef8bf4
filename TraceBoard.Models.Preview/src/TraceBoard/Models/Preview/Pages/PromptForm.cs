/*
 * The teacher's score prompt: a message with the score shown as five stars (whole stars, a half
 * star for a remaining half, grey for the rest) in the middle of its screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TraceBoard.Models.Preview.Pages.Forms;
using TraceBoard.Models.Preview.Pages.Common;

namespace TraceBoard.Models.Preview.Pages
{
    public class PromptForm : PreviewFormBase
    {
        private const int StarCount = 5;

        private readonly TraceLabel lblMessage = new TraceLabel();
        private readonly FlowLayoutPanel flpStars = new FlowLayoutPanel();

        public PromptForm()
        {
            this.IsDisplayCloseButton = false;
            this.TopMost = true;
            this.BackgroundImage = PreviewResource.pop_rect;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.BackColor = Color.White;
            this.ClientSize = new Size(600, 300);
            this.StartPosition = FormStartPosition.Manual;

            flpStars.Dock = DockStyle.Bottom;
            flpStars.Height = 90;
            flpStars.BackColor = Color.Transparent;
            flpStars.Padding = new Padding(90, 10, 0, 0);

            lblMessage.Dock = DockStyle.Fill;
            lblMessage.BackColor = Color.Transparent;
            lblMessage.ForeColor = Color.SteelBlue;
            lblMessage.Font = new Font("黑体", 24F);
            lblMessage.TextAlign = ContentAlignment.MiddleCenter;

            this.Controls.Add(lblMessage);
            this.Controls.Add(flpStars);
        }

        /// <summary>
        /// 显示提示内容和星级评分
        /// </summary>
        public void ShowRequestWithImage(string message, double score)
        {
            lblMessage.Text = message;
            flpStars.Controls.Clear();
            for (int i = 0; i < StarCount; i++)
            {
                Image star;
                if (score >= i + 1)
                    star = PreviewResource.star_full;
                else if (score >= i + 0.5)
                    star = PreviewResource.star_half;
                else
                    star = PreviewResource.star_grey;
                flpStars.Controls.Add(new PictureBox { Image = star, Size = new Size(70, 70), SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.Transparent });
            }
            Rectangle bounds = ClassroomFacade.Instance.Preview.GetScreen(ScreenIndex).Bounds;
            this.Location = new Point(bounds.Left + (bounds.Width - this.Width) / 2, bounds.Top + (bounds.Height - this.Height) / 2);
        }

        public override void ChangeScreen(int screenIndex)
        {
            this.ScreenIndex = screenIndex;
        }
    }
}
