/*
 * Shows students being sorted into groups. AddGroup fills a strip of ungrouped student images and
 * a grid of empty group tiles. Each later AddStudent call takes the student out of the strip and
 * out of every group, then adds them to the group whose id matches. The strip is hidden once it is
 * empty, so the group grid takes its space. AddGroup must run first, because AddStudent only moves
 * controls that AddGroup created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using TraceBoard.Models.Preview.Pages.Forms.V25;
using TraceBoard.Models.Preview.Native;
using TraceBoard.Models.Preview.Pages.Forms;
using TraceBoard.Models.Preview.TeacherExam;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Preview.Pages.Controls;
using TraceBoard.Models.Data;

namespace TraceBoard.Models.Preview.Pages.Forms.V25
{
    /// <summary>
    /// 分组界面
    /// </summary>
    public class Group : PreviewFormBase
    {
        private System.ComponentModel.IContainer components;
        private Panel panTitle;
        private Label lblTitle;
        private Panel panUngroup;
        private Panel panLeft;
        private Label label1;
        private FlowLayoutPanel flpUngroup;
        private Panel panSplit;
        private FlowLayoutPanel flpMain;
        private PanelEnhanced panBackground;
        /// <summary>
        /// 构造函数
        /// </summary>
        public Group()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // When control is initialized with true, double buffer is applied 
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            this.UpdateStyles();
            ShowInTaskbar = false;
            IsDisplayCloseButton = true;
            btnClose.BringToFront();
        }

        /// <summary>
        /// The window is passed to UniteShowWindow only when there is one screen or when this
        /// form's ScreenIndex is the default primary screen index.
        /// </summary>
        private void Group_Load(object sender, EventArgs e)
        {
            if (Screen.AllScreens.Count() == 1 || ScreenIndex == ClassroomFacade.Instance.Preview.DefaultPrimaryScreenIndex)
            {
                Win32API.UniteShowWindow(Handle);
            }
            if (this.btnClose.Visible)
            {
                btnClose.Parent = panBackground;
                btnClose.Refresh();
            }
        }

        /// <summary>
        /// 添加分组
        /// </summary>
        /// <param name="groups"></param>
        public void AddGroup(PGroupInfo groups, List<User> stus)
        {
            // Each group tile is half the form width less 50, so two fit per row; a 1386-wide form
            // gives 668.
            int width = (this.Width - 50) / 2;
            // Both panels are cleared so that a second AddGroup call rebuilds everything, and the
            // strip is shown again because AddStudent may have hidden it.
            flpUngroup.Controls.Clear();
            flpMain.Controls.Clear();
            panUngroup.Visible = true;
            //添加未分组学生显示
            foreach (User stu in stus)
            {
                AddUngroupStudent(stu.UserId, stu.UserName);
            }
            //添加分组
            foreach (PGroup g in groups.pgroupinfo)
            {
                GroupStudent group = new GroupStudent();
                group.GroupID = g.pgroup;
                group.SetGroupProperty(g.pgroup, g.pgroupname);
                group.Width = width;
                flpMain.Controls.Add(group);
            }
        }

        /// <summary>
        /// 添加未分组学生
        /// </summary>
        /// <param name="stuid"></param>
        /// <param name="stuname"></param>
        public void AddUngroupStudent(string stuid, string stuname)
        {
            StudentImage stu = new StudentImage();
            // The Tag holds the student id that AddStudent matches against.
            stu.Tag = stuid;
            stu.SetName(stuname, stuid);
            flpUngroup.Controls.Add(stu);
        }

        /// <summary>
        /// 移动学生
        /// </summary>
        /// <param name="groupid"></param>
        /// <param name="stuid"></param>
        /// <param name="stuname"></param>
        public void AddStudent(string groupid, string stuid, string stuname)
        {
            // Queued on the UI thread so it can be called from other threads; the call returns
            // before the move is made.
            this.BeginInvoke(new MethodInvoker(() =>
            {
                flpMain.SuspendLayout();
                flpUngroup.SuspendLayout();
                //1.从未分组中删除
                foreach (Control c in flpUngroup.Controls)
                {
                    StudentImage form = c as StudentImage;
                    // Remove inside the foreach is followed at once by break, so the enumeration
                    // does not continue over the changed collection.
                    if (form != null && form.Tag.ToString() == stuid)
                    {
                        flpUngroup.Controls.Remove(form);
                        break;
                    }
                }
                //如果未分组学生都已经分配，则隐藏未分组
                if (flpUngroup.Controls.Count <= 0)
                {
                    panUngroup.Visible = false;
                }
                //2.从原来组中删除
                foreach (Control c in flpMain.Controls)
                {
                    GroupStudent form = c as GroupStudent;
                    if (form != null)
                    {
                        form.RemoveStudent(stuid);
                    }
                }
                //3.添加到新的分组中
                foreach (Control c in flpMain.Controls)
                {
                    GroupStudent form = c as GroupStudent;
                    if (form != null && form.GroupID == groupid)
                    {
                        form.AddStudent(stuid, stuname);
                    }
                }
                flpMain.ResumeLayout();
                flpUngroup.ResumeLayout();
            }));
        }
        #region 组件

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// At the top it stacks the title (84 high), the ungrouped strip (117) and a 19-high gap,
        /// and the group flow panel fills the rest, so flpMain starts at y 220; when panUngroup is
        /// hidden, the docked controls below it move up.
        /// </summary>
        private void InitializeComponent()
        {
            this.panBackground = new TraceBoard.Models.Preview.Pages.Controls.PanelEnhanced();
            this.flpMain = new System.Windows.Forms.FlowLayoutPanel();
            this.panSplit = new System.Windows.Forms.Panel();
            this.panUngroup = new System.Windows.Forms.Panel();
            this.flpUngroup = new System.Windows.Forms.FlowLayoutPanel();
            this.panLeft = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.panTitle = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            this.panBackground.SuspendLayout();
            this.panUngroup.SuspendLayout();
            this.panLeft.SuspendLayout();
            this.panTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(5, 723);
            // 
            // panBackground
            // 
            this.panBackground.BackgroundImage = TraceBoard.Models.Preview.PreviewResource.background3;
            this.panBackground.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panBackground.Controls.Add(this.flpMain);
            this.panBackground.Controls.Add(this.panSplit);
            this.panBackground.Controls.Add(this.panUngroup);
            this.panBackground.Controls.Add(this.panTitle);
            this.panBackground.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panBackground.Location = new System.Drawing.Point(0, 0);
            this.panBackground.Name = "panBackground";
            this.panBackground.Size = new System.Drawing.Size(1386, 760);
            this.panBackground.TabIndex = 3;
            // 
            // flpMain
            // 
            this.flpMain.BackColor = System.Drawing.Color.Transparent;
            this.flpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpMain.Location = new System.Drawing.Point(0, 220);
            this.flpMain.Name = "flpMain";
            this.flpMain.Size = new System.Drawing.Size(1386, 540);
            this.flpMain.TabIndex = 0;
            // 
            // panSplit
            // 
            this.panSplit.BackColor = System.Drawing.Color.Transparent;
            this.panSplit.Dock = System.Windows.Forms.DockStyle.Top;
            this.panSplit.Location = new System.Drawing.Point(0, 201);
            this.panSplit.Name = "panSplit";
            this.panSplit.Size = new System.Drawing.Size(1386, 19);
            this.panSplit.TabIndex = 2;
            // 
            // panUngroup
            // 
            this.panUngroup.BackColor = System.Drawing.Color.Transparent;
            this.panUngroup.Controls.Add(this.flpUngroup);
            this.panUngroup.Controls.Add(this.panLeft);
            this.panUngroup.Dock = System.Windows.Forms.DockStyle.Top;
            this.panUngroup.Location = new System.Drawing.Point(0, 84);
            this.panUngroup.Name = "panUngroup";
            this.panUngroup.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.panUngroup.Size = new System.Drawing.Size(1386, 117);
            this.panUngroup.TabIndex = 1;
            // 
            // flpUngroup
            // 
            this.flpUngroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpUngroup.Location = new System.Drawing.Point(53, 0);
            this.flpUngroup.Name = "flpUngroup";
            this.flpUngroup.Size = new System.Drawing.Size(1333, 117);
            this.flpUngroup.TabIndex = 1;
            // 
            // panLeft
            // 
            this.panLeft.BackColor = System.Drawing.Color.LightGray;
            this.panLeft.Controls.Add(this.label1);
            this.panLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panLeft.Location = new System.Drawing.Point(3, 0);
            this.panLeft.Name = "panLeft";
            this.panLeft.Size = new System.Drawing.Size(50, 117);
            this.panLeft.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold);
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 117);
            this.label1.TabIndex = 2;
            this.label1.Text = "未分组";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panTitle
            // 
            this.panTitle.BackColor = System.Drawing.Color.Transparent;
            this.panTitle.Controls.Add(this.lblTitle);
            this.panTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.panTitle.Location = new System.Drawing.Point(0, 0);
            this.panTitle.Name = "panTitle";
            this.panTitle.Size = new System.Drawing.Size(1386, 84);
            this.panTitle.TabIndex = 0;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("宋体", 23F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Location = new System.Drawing.Point(20, 36);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(142, 31);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Text = "学生分组";
            // 
            // Group
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(1386, 760);
            this.Controls.Add(this.panBackground);
            this.Name = "Group";
            this.Text = "Group";
            this.Load += new System.EventHandler(this.Group_Load);
            this.Controls.SetChildIndex(this.panBackground, 0);
            this.Controls.SetChildIndex(this.btnClose, 0);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.panBackground.ResumeLayout(false);
            this.panUngroup.ResumeLayout(false);
            this.panLeft.ResumeLayout(false);
            this.panTitle.ResumeLayout(false);
            this.panTitle.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
