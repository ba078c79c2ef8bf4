/*
 * One student's tile in the group and clicker-answer panels: a head picture with the student's
 * name under it. SetName fills the name and StudentId; the panels find a tile by its Tag or
 * StudentId.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TraceBoard.Models.Preview.TeacherExam
{
    public class StudentImage : UserControl
    {
        private readonly PictureBox picHead = new PictureBox();
        private readonly Label lblName = new Label();

        public StudentImage()
        {
            this.Size = new Size(87, 100);
            this.Margin = new Padding(6);
            this.BackColor = Color.Transparent;

            lblName.Dock = DockStyle.Bottom;
            lblName.Height = 30;
            lblName.TextAlign = ContentAlignment.MiddleCenter;
            lblName.BackColor = Color.Transparent;

            picHead.Dock = DockStyle.Fill;
            picHead.SizeMode = PictureBoxSizeMode.Zoom;
            picHead.BackColor = Color.Transparent;
            picHead.Image = PreviewResource.touxiang_03;

            this.Controls.Add(picHead);
            this.Controls.Add(lblName);
        }

        /// <summary>
        /// 学生ID
        /// </summary>
        public string StudentId { get; set; }

        /// <summary>
        /// 设置学生姓名
        /// </summary>
        public void SetName(string name, string studentId)
        {
            lblName.Text = name;
            StudentId = studentId;
        }

        /// <summary>
        /// 设置学生头像和姓名
        /// </summary>
        public void SetImage(Image image, string name)
        {
            picHead.Image = image;
            lblName.Text = name;
        }
    }
}
