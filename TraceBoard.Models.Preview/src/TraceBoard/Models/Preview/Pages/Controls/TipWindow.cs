/*
 * A small topmost note at the top of the screen a student's work is shown on, naming the student
 * (StuName) over the external viewer's window. Its close picture closes only the note.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TraceBoard.Models.Preview.Pages.Controls
{
    public class TipWindow : Form
    {
        private readonly Label lblName = new Label();
        private readonly PictureBox picClose = new PictureBox();

        public TipWindow()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.StartPosition = FormStartPosition.Manual;
            this.BackColor = Color.SteelBlue;
            this.ClientSize = new Size(260, 44);

            picClose.Dock = DockStyle.Right;
            picClose.Width = 44;
            picClose.SizeMode = PictureBoxSizeMode.CenterImage;
            picClose.Image = PreviewResource.tip_close;
            picClose.Cursor = Cursors.Hand;
            picClose.Click += (sender, e) => this.Close();

            lblName.Dock = DockStyle.Fill;
            lblName.ForeColor = Color.White;
            lblName.Font = new Font("宋体", 16F, FontStyle.Bold);
            lblName.TextAlign = ContentAlignment.MiddleCenter;

            this.Controls.Add(lblName);
            this.Controls.Add(picClose);
        }

        /// <summary>
        /// 学生姓名
        /// </summary>
        public string StuName
        {
            get { return lblName.Text; }
            set { lblName.Text = value; }
        }

        /// <summary>
        /// 所在屏幕，提示显示在该屏幕顶部居中
        /// </summary>
        public int ScreenIndex { get; set; }

        protected override void OnShown(System.EventArgs e)
        {
            Rectangle bounds = ClassroomFacade.Instance.Preview.GetScreen(ScreenIndex).Bounds;
            this.Location = new Point(bounds.Left + (bounds.Width - this.Width) / 2, bounds.Top);
            base.OnShown(e);
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }
    }
}
