namespace TraceBoard.Models.Preview.Pages.Forms
{
    partial class RecordForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecordForm));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.picPlay = new System.Windows.Forms.PictureBox();
            this.panPlay = new System.Windows.Forms.Panel();
            this.panTool = new System.Windows.Forms.Panel();
            this.fusionTrackBar1 = new Fusionbird.FusionToolkit.FusionTrackBar.FusionTrackBar();
            this.submitStudent1 = new TraceBoard.Models.Preview.Pages.Forms.V25.SubmitStudent();
            this.layoutStudents = new System.Windows.Forms.FlowLayoutPanel();
            this.panelEnhanced1 = new TraceBoard.Models.Preview.Pages.Controls.PanelEnhanced();
            this.lblTitle = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPlay)).BeginInit();
            this.panPlay.SuspendLayout();
            this.panTool.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fusionTrackBar1)).BeginInit();
            this.panelEnhanced1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(5, 763);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // picPlay
            // 
            this.picPlay.BackColor = System.Drawing.Color.Transparent;
            this.picPlay.Image = global::TraceBoard.Models.Preview.PreviewResource.播放区播放;
            this.picPlay.Location = new System.Drawing.Point(20, 8);
            this.picPlay.Name = "picPlay";
            this.picPlay.Size = new System.Drawing.Size(75, 75);
            this.picPlay.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picPlay.TabIndex = 7;
            this.picPlay.TabStop = false;
            this.picPlay.Tag = "0";
            this.picPlay.Click += new System.EventHandler(this.picPlay_Click);
            // 
            // panPlay
            // 
            this.panPlay.BackColor = System.Drawing.Color.Transparent;
            this.panPlay.BackgroundImage = global::TraceBoard.Models.Preview.PreviewResource.播放区底图;
            this.panPlay.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panPlay.Controls.Add(this.panTool);
            this.panPlay.Controls.Add(this.submitStudent1);
            this.panPlay.Location = new System.Drawing.Point(50, 35);
            this.panPlay.Name = "panPlay";
            this.panPlay.Size = new System.Drawing.Size(550, 550);
            this.panPlay.TabIndex = 6;
            // 
            // panTool
            // 
            this.panTool.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(118)))), ((int)(((byte)(147)))), ((int)(((byte)(202)))));
            this.panTool.Controls.Add(this.fusionTrackBar1);
            this.panTool.Controls.Add(this.picPlay);
            this.panTool.Location = new System.Drawing.Point(36, 366);
            this.panTool.Name = "panTool";
            this.panTool.Size = new System.Drawing.Size(433, 96);
            this.panTool.TabIndex = 10;
            // 
            // fusionTrackBar1
            // 
            this.fusionTrackBar1.Location = new System.Drawing.Point(101, 33);
            this.fusionTrackBar1.Name = "fusionTrackBar1";
            this.fusionTrackBar1.Size = new System.Drawing.Size(330, 45);
            this.fusionTrackBar1.TabIndex = 8;
            this.fusionTrackBar1.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // submitStudent1
            // 
            this.submitStudent1.BackColor = System.Drawing.Color.Transparent;
            this.submitStudent1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("submitStudent1.BackgroundImage")));
            this.submitStudent1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.submitStudent1.Location = new System.Drawing.Point(193, 174);
            this.submitStudent1.Name = "submitStudent1";
            this.submitStudent1.Size = new System.Drawing.Size(140, 160);
            this.submitStudent1.StuID = null;
            this.submitStudent1.TabIndex = 9;
            this.submitStudent1.Load += new System.EventHandler(this.submitStudent1_Load);
            // 
            // layoutStudents
            // 
            this.layoutStudents.AutoScroll = true;
            this.layoutStudents.BackColor = System.Drawing.Color.Transparent;
            this.layoutStudents.BackgroundImage = global::TraceBoard.Models.Preview.PreviewResource.列表区底图;
            this.layoutStudents.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.layoutStudents.Location = new System.Drawing.Point(672, 151);
            this.layoutStudents.Name = "layoutStudents";
            this.layoutStudents.Padding = new System.Windows.Forms.Padding(15);
            this.layoutStudents.Size = new System.Drawing.Size(550, 550);
            this.layoutStudents.TabIndex = 0;
            // 
            // panelEnhanced1
            // 
            this.panelEnhanced1.BackgroundImage = global::TraceBoard.Models.Preview.PreviewResource.底图1;
            this.panelEnhanced1.Controls.Add(this.lblTitle);
            this.panelEnhanced1.Controls.Add(this.panPlay);
            this.panelEnhanced1.Controls.Add(this.layoutStudents);
            this.panelEnhanced1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEnhanced1.Location = new System.Drawing.Point(0, 0);
            this.panelEnhanced1.Name = "panelEnhanced1";
            this.panelEnhanced1.Size = new System.Drawing.Size(1425, 800);
            this.panelEnhanced1.TabIndex = 7;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Bold);
            this.lblTitle.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.lblTitle.Location = new System.Drawing.Point(606, 50);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(263, 40);
            this.lblTitle.TabIndex = 7;
            this.lblTitle.Text = "学生录音播放";
            // 
            // RecordForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::TraceBoard.Models.Preview.PreviewResource.底图1;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(1425, 800);
            this.Controls.Add(this.panelEnhanced1);
            this.DoubleBuffered = true;
            this.Name = "RecordForm";
            this.Opacity = 0.01D;
            this.Text = "RecordForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RecordForm_FormClosing);
            this.Load += new System.EventHandler(this.RecordForm_Load);
            this.VisibleChanged += new System.EventHandler(this.RecordForm_VisibleChanged);
            this.Controls.SetChildIndex(this.panelEnhanced1, 0);
            this.Controls.SetChildIndex(this.btnClose, 0);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPlay)).EndInit();
            this.panPlay.ResumeLayout(false);
            this.panTool.ResumeLayout(false);
            this.panTool.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fusionTrackBar1)).EndInit();
            this.panelEnhanced1.ResumeLayout(false);
            this.panelEnhanced1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.FlowLayoutPanel layoutStudents;
        private System.Windows.Forms.Panel panPlay;
        private System.Windows.Forms.PictureBox picPlay;
        private Controls.PanelEnhanced panelEnhanced1;
        private System.Windows.Forms.Panel panTool;
        private Fusionbird.FusionToolkit.FusionTrackBar.FusionTrackBar fusionTrackBar1;
        private System.Windows.Forms.Label lblTitle;
        private V25.SubmitStudent submitStudent1;
    }
}
