namespace TraceBoard.Models.Preview.Pages.Forms
{
    partial class ExaminationServiceForm
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.picZoomOut = new System.Windows.Forms.PictureBox();
            this.picZoomIn = new System.Windows.Forms.PictureBox();
            this.panWB = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picZoomOut)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picZoomIn)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(5, 426);
            // 
            // picZoomOut
            // 
            this.picZoomOut.BackColor = System.Drawing.Color.Transparent;
            this.picZoomOut.Image = PreviewResource.ZoomOut;
            this.picZoomOut.Location = new System.Drawing.Point(319, 271);
            this.picZoomOut.Name = "picZoomOut";
            this.picZoomOut.Size = new System.Drawing.Size(25, 25);
            this.picZoomOut.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picZoomOut.TabIndex = 6;
            this.picZoomOut.TabStop = false;
            this.picZoomOut.Click += new System.EventHandler(this.picZoomOut_Click);
            // 
            // picZoomIn
            // 
            this.picZoomIn.BackColor = System.Drawing.Color.Transparent;
            this.picZoomIn.Image = PreviewResource.ZoomIn;
            this.picZoomIn.Location = new System.Drawing.Point(305, 167);
            this.picZoomIn.Name = "picZoomIn";
            this.picZoomIn.Size = new System.Drawing.Size(24, 24);
            this.picZoomIn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picZoomIn.TabIndex = 5;
            this.picZoomIn.TabStop = false;
            this.picZoomIn.Click += new System.EventHandler(this.picZoomIn_Click);
            // 
            // panWB
            // 
            this.panWB.BackColor = System.Drawing.Color.Transparent;
            this.panWB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panWB.Location = new System.Drawing.Point(0, 0);
            this.panWB.Name = "panWB";
            this.panWB.Size = new System.Drawing.Size(648, 463);
            this.panWB.TabIndex = 7;
            // 
            // ExaminationServiceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = PreviewResource.background3;
            this.ClientSize = new System.Drawing.Size(648, 463);
            this.Controls.Add(this.picZoomOut);
            this.Controls.Add(this.picZoomIn);
            this.Controls.Add(this.panWB);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "ExaminationServiceForm";
            this.Text = "ExaminationServiceForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExaminationServiceForm_FormClosing);
            this.Load += new System.EventHandler(this.ExaminationServiceForm_Load);
            this.VisibleChanged += new System.EventHandler(this.ExaminationServiceForm_VisibleChanged);
            this.Controls.SetChildIndex(this.panWB, 0);
            this.Controls.SetChildIndex(this.btnClose, 0);
            this.Controls.SetChildIndex(this.picZoomIn, 0);
            this.Controls.SetChildIndex(this.picZoomOut, 0);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picZoomOut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picZoomIn)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.PictureBox picZoomOut;
        private System.Windows.Forms.PictureBox picZoomIn;
        private System.Windows.Forms.Panel panWB;
    }
}
