/*
 * One of the teacher's screens in the left column of the results grid: the screen's number, the
 * name of the student whose result it shows and a small picture while it shows one. A result tile
 * dropped on it is shown on that screen. Page is the page showing the student there; Clear empties
 * the box when that screen shows nothing any more.
 */
using System.Drawing;
using System.Windows.Forms;
using TraceBoard.Models.Activities;

namespace TraceBoard.Models.Preview.Pages.Controls
{
    public class ScreenPreviewBox : UserControl
    {
        private readonly Label lblScreen = new Label();
        private readonly Label lblName = new Label();
        private readonly PictureBox picPreview = new PictureBox();

        public ScreenPreviewBox(int screenIndex)
        {
            this.ScreenIndex = screenIndex;
            this.Size = new Size(160, 120);
            this.Margin = new Padding(5);
            this.BackColor = Color.FromArgb(60, 90, 140);
            this.BackgroundImage = PreviewResource.zhuxianshi_03;
            this.BackgroundImageLayout = ImageLayout.Stretch;

            lblScreen.Dock = DockStyle.Top;
            lblScreen.Height = 24;
            lblScreen.ForeColor = Color.White;
            lblScreen.BackColor = Color.Transparent;
            lblScreen.TextAlign = ContentAlignment.MiddleCenter;
            lblScreen.Text = (screenIndex + 1).ToString();

            lblName.Dock = DockStyle.Bottom;
            lblName.Height = 24;
            lblName.ForeColor = Color.White;
            lblName.BackColor = Color.Transparent;
            lblName.TextAlign = ContentAlignment.MiddleCenter;

            picPreview.Dock = DockStyle.Fill;
            picPreview.SizeMode = PictureBoxSizeMode.Zoom;
            picPreview.BackColor = Color.Transparent;

            this.Controls.Add(picPreview);
            this.Controls.Add(lblName);
            this.Controls.Add(lblScreen);
        }

        /// <summary>
        /// 屏幕索引
        /// </summary>
        public int ScreenIndex { get; private set; }

        public string StudentID { get; set; }

        public string StudentName
        {
            get { return lblName.Text; }
            set { lblName.Text = value; }
        }

        /// <summary>
        /// 屏幕上显示的学生的小图
        /// </summary>
        public Image PrevieImage
        {
            get { return picPreview.Image; }
            set { picPreview.Image = value; }
        }

        /// <summary>
        /// 在该屏幕上显示学生成果的页面
        /// </summary>
        public IPreviewPage Page { get; set; }

        /// <summary>
        /// 清空屏幕显示信息
        /// </summary>
        public void Clear()
        {
            StudentID = string.Empty;
            StudentName = string.Empty;
            PrevieImage = null;
            Page = null;
        }
    }
}
