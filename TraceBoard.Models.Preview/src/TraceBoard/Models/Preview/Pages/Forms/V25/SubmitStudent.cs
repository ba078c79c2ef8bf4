/*
 * One student's tile in the submission ranking and the recording player: the student's photo (or
 * the default photo) and name. UpdateStuInfo marks a submitted student and shows the rank of the
 * first three; ClearInfo empties the tile.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TraceBoard.Models.Preview.Pages.Forms.V25
{
    public class SubmitStudent : UserControl
    {
        /// <summary>
        /// Ranks below this are shown on the tile; the others only turn to submitted.
        /// </summary>
        private const int ShownRanks = 3;

        private readonly PictureBox picPhoto = new PictureBox();
        private readonly Label lblName = new Label();
        private readonly Label lblOrder = new Label();

        public SubmitStudent()
        {
            this.Size = new Size(140, 160);
            this.Margin = new Padding(10);
            this.BackColor = Color.Transparent;

            lblName.Dock = DockStyle.Bottom;
            lblName.Height = 30;
            lblName.Font = new Font("宋体", 14F);
            lblName.ForeColor = Color.Gray;
            lblName.TextAlign = ContentAlignment.MiddleCenter;
            lblName.BackColor = Color.Transparent;

            lblOrder.AutoSize = false;
            lblOrder.Size = new Size(36, 36);
            lblOrder.Location = new Point(0, 0);
            lblOrder.Font = new Font("宋体", 16F, FontStyle.Bold);
            lblOrder.ForeColor = Color.White;
            lblOrder.BackColor = Color.OrangeRed;
            lblOrder.TextAlign = ContentAlignment.MiddleCenter;
            lblOrder.Visible = false;

            picPhoto.Dock = DockStyle.Fill;
            picPhoto.SizeMode = PictureBoxSizeMode.Zoom;
            picPhoto.BackColor = Color.Transparent;

            this.Controls.Add(lblOrder);
            this.Controls.Add(picPhoto);
            this.Controls.Add(lblName);
        }

        /// <summary>
        /// 学生ID
        /// </summary>
        public string StuID { get; set; }

        /// <summary>
        /// 显示学生姓名和头像，没有头像时显示默认头像
        /// </summary>
        public void AddStuInfo(string name, string photoPath)
        {
            lblName.Text = name;
            lblName.ForeColor = Color.Gray;
            lblOrder.Visible = false;
            ReleasePhoto();
            if (!string.IsNullOrEmpty(photoPath) && File.Exists(photoPath))
            {
                using (Image image = Image.FromFile(photoPath))
                {
                    picPhoto.Image = new Bitmap(image);
                }
            }
            else
            {
                picPhoto.Image = PreviewResource.defaultphoto;
            }
        }

        /// <summary>
        /// 更新提交状态：order 从0开始的名次，state 为1表示已提交
        /// </summary>
        public void UpdateStuInfo(int order, int state)
        {
            bool submitted = state == 1;
            lblName.ForeColor = submitted ? Color.White : Color.Gray;
            lblOrder.Visible = submitted && order >= 0 && order < ShownRanks;
            lblOrder.Text = (order + 1).ToString();
            lblOrder.BringToFront();
        }

        /// <summary>
        /// 清空学生信息
        /// </summary>
        public void ClearInfo()
        {
            StuID = null;
            lblName.Text = string.Empty;
            lblOrder.Visible = false;
            ReleasePhoto();
        }

        private void ReleasePhoto()
        {
            if (picPhoto.Image != null)
            {
                picPhoto.Image.Dispose();
            }
            picPhoto.Image = null;
        }
    }
}
