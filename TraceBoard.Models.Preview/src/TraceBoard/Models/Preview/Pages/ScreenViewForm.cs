/*
 * Mirrors a student's tablet screen: each image the screen-view service receives is drawn scaled
 * to fit the form, keeping its proportions, with the student's name above it.
 */
using System.Drawing;
using System.Windows.Forms;
using TraceBoard.Models.Preview.Pages.Forms;

namespace TraceBoard.Models.Preview.Pages
{
    public class ScreenViewForm : PreviewFormBase
    {
        private readonly Label lblName = new Label();
        private readonly PictureBox picScreen = new PictureBox();

        public ScreenViewForm(string name)
        {
            this.BackColor = Color.Black;

            lblName.Dock = DockStyle.Top;
            lblName.Height = 40;
            lblName.ForeColor = Color.White;
            lblName.BackColor = Color.Transparent;
            lblName.Font = new Font("宋体", 20F, FontStyle.Bold);
            lblName.TextAlign = ContentAlignment.MiddleCenter;
            lblName.Text = name;

            picScreen.Dock = DockStyle.Fill;
            picScreen.SizeMode = PictureBoxSizeMode.Zoom;
            picScreen.BackColor = Color.Black;

            this.Controls.Add(picScreen);
            this.Controls.Add(lblName);
        }

        /// <summary>
        /// 清除屏幕图像
        /// </summary>
        public void ClearImage()
        {
            SetImage(null);
        }

        /// <summary>
        /// 显示学生姓名和屏幕图像
        /// </summary>
        public void SetShowImage(string name, Image image)
        {
            lblName.Text = name;
            SetImage(image);
        }

        private void SetImage(Image image)
        {
            Image old = picScreen.Image;
            picScreen.Image = image;
            if (old != null && old != image)
            {
                old.Dispose();
            }
        }
    }
}
