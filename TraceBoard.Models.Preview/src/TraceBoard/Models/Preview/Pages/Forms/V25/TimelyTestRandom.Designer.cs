namespace TraceBoard.Models.Preview.Pages.Forms.V25
{
    partial class TimelyTestRandom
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
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.picRandomBack = new System.Windows.Forms.PictureBox();
            this.lblRand1 = new System.Windows.Forms.Label();
            this.lblRand2 = new System.Windows.Forms.Label();
            this.lblStudent = new System.Windows.Forms.Label();
            this.lblHint = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.panelEnhanced1 = new TraceBoard.Models.Preview.Pages.Controls.PanelEnhanced();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRandomBack)).BeginInit();
            this.panelEnhanced1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(5, 654);
            // 
            // picRandomBack
            // 
            this.picRandomBack.BackColor = System.Drawing.Color.Transparent;
            this.picRandomBack.Image = global::TraceBoard.Models.Preview.PreviewResource.random小孩;
            this.picRandomBack.Location = new System.Drawing.Point(98, 25);
            this.picRandomBack.Name = "picRandomBack";
            this.picRandomBack.Size = new System.Drawing.Size(442, 407);
            this.picRandomBack.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picRandomBack.TabIndex = 4;
            this.picRandomBack.TabStop = false;
            // 
            // lblRand1
            // 
            this.lblRand1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.lblRand1.Font = new System.Drawing.Font("宋体", 10F);
            this.lblRand1.ForeColor = System.Drawing.Color.Black;
            this.lblRand1.Location = new System.Drawing.Point(270, 252);
            this.lblRand1.Name = "lblRand1";
            this.lblRand1.Size = new System.Drawing.Size(100, 23);
            this.lblRand1.TabIndex = 5;
            this.lblRand1.Text = "随机1";
            this.lblRand1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblRand2
            // 
            this.lblRand2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.lblRand2.Font = new System.Drawing.Font("宋体", 10F);
            this.lblRand2.ForeColor = System.Drawing.Color.Black;
            this.lblRand2.Location = new System.Drawing.Point(270, 369);
            this.lblRand2.Name = "lblRand2";
            this.lblRand2.Size = new System.Drawing.Size(100, 23);
            this.lblRand2.TabIndex = 5;
            this.lblRand2.Text = "随机2";
            this.lblRand2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblStudent
            // 
            this.lblStudent.BackColor = System.Drawing.Color.White;
            this.lblStudent.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold);
            this.lblStudent.ForeColor = System.Drawing.Color.Black;
            this.lblStudent.Location = new System.Drawing.Point(233, 299);
            this.lblStudent.Name = "lblStudent";
            this.lblStudent.Size = new System.Drawing.Size(167, 43);
            this.lblStudent.TabIndex = 5;
            this.lblStudent.Text = "被选人";
            this.lblStudent.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblHint
            // 
            this.lblHint.AutoSize = true;
            this.lblHint.BackColor = System.Drawing.Color.Transparent;
            this.lblHint.Location = new System.Drawing.Point(167, 547);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new System.Drawing.Size(41, 12);
            this.lblHint.TabIndex = 6;
            this.lblHint.Text = "label1";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.BackColor = System.Drawing.Color.Transparent;
            this.lblName.Location = new System.Drawing.Point(289, 547);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(59, 12);
            this.lblName.TabIndex = 6;
            this.lblName.Text = "[lblName]";
            // 
            // panelEnhanced1
            // 
            this.panelEnhanced1.BackgroundImage = global::TraceBoard.Models.Preview.PreviewResource.priserankbackground_low;
            this.panelEnhanced1.Controls.Add(this.picRandomBack);
            this.panelEnhanced1.Controls.Add(this.lblRand2);
            this.panelEnhanced1.Controls.Add(this.lblHint);
            this.panelEnhanced1.Controls.Add(this.lblStudent);
            this.panelEnhanced1.Controls.Add(this.lblName);
            this.panelEnhanced1.Controls.Add(this.lblRand1);
            this.panelEnhanced1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEnhanced1.Location = new System.Drawing.Point(0, 0);
            this.panelEnhanced1.Name = "panelEnhanced1";
            this.panelEnhanced1.Size = new System.Drawing.Size(1583, 691);
            this.panelEnhanced1.TabIndex = 7;
            // 
            // TimelyTestRandom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1583, 691);
            this.Controls.Add(this.panelEnhanced1);
            this.Name = "TimelyTestRandom";
            this.Text = "TimelyTestRandom";
            this.Load += new System.EventHandler(this.TimelyTestRandom_Load);
            this.Controls.SetChildIndex(this.btnClose, 0);
            this.Controls.SetChildIndex(this.panelEnhanced1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRandomBack)).EndInit();
            this.panelEnhanced1.ResumeLayout(false);
            this.panelEnhanced1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.PictureBox picRandomBack;
        private System.Windows.Forms.Label lblRand1;
        private System.Windows.Forms.Label lblRand2;
        private System.Windows.Forms.Label lblStudent;
        private System.Windows.Forms.Label lblHint;
        private System.Windows.Forms.Label lblName;
        private Controls.PanelEnhanced panelEnhanced1;


    }
}
