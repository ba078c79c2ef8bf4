/*
 * Shows a live ranking of which students have submitted a task. Init builds one tile per student
 * in a scrolling flow panel. Submit can be called from any thread; it passes the work to the UI
 * thread, ranks the student's tile, moves it among the submitted tiles and refreshes the count
 * label. The list of SubmitStudentData records holds the ranking, with orders 0 to Count-1 and no
 * gaps, while stuforms keeps the tiles in creation order so they can be found by student id. Init
 * must run before Submit, since Submit only acts on tiles Init created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using TraceBoard.Models.Preview.Pages.Forms.V25;
using TraceBoard.Models.Preview.Pages.Controls;
using TraceBoard.Models.Preview.Native;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Preview.Pages.Forms;
using TraceBoard.Models.Data;

namespace TraceBoard.Models.Preview.Pages.Forms
{
    /// <summary>
    /// v2.5新版滚屏统计
    /// </summary>
    public class SubmitStatisticsFormNew : PreviewFormBase
    {
        /// <summary>
        /// Total number of students passed to Init, shown as the denominator of the count label.
        /// </summary>
        int userCount = 0;
        /// <summary>
        /// Next rank to hand out; it equals the number of distinct students who have submitted,
        /// since it grows only on a first submission.
        /// </summary>
        int order = 0;
        /// <summary>
        /// One record per submitting student, holding that student's zero-based rank.
        /// </summary>
        List<SubmitStudentData> submitStudetns = new List<SubmitStudentData>();
        /// <summary>
        /// Incremented together with order, once per first submission.
        /// </summary>
        int submitCount = 0;
        /// <summary>
        /// Tiles in the order Init created them, used to find a tile by id whatever its current
        /// position in the flow panel.
        /// </summary>
        List<SubmitStudent> stuforms = new List<SubmitStudent>();
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer;
        private PanelEnhanced panelEnhanced1;
        private Label lblCount;
        private Label lblTitle;
        private FlowLayoutPanel flpComplete;

        /// <summary>
        /// Hooking SizeChanged keeps the flow panel sized to the form, and btnClose is brought in
        /// front of the background panel.
        /// </summary>
        public SubmitStatisticsFormNew()
        {
            InitializeComponent();
            this.SizeChanged += SubmitStatisticsFormNew_SizeChanged;
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            btnClose.BringToFront();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(List<User> users, string taskname)
        {
            // The ranking state is reset and the tiles are rebuilt when the queued delegate runs
            // on the UI thread; BeginInvoke needs the window handle to already exist.
            this.BeginInvoke(new MethodInvoker(() =>
            {
                userCount = 0;
                order = 0;
                submitStudetns.Clear();
                if (taskname.Length > 0)
                {
                    lblTitle.Visible = true;
                    lblTitle.Text = string.Format("{0}实时提交统计", taskname);
                    // Centres the auto-sized title horizontally at y 60; for a form 766 wide and a
                    // title 345 wide, x is (766-345)/2 = 210.
                    lblTitle.Location = new Point((this.Width - lblTitle.Width) / 2, 60);
                }
                else { lblTitle.Visible = false; }

                userCount = users.Count;
                lblCount.Text = string.Format("{0}/{1}", 0, users.Count);
                // Layout is suspended so that adding many tiles causes one relayout at
                // ResumeLayout instead of one per tile.
                flpComplete.SuspendLayout();
                foreach (var old in stuforms)
                {
                    old.Dispose();
                }
                flpComplete.Controls.Clear();
                stuforms.Clear();
                foreach (User stu in users)
                {
                    var preview = new SubmitStudent();
                    preview.StuID = stu.UserId;
                    var path = stu.PhotoLocalPath;
                    preview.AddStuInfo(stu.UserName, path);
                    flpComplete.Controls.Add(preview);
                    stuforms.Add(preview);
                }
                flpComplete.ResumeLayout();
            }));
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="studentId"></param>
        public void Submit(string studentId)
        {
            // The lock serialises callers on other threads, and Invoke blocks until the UI
            // thread has applied the change, so submissions are ranked one at a time; the UI
            // thread itself runs the change inline without waiting on the lock.
            lock (this.InvokeRequired ? (object)this : new object())
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    flpComplete.SuspendLayout();
                    foreach (Control c in flpComplete.Controls)
                    {
                        var form = c as SubmitStudent;
                        if (form != null && form.StuID == studentId)
                        {
                            //没有提交过
                            if (submitStudetns.Where(s => s.stuid == studentId).Count() <= 0)
                            {
                                //修改到最大索引
                                form.UpdateStuInfo(order, 1);
                                // Placing the tile at index order keeps submitted tiles at the
                                // front, in rank order, ahead of students who have not submitted.
                                flpComplete.Controls.SetChildIndex(form, order);
                                submitStudetns.Add(new SubmitStudentData() { stuid = studentId, order = order });
                                submitCount++;
                                order++;
                            }
                            else
                            {
                                // A repeat submission moves the student to the last rank and moves
                                // everyone ranked after the old position up one; with A 0, B 1, C
                                // 2, D 3, a resubmission by A gives B 0, C 1, D 2 and A 3.
                                var oldorder = submitStudetns.Where(s => s.stuid == studentId).FirstOrDefault().order;
                                //原来提交记录的排序减小
                                for (int i = 0; i < submitStudetns.Count; i++)
                                {
                                    if (submitStudetns[i].order > oldorder)
                                    {
                                        submitStudetns[i].order = submitStudetns[i].order - 1;
                                    }
                                }
                                //当前排到最后
                                submitStudetns.Where(s => s.stuid == studentId).FirstOrDefault().order = submitStudetns.Count - 1;
                                form.UpdateStuInfo(submitStudetns.Count - 1, 1);

                                //判断前三名是否需要修改
                                for (int i = 0; i < submitStudetns.Count; i++)
                                {
                                    // Only ranks 0 to 2 are marked, so every tile whose rank is
                                    // now below 3 is redrawn with its new rank; in the example B,
                                    // C and D are refreshed.
                                    if (submitStudetns[i].order < 3)
                                    {
                                        foreach (var f in stuforms)
                                        {
                                            if (f.StuID == submitStudetns[i].stuid)
                                            {
                                                f.UpdateStuInfo(submitStudetns[i].order, 1);
                                                break;
                                            }
                                        }
                                    }
                                }
                                //界面排序
                                flpComplete.Controls.SetChildIndex(form, submitStudetns.Where(s => s.stuid == studentId).FirstOrDefault().order);
                            }
                            // A student id matches only one tile, so the search stops at the first
                            // match.
                            break;
                        }
                    }
                    flpComplete.ResumeLayout();
                    // order counts distinct submitters, so a repeat submission leaves the count
                    // unchanged.
                    lblCount.Text = string.Format("{0}/{1}", order, userCount);
                }));
            }
        }

        /// <summary>
        /// 显示调用
        /// </summary>
        private void SubmitStatisticsForm_Load(object sender, EventArgs e)
        {
            // Moves the count label away from its designer position.
            lblCount.Location = new Point(70, 85);
            Win32API.UniteShowWindow(this.Handle);
            if (this.btnClose.Visible)
            {
                // btnClose is reparented into the background panel and redrawn so that it shows
                // above the panel.
                btnClose.Parent = panelEnhanced1;
                btnClose.Refresh();
            }
        }

        void SubmitStatisticsFormNew_SizeChanged(object sender, EventArgs e)
        {
            // The flow panel keeps margins around it and takes 70 percent of the height; a 766 by
            // 514 form gives 636 by 359, because 359.8 is truncated.
            flpComplete.Width = this.Width - 130;
            flpComplete.Height = (int)(this.Height * 0.7);
            flpComplete.Location = new Point(70, 130);
        }

        /// <summary>
        /// 获取默认头像
        /// </summary>
        /// <param name="gender"></param>
        /// <returns></returns>
        private System.Drawing.Image GetDefaultImage(GenderType gender)
        {
            // Any gender other than FEMALE gets the boy image.
            Image defaultImage = PreviewResource.girl_big;
            if (gender != GenderType.Female)
            {
                defaultImage = PreviewResource.boy_big;
            }
            return defaultImage;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Puts the count label, title and flow panel inside a background panel that fills the
        /// form, sets the timer interval to 5000 ms, and uses SetChildIndex so btnClose sits above
        /// the panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.panelEnhanced1 = new TraceBoard.Models.Preview.Pages.Controls.PanelEnhanced();
            this.lblCount = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.flpComplete = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            this.panelEnhanced1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(5, 477);
            // 
            // timer
            // 
            this.timer.Interval = 5000;
            // 
            // panelEnhanced1
            // 
            this.panelEnhanced1.BackgroundImage = global::TraceBoard.Models.Preview.PreviewResource.background3_low;
            this.panelEnhanced1.Controls.Add(this.lblCount);
            this.panelEnhanced1.Controls.Add(this.lblTitle);
            this.panelEnhanced1.Controls.Add(this.flpComplete);
            this.panelEnhanced1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEnhanced1.Location = new System.Drawing.Point(0, 0);
            this.panelEnhanced1.Name = "panelEnhanced1";
            this.panelEnhanced1.Padding = new System.Windows.Forms.Padding(80, 100, 80, 100);
            this.panelEnhanced1.Size = new System.Drawing.Size(766, 514);
            this.panelEnhanced1.TabIndex = 5;
            // 
            // lblCount
            // 
            this.lblCount.BackColor = System.Drawing.Color.Transparent;
            this.lblCount.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold);
            this.lblCount.ForeColor = System.Drawing.Color.White;
            this.lblCount.Location = new System.Drawing.Point(56, 65);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(124, 28);
            this.lblCount.TabIndex = 7;
            this.lblCount.Text = "20/38";
            this.lblCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Bold);
            this.lblTitle.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.lblTitle.Location = new System.Drawing.Point(368, 20);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(345, 40);
            this.lblTitle.TabIndex = 6;
            this.lblTitle.Text = "某某资料提交统计";
            // 
            // flpComplete
            // 
            this.flpComplete.AutoScroll = true;
            this.flpComplete.BackColor = System.Drawing.Color.Transparent;
            this.flpComplete.Location = new System.Drawing.Point(56, 110);
            this.flpComplete.Name = "flpComplete";
            this.flpComplete.Size = new System.Drawing.Size(640, 338);
            this.flpComplete.TabIndex = 5;
            // 
            // SubmitStatisticsFormNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(766, 514);
            this.Controls.Add(this.panelEnhanced1);
            this.DoubleBuffered = true;
            this.Name = "SubmitStatisticsFormNew";
            this.Text = "SubmitStatisticsForm";
            this.Load += new System.EventHandler(this.SubmitStatisticsForm_Load);
            this.Controls.SetChildIndex(this.panelEnhanced1, 0);
            this.Controls.SetChildIndex(this.btnClose, 0);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.panelEnhanced1.ResumeLayout(false);
            this.panelEnhanced1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }

    /// <summary>
    /// Rank record for one submitting student; Submit keeps the orders contiguous from 0.
    /// </summary>
    public class SubmitStudentData
    {
        public string stuid { get; set; }

        public int order { get; set; }
    }
}
