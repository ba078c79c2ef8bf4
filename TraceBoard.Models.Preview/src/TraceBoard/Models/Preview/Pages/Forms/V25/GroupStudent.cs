/*
 * Shows one group as a row: a coloured title strip on the left and a scrolling flow of student
 * images on the right. SetGroupProperty resets the row and picks the title colour from the group
 * id. AddStudent and RemoveStudent then keep the student images in step, matched by the student id
 * stored in each image's Tag.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TraceBoard.Models.Preview.TeacherExam;

namespace TraceBoard.Models.Preview.Pages.Forms.V25
{
    public class GroupStudent : UserControl
    {
        private IContainer components;
        private Panel panel1;
        private Panel panLeft;
        private Label lblTitle;
        private FlowLayoutPanel flpStudents;

        /// <summary>
        /// SetGroupProperty never assigns this, so callers must set it separately.
        /// </summary>
        public string GroupID { get; set; }

        public GroupStudent()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 设置小组对应属性
        /// </summary>
        public void SetGroupProperty(string groupid, string groupname)
        {
            // Clearing first means each call starts an empty row, so students must be added again
            // afterwards.
            for (int i = this.flpStudents.Controls.Count - 1; i >= 0; i--)
            {
                this.flpStudents.Controls[i].Dispose();
            }
            this.flpStudents.Controls.Clear();
            // Only ids "1" to "10" get a colour; any other id keeps whatever colour the title
            // already had.
            if (groupid == "1")
            {
                lblTitle.BackColor = Color.FromArgb(223, 60, 53);
            }
            else if (groupid == "2")
            {
                lblTitle.BackColor = Color.FromArgb(223, 182, 6);
            }
            else if (groupid == "3")
            {
                lblTitle.BackColor = Color.FromArgb(232, 127, 2);
            }
            else if (groupid == "4")
            {
                lblTitle.BackColor = Color.FromArgb(63, 179, 18);
            }
            else if (groupid == "5")
            {
                lblTitle.BackColor = Color.FromArgb(25, 144, 224);
            }
            else if (groupid == "6")
            {
                lblTitle.BackColor = Color.FromArgb(177, 70, 199);
            }
            else if (groupid == "7")
            {
                lblTitle.BackColor = Color.FromArgb(133, 129, 128);
            }
            else if (groupid == "8")
            {
                lblTitle.BackColor = Color.FromArgb(35, 186, 153);
            }
            else if (groupid == "9")
            {
                lblTitle.BackColor = Color.FromArgb(225, 75, 172);
            }
            else if (groupid == "10")
            {
                lblTitle.BackColor = Color.FromArgb(157, 136, 43);
            }

            this.lblTitle.Text = groupname;
        }

        /// <summary>
        /// 添加学生
        /// </summary>
        public void AddStudent(string stuid, string stuname)
        {
            var item = new StudentImage();
            // RemoveStudent finds an image by this Tag. A null id leaves Tag null, and the later
            // ToString call on it throws. Duplicate ids are allowed.
            item.Tag = stuid;
            item.SetName(stuname, stuid);
            this.flpStudents.Controls.Add(item);
        }
        /// <summary>
        /// 移除学生
        /// </summary>
        public void RemoveStudent(string stuid)
        {
            // Only the first image whose Tag matches is removed. The break stops the loop before
            // the changed collection is enumerated again, and an unknown id does nothing.
            foreach (var control in this.flpStudents.Controls)
            {
                var item = control as StudentImage;
                if (item != null && item.Tag.ToString() == stuid)
                {
                    this.flpStudents.Controls.Remove(item);
                    item.Dispose();
                    break;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The students panel, docked Fill, is added before the left strip. Docking therefore gives
        /// the strip its 50 pixels first, and the students take the rest.
        /// </summary>
        private void InitializeComponent()
        {
            panel1 = new Panel();
            flpStudents = new FlowLayoutPanel();
            panLeft = new Panel();
            lblTitle = new Label();
            panel1.SuspendLayout();
            panLeft.SuspendLayout();
            SuspendLayout();
            // panel1
            panel1.Controls.Add(flpStudents);
            panel1.Controls.Add(panLeft);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(856, 120);
            panel1.TabIndex = 0;
            // flpStudents
            flpStudents.AutoScroll = true;
            flpStudents.Dock = DockStyle.Fill;
            flpStudents.Location = new Point(50, 0);
            flpStudents.Name = "flpStudents";
            flpStudents.Size = new Size(806, 120);
            flpStudents.TabIndex = 2;
            // panLeft
            panLeft.BackColor = Color.LightGray;
            panLeft.Controls.Add(lblTitle);
            panLeft.Dock = DockStyle.Left;
            panLeft.Location = new Point(0, 0);
            panLeft.Name = "panLeft";
            panLeft.Size = new Size(50, 120);
            panLeft.TabIndex = 1;
            // lblTitle
            lblTitle.Dock = DockStyle.Fill;
            lblTitle.Font = new Font("宋体", 20F, FontStyle.Bold);
            lblTitle.ForeColor = Color.White;
            lblTitle.Location = new Point(0, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(50, 120);
            lblTitle.TabIndex = 2;
            lblTitle.Text = "1组";
            lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            // GroupStudent
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(panel1);
            Name = "GroupStudent";
            Size = new Size(856, 120);
            panel1.ResumeLayout(false);
            panLeft.ResumeLayout(false);
            ResumeLayout(false);

        }
    }
}
