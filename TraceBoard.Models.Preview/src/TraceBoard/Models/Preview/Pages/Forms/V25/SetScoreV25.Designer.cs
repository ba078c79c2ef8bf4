namespace TraceBoard.Models.Preview.Pages.Forms.V25
{
    partial class SetScoreV25
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblName = new System.Windows.Forms.Label();
            this.picXianhua = new System.Windows.Forms.PictureBox();
            this.picZhuantou = new System.Windows.Forms.PictureBox();
            this.lblXianhua = new System.Windows.Forms.Label();
            this.lblJidan = new System.Windows.Forms.Label();
            this.lblAnswer = new System.Windows.Forms.Label();
            this.panShow = new System.Windows.Forms.Panel();
            this.browser = new InternetExplorer.WebBrowser();
            this.panelEnhanced1 = new TraceBoard.Models.Preview.Pages.Controls.PanelEnhanced();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picXianhua)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picZhuantou)).BeginInit();
            this.panShow.SuspendLayout();
            this.panelEnhanced1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(5, 742);
            // 
            // lblName
            // 
            this.lblName.BackColor = System.Drawing.Color.Transparent;
            this.lblName.Font = new System.Drawing.Font("宋体", 20F);
            this.lblName.ForeColor = System.Drawing.Color.White;
            this.lblName.Location = new System.Drawing.Point(84, 485);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(830, 34);
            this.lblName.TabIndex = 5;
            this.lblName.Text = "正在给XXX同学评分";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // picXianhua
            // 
            this.picXianhua.BackColor = System.Drawing.Color.Transparent;
            this.picXianhua.Image = PreviewResource.矢量智能对象;
            this.picXianhua.Location = new System.Drawing.Point(239, 31);
            this.picXianhua.Name = "picXianhua";
            this.picXianhua.Size = new System.Drawing.Size(96, 93);
            this.picXianhua.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picXianhua.TabIndex = 6;
            this.picXianhua.TabStop = false;
            // 
            // picZhuantou
            // 
            this.picZhuantou.BackColor = System.Drawing.Color.Transparent;
            this.picZhuantou.Image = PreviewResource.转;
            this.picZhuantou.Location = new System.Drawing.Point(528, 31);
            this.picZhuantou.Name = "picZhuantou";
            this.picZhuantou.Size = new System.Drawing.Size(96, 93);
            this.picZhuantou.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picZhuantou.TabIndex = 6;
            this.picZhuantou.TabStop = false;
            // 
            // lblXianhua
            // 
            this.lblXianhua.BackColor = System.Drawing.Color.Transparent;
            this.lblXianhua.Font = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.lblXianhua.Image = PreviewResource.橘色;
            this.lblXianhua.Location = new System.Drawing.Point(338, 44);
            this.lblXianhua.Name = "lblXianhua";
            this.lblXianhua.Size = new System.Drawing.Size(80, 39);
            this.lblXianhua.TabIndex = 8;
            this.lblXianhua.Text = "0";
            this.lblXianhua.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblJidan
            // 
            this.lblJidan.BackColor = System.Drawing.Color.Transparent;
            this.lblJidan.Font = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
            this.lblJidan.ForeColor = System.Drawing.Color.White;
            this.lblJidan.Image = PreviewResource.绿色;
            this.lblJidan.Location = new System.Drawing.Point(439, 44);
            this.lblJidan.Name = "lblJidan";
            this.lblJidan.Size = new System.Drawing.Size(80, 39);
            this.lblJidan.TabIndex = 9;
            this.lblJidan.Text = "0";
            this.lblJidan.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblAnswer
            // 
            this.lblAnswer.BackColor = System.Drawing.Color.Transparent;
            this.lblAnswer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAnswer.Font = new System.Drawing.Font("宋体", 100F, System.Drawing.FontStyle.Bold);
            this.lblAnswer.ForeColor = System.Drawing.Color.FromArgb(128, 64, 0);
            this.lblAnswer.Location = new System.Drawing.Point(0, 0);
            this.lblAnswer.Name = "lblAnswer";
            this.lblAnswer.Size = new System.Drawing.Size(969, 286);
            this.lblAnswer.TabIndex = 11;
            this.lblAnswer.Text = "ABC";
            this.lblAnswer.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panShow
            // 
            this.panShow.BackColor = System.Drawing.SystemColors.Control;
            this.panShow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panShow.Controls.Add(this.browser);
            this.panShow.Controls.Add(this.lblAnswer);
            this.panShow.Location = new System.Drawing.Point(119, 170);
            this.panShow.Name = "panShow";
            this.panShow.Size = new System.Drawing.Size(969, 286);
            this.panShow.TabIndex = 10;
            // 
            // browser
            // 
            this.browser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browser.Location = new System.Drawing.Point(0, 0);
            this.browser.MinimumSize = new System.Drawing.Size(20, 20);
            this.browser.Name = "browser";
            this.browser.Size = new System.Drawing.Size(969, 286);
            this.browser.TabIndex = 12;
            // 
            // panelEnhanced1
            // 
            this.panelEnhanced1.BackgroundImage = PreviewResource.background3_low;
            this.panelEnhanced1.Controls.Add(this.panShow);
            this.panelEnhanced1.Controls.Add(this.picXianhua);
            this.panelEnhanced1.Controls.Add(this.lblName);
            this.panelEnhanced1.Controls.Add(this.picZhuantou);
            this.panelEnhanced1.Controls.Add(this.lblJidan);
            this.panelEnhanced1.Controls.Add(this.lblXianhua);
            this.panelEnhanced1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEnhanced1.Location = new System.Drawing.Point(0, 0);
            this.panelEnhanced1.Name = "panelEnhanced1";
            this.panelEnhanced1.Size = new System.Drawing.Size(1376, 779);
            this.panelEnhanced1.TabIndex = 11;
            // 
            // SetScoreV25
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(1376, 779);
            this.Controls.Add(this.panelEnhanced1);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "SetScoreV25";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SetScoreV25";
            this.Load += new System.EventHandler(this.SetScoreV25_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SetScoreV25_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SetScoreV25_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.SetScoreV25_MouseUp);
            this.Controls.SetChildIndex(this.btnClose, 0);
            this.Controls.SetChildIndex(this.panelEnhanced1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picXianhua)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picZhuantou)).EndInit();
            this.panShow.ResumeLayout(false);
            this.panelEnhanced1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.PictureBox picXianhua;
        private System.Windows.Forms.PictureBox picZhuantou;
        private System.Windows.Forms.Label lblXianhua;
        private System.Windows.Forms.Label lblJidan;
        private System.Windows.Forms.Label lblAnswer;
        private System.Windows.Forms.Panel panShow;
        private InternetExplorer.WebBrowser browser;
        private TraceBoard.Models.Preview.Pages.Controls.PanelEnhanced panelEnhanced1;
    }
}
