/*
 * Builds a ranking form: a background panel holds a title, a podium picture with three name
 * labels, and a scrolling flow panel of twelve sample tiles. On load, the title and podium are
 * centred horizontally and the close button is moved into the background panel. LoadData moves
 * onto the UI thread. It writes the first three names onto the podium, then replaces every tile
 * with one per entry, taking each photo path from the lesson's user record.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TraceBoard.Models.Preview.Native;
using TraceBoard.Models.Preview.Pages.Controls;


namespace TraceBoard.Models.Preview.Pages.Forms.V25
{
    public class PriseRankList : PreviewFormBase
    {
        public PriseRankList()
        {
            InitializeComponent();
            // These four styles make the form paint itself through a double buffer, which limits
            // flicker when resizing and redrawing.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.ShowInTaskbar = false;
            this.IsDisplayCloseButton = true;
            // The background panel is docked to Fill, so the button is raised to stay on top in
            // z-order.
            this.btnClose.BringToFront();
        }

        private void PriseRankList_Load(object sender, EventArgs e)
        {
            Win32API.UniteShowWindow(this.Handle);
            // Centring example: the form is 1351 wide and the title 371, so x = (1351-371)/2 =
            // 490.
            this.lblTitle.Location = new Point((this.Width - this.lblTitle.Width) / 2, 20);
            // The podium is 855 wide, so x = (1351-855)/2 = 248.
            this.panTop.Location = new Point((this.Width - this.panTop.Width) / 2, 100);
            if (this.btnClose.Visible)
            {
                // The button moves into the panel that fills the form, so its Location now counts
                // from that panel.
                this.btnClose.Parent = this.panelEnhanced1;
                btnClose.Refresh();
            }
        }
        public void LoadData(List<Models.Objects.PriseRankListData> data)
        {
            // BeginInvoke posts the work and returns at once, so the list is read later on the UI
            // thread. Changes the caller makes to it in between show up on screen.
            this.BeginInvoke(new MethodInvoker(() =>
          {
              // With fewer than three entries, the podium labels that aren't reached keep their
              // earlier text.
              if (data.Count >= 1)
              {
                  lblFirst.Text = data[0].StudentName;
              }
              if (data.Count >= 2)
              {
                  lblSecond.Text = data[1].StudentName;
              }
              if (data.Count >= 3)
              {
                  lblThrid.Text = data[2].StudentName;
              }
              // Clearing also removes the twelve designer sample tiles, so only the given entries
              // remain.
              while (this.flpComplete.Controls.Count > 0)
              {
                  this.flpComplete.Controls[0].Dispose();
              }
              this.flpComplete.Controls.Clear();
              this.flpComplete.SuspendLayout();
              foreach (var da in data)
              {
                  PraiseStudent praiseinfo = new PraiseStudent();
                  praiseinfo.AddStuInfo(da.StudentName, da.PriseCount);
                  // The photo path comes from the lesson's user record for this StudentID, not
                  // from the ranking data.
                  string photopath = ClassroomFacade.Instance.Lession.GetUser(da.StudentID).PhotoLocalPath;
                  praiseinfo.SetPhoto(photopath);
                  flpComplete.Controls.Add(praiseinfo);
              }
              this.flpComplete.Refresh();
              this.flpComplete.ResumeLayout();
              this.flpComplete.BringToFront();
          }));
        }


        #region Designer Code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PriseRankList));
            this.panelEnhanced1 = new TraceBoard.Models.Preview.Pages.Controls.PanelEnhanced();
            this.lblTitle = new System.Windows.Forms.Label();
            this.flpComplete = new System.Windows.Forms.FlowLayoutPanel();
            this.praiseStudent1 = new TraceBoard.Models.Preview.Pages.Forms.V25.PraiseStudent();
            this.praiseStudent2 = new TraceBoard.Models.Preview.Pages.Forms.V25.PraiseStudent();
            this.praiseStudent3 = new TraceBoard.Models.Preview.Pages.Forms.V25.PraiseStudent();
            this.praiseStudent4 = new TraceBoard.Models.Preview.Pages.Forms.V25.PraiseStudent();
            this.praiseStudent5 = new TraceBoard.Models.Preview.Pages.Forms.V25.PraiseStudent();
            this.praiseStudent6 = new TraceBoard.Models.Preview.Pages.Forms.V25.PraiseStudent();
            this.praiseStudent7 = new TraceBoard.Models.Preview.Pages.Forms.V25.PraiseStudent();
            this.praiseStudent8 = new TraceBoard.Models.Preview.Pages.Forms.V25.PraiseStudent();
            this.praiseStudent9 = new TraceBoard.Models.Preview.Pages.Forms.V25.PraiseStudent();
            this.praiseStudent10 = new TraceBoard.Models.Preview.Pages.Forms.V25.PraiseStudent();
            this.praiseStudent11 = new TraceBoard.Models.Preview.Pages.Forms.V25.PraiseStudent();
            this.praiseStudent12 = new TraceBoard.Models.Preview.Pages.Forms.V25.PraiseStudent();
            this.panTop = new System.Windows.Forms.Panel();
            this.lblThrid = new System.Windows.Forms.Label();
            this.lblFirst = new System.Windows.Forms.Label();
            this.lblSecond = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            this.panelEnhanced1.SuspendLayout();
            this.flpComplete.SuspendLayout();
            this.panTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(5, 751);
            // 
            // panelEnhanced1
            // 
            this.panelEnhanced1.BackgroundImage = Models.Preview.PreviewResource.priserankbackground_low;
            this.panelEnhanced1.Controls.Add(this.lblTitle);
            this.panelEnhanced1.Controls.Add(this.flpComplete);
            this.panelEnhanced1.Controls.Add(this.panTop);
            this.panelEnhanced1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEnhanced1.Location = new System.Drawing.Point(0, 0);
            this.panelEnhanced1.Name = "panelEnhanced1";
            this.panelEnhanced1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 40);
            this.panelEnhanced1.Size = new System.Drawing.Size(1351, 788);
            this.panelEnhanced1.TabIndex = 3;
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Bold);
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(434, 28);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(371, 47);
            this.lblTitle.TabIndex = 7;
            this.lblTitle.Text = "表扬排行榜";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // flpComplete
            // 
            this.flpComplete.AutoScroll = true;
            this.flpComplete.BackColor = System.Drawing.Color.Transparent;
            this.flpComplete.Controls.Add(this.praiseStudent1);
            this.flpComplete.Controls.Add(this.praiseStudent2);
            this.flpComplete.Controls.Add(this.praiseStudent3);
            this.flpComplete.Controls.Add(this.praiseStudent4);
            this.flpComplete.Controls.Add(this.praiseStudent5);
            this.flpComplete.Controls.Add(this.praiseStudent6);
            this.flpComplete.Controls.Add(this.praiseStudent7);
            this.flpComplete.Controls.Add(this.praiseStudent8);
            this.flpComplete.Controls.Add(this.praiseStudent9);
            this.flpComplete.Controls.Add(this.praiseStudent10);
            this.flpComplete.Controls.Add(this.praiseStudent11);
            this.flpComplete.Controls.Add(this.praiseStudent12);
            this.flpComplete.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flpComplete.Location = new System.Drawing.Point(0, 409);
            this.flpComplete.Name = "flpComplete";
            this.flpComplete.Size = new System.Drawing.Size(1351, 339);
            this.flpComplete.TabIndex = 6;
            // 
            // praiseStudent1
            // 
            this.praiseStudent1.BackColor = System.Drawing.Color.Transparent;
            this.praiseStudent1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("praiseStudent1.BackgroundImage")));
            this.praiseStudent1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.praiseStudent1.Location = new System.Drawing.Point(3, 3);
            this.praiseStudent1.Name = "praiseStudent1";
            this.praiseStudent1.Size = new System.Drawing.Size(140, 160);
            this.praiseStudent1.StuID = null;
            this.praiseStudent1.TabIndex = 0;
            // 
            // praiseStudent2
            // 
            this.praiseStudent2.BackColor = System.Drawing.Color.Transparent;
            this.praiseStudent2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("praiseStudent2.BackgroundImage")));
            this.praiseStudent2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.praiseStudent2.Location = new System.Drawing.Point(149, 3);
            this.praiseStudent2.Name = "praiseStudent2";
            this.praiseStudent2.Size = new System.Drawing.Size(140, 160);
            this.praiseStudent2.StuID = null;
            this.praiseStudent2.TabIndex = 1;
            // 
            // praiseStudent3
            // 
            this.praiseStudent3.BackColor = System.Drawing.Color.Transparent;
            this.praiseStudent3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("praiseStudent3.BackgroundImage")));
            this.praiseStudent3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.praiseStudent3.Location = new System.Drawing.Point(295, 3);
            this.praiseStudent3.Name = "praiseStudent3";
            this.praiseStudent3.Size = new System.Drawing.Size(140, 160);
            this.praiseStudent3.StuID = null;
            this.praiseStudent3.TabIndex = 2;
            // 
            // praiseStudent4
            // 
            this.praiseStudent4.BackColor = System.Drawing.Color.Transparent;
            this.praiseStudent4.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("praiseStudent4.BackgroundImage")));
            this.praiseStudent4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.praiseStudent4.Location = new System.Drawing.Point(441, 3);
            this.praiseStudent4.Name = "praiseStudent4";
            this.praiseStudent4.Size = new System.Drawing.Size(140, 160);
            this.praiseStudent4.StuID = null;
            this.praiseStudent4.TabIndex = 3;
            // 
            // praiseStudent5
            // 
            this.praiseStudent5.BackColor = System.Drawing.Color.Transparent;
            this.praiseStudent5.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("praiseStudent5.BackgroundImage")));
            this.praiseStudent5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.praiseStudent5.Location = new System.Drawing.Point(587, 3);
            this.praiseStudent5.Name = "praiseStudent5";
            this.praiseStudent5.Size = new System.Drawing.Size(140, 160);
            this.praiseStudent5.StuID = null;
            this.praiseStudent5.TabIndex = 4;
            // 
            // praiseStudent6
            // 
            this.praiseStudent6.BackColor = System.Drawing.Color.Transparent;
            this.praiseStudent6.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("praiseStudent6.BackgroundImage")));
            this.praiseStudent6.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.praiseStudent6.Location = new System.Drawing.Point(733, 3);
            this.praiseStudent6.Name = "praiseStudent6";
            this.praiseStudent6.Size = new System.Drawing.Size(140, 160);
            this.praiseStudent6.StuID = null;
            this.praiseStudent6.TabIndex = 5;
            // 
            // praiseStudent7
            // 
            this.praiseStudent7.BackColor = System.Drawing.Color.Transparent;
            this.praiseStudent7.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("praiseStudent7.BackgroundImage")));
            this.praiseStudent7.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.praiseStudent7.Location = new System.Drawing.Point(879, 3);
            this.praiseStudent7.Name = "praiseStudent7";
            this.praiseStudent7.Size = new System.Drawing.Size(140, 160);
            this.praiseStudent7.StuID = null;
            this.praiseStudent7.TabIndex = 6;
            // 
            // praiseStudent8
            // 
            this.praiseStudent8.BackColor = System.Drawing.Color.Transparent;
            this.praiseStudent8.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("praiseStudent8.BackgroundImage")));
            this.praiseStudent8.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.praiseStudent8.Location = new System.Drawing.Point(1025, 3);
            this.praiseStudent8.Name = "praiseStudent8";
            this.praiseStudent8.Size = new System.Drawing.Size(140, 160);
            this.praiseStudent8.StuID = null;
            this.praiseStudent8.TabIndex = 7;
            // 
            // praiseStudent9
            // 
            this.praiseStudent9.BackColor = System.Drawing.Color.Transparent;
            this.praiseStudent9.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("praiseStudent9.BackgroundImage")));
            this.praiseStudent9.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.praiseStudent9.Location = new System.Drawing.Point(1171, 3);
            this.praiseStudent9.Name = "praiseStudent9";
            this.praiseStudent9.Size = new System.Drawing.Size(140, 160);
            this.praiseStudent9.StuID = null;
            this.praiseStudent9.TabIndex = 8;
            // 
            // praiseStudent10
            // 
            this.praiseStudent10.BackColor = System.Drawing.Color.Transparent;
            this.praiseStudent10.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("praiseStudent10.BackgroundImage")));
            this.praiseStudent10.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.praiseStudent10.Location = new System.Drawing.Point(3, 169);
            this.praiseStudent10.Name = "praiseStudent10";
            this.praiseStudent10.Size = new System.Drawing.Size(140, 160);
            this.praiseStudent10.StuID = null;
            this.praiseStudent10.TabIndex = 9;
            // 
            // praiseStudent11
            // 
            this.praiseStudent11.BackColor = System.Drawing.Color.Transparent;
            this.praiseStudent11.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("praiseStudent11.BackgroundImage")));
            this.praiseStudent11.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.praiseStudent11.Location = new System.Drawing.Point(149, 169);
            this.praiseStudent11.Name = "praiseStudent11";
            this.praiseStudent11.Size = new System.Drawing.Size(140, 160);
            this.praiseStudent11.StuID = null;
            this.praiseStudent11.TabIndex = 10;
            // 
            // praiseStudent12
            // 
            this.praiseStudent12.BackColor = System.Drawing.Color.Transparent;
            this.praiseStudent12.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("praiseStudent12.BackgroundImage")));
            this.praiseStudent12.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.praiseStudent12.Location = new System.Drawing.Point(295, 169);
            this.praiseStudent12.Name = "praiseStudent12";
            this.praiseStudent12.Size = new System.Drawing.Size(140, 160);
            this.praiseStudent12.StuID = null;
            this.praiseStudent12.TabIndex = 11;
            // 
            // panTop
            // 
            this.panTop.BackColor = System.Drawing.Color.Transparent;
            this.panTop.Controls.Add(this.lblThrid);
            this.panTop.Controls.Add(this.lblFirst);
            this.panTop.Controls.Add(this.lblSecond);
            this.panTop.Controls.Add(this.pictureBox1);
            this.panTop.Location = new System.Drawing.Point(187, 122);
            this.panTop.Name = "panTop";
            this.panTop.Size = new System.Drawing.Size(855, 398);
            this.panTop.TabIndex = 2;
            // 
            // lblThrid
            // 
            this.lblThrid.BackColor = System.Drawing.Color.Transparent;
            this.lblThrid.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Bold);
            this.lblThrid.ForeColor = System.Drawing.Color.White;
            this.lblThrid.Location = new System.Drawing.Point(542, 139);
            this.lblThrid.Name = "lblThrid";
            this.lblThrid.Size = new System.Drawing.Size(149, 47);
            this.lblThrid.TabIndex = 1;
            this.lblThrid.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblFirst
            // 
            this.lblFirst.BackColor = System.Drawing.Color.Transparent;
            this.lblFirst.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Bold);
            this.lblFirst.ForeColor = System.Drawing.Color.White;
            this.lblFirst.Location = new System.Drawing.Point(357, 51);
            this.lblFirst.Name = "lblFirst";
            this.lblFirst.Size = new System.Drawing.Size(149, 47);
            this.lblFirst.TabIndex = 1;
            this.lblFirst.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblSecond
            // 
            this.lblSecond.BackColor = System.Drawing.Color.Transparent;
            this.lblSecond.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Bold);
            this.lblSecond.ForeColor = System.Drawing.Color.White;
            this.lblSecond.Location = new System.Drawing.Point(172, 105);
            this.lblSecond.Name = "lblSecond";
            this.lblSecond.Size = new System.Drawing.Size(149, 47);
            this.lblSecond.TabIndex = 1;
            this.lblSecond.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = Models.Preview.PreviewResource.priseall;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(855, 398);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // PriseRankList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1351, 788);
            this.Controls.Add(this.panelEnhanced1);
            this.Name = "PriseRankList";
            this.Text = "PriseRankList";
            this.Load += new System.EventHandler(this.PriseRankList_Load);
            this.Controls.SetChildIndex(this.panelEnhanced1, 0);
            this.Controls.SetChildIndex(this.btnClose, 0);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.panelEnhanced1.ResumeLayout(false);
            this.flpComplete.ResumeLayout(false);
            this.panTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion

        private TraceBoard.Models.Preview.Pages.Controls.PanelEnhanced panelEnhanced1;
        private System.Windows.Forms.Label lblSecond;
        private Label lblThrid;
        private PictureBox pictureBox1;
        private Panel panTop;
        private Label lblFirst;
        /// <summary>
        /// The panel is docked to the bottom with AutoScroll on, so rows beyond its 339-pixel
        /// height scroll.
        /// </summary>
        private FlowLayoutPanel flpComplete;
        private PraiseStudent praiseStudent1;
        private PraiseStudent praiseStudent2;
        private PraiseStudent praiseStudent3;
        private PraiseStudent praiseStudent4;
        private PraiseStudent praiseStudent5;
        private PraiseStudent praiseStudent6;
        private PraiseStudent praiseStudent7;
        private PraiseStudent praiseStudent8;
        private PraiseStudent praiseStudent9;
        private PraiseStudent praiseStudent10;
        private PraiseStudent praiseStudent11;
        private PraiseStudent praiseStudent12;
        private Label lblTitle;
    }
}
