/*
 * One student's entry in the recording player's list: the student's name on a tile that shows
 * whether it is the selected one. A click raises Stuclick, and the player then plays Mp3file.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TraceBoard.Models.Preview.Pages.Controls
{
    public class StudentRecordBox : UserControl
    {
        private readonly PictureBox picState = new PictureBox();
        private readonly Label lblName = new Label();

        public StudentRecordBox()
        {
            this.Size = new Size(240, 50);
            this.Margin = new Padding(5);
            this.BackColor = Color.Transparent;
            this.Cursor = Cursors.Hand;

            picState.Dock = DockStyle.Left;
            picState.Width = 50;
            picState.SizeMode = PictureBoxSizeMode.Zoom;
            picState.BackColor = Color.Transparent;

            lblName.Dock = DockStyle.Fill;
            lblName.Font = new Font("宋体", 16F);
            lblName.ForeColor = Color.White;
            lblName.TextAlign = ContentAlignment.MiddleLeft;
            lblName.BackColor = Color.Transparent;

            this.Controls.Add(lblName);
            this.Controls.Add(picState);

            picState.Click += Box_Click;
            lblName.Click += Box_Click;
            this.Click += Box_Click;
            SetSelectState(false);
        }

        /// <summary>
        /// 点击学生
        /// </summary>
        public event EventHandler Stuclick;

        public string StudentId { get; private set; }

        public string StudentName { get; private set; }

        /// <summary>
        /// 录音文件路径
        /// </summary>
        public string Mp3file { get; private set; }

        public void SetData(string studentId, string studentName, string mp3file, string photoPath)
        {
            StudentId = studentId;
            StudentName = studentName;
            Mp3file = mp3file;
            lblName.Text = studentName;
        }

        /// <summary>
        /// 设置选中状态
        /// </summary>
        public void SetSelectState(bool selected)
        {
            picState.Image = selected ? PreviewResource.user_highlight_selected : PreviewResource.user_normal;
            lblName.ForeColor = selected ? Color.Gold : Color.White;
        }

        private void Box_Click(object sender, EventArgs e)
        {
            if (Stuclick != null)
            {
                Stuclick(this, e);
            }
        }
    }
}
