namespace TraceBoard.Models.Preview.Pages.Forms
{
    partial class PPTForm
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

        private void InitializeComponent()
        {
            this.panWorkArea = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(5, 523);
            this.btnClose.Visible = false;
            // 
            // panWorkArea
            // 
            this.panWorkArea.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.panWorkArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panWorkArea.Location = new System.Drawing.Point(0, 0);
            this.panWorkArea.Name = "panWorkArea";
            this.panWorkArea.Size = new System.Drawing.Size(917, 560);
            this.panWorkArea.TabIndex = 2;
            // 
            // PPTForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(917, 560);
            this.Controls.Add(this.panWorkArea);
            this.Name = "PPTForm";
            this.Text = "PPTForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PPTForm_FormClosing);
            this.Load += new System.EventHandler(this.PPTForm_Load);
            this.Controls.SetChildIndex(this.btnClose, 0);
            this.Controls.SetChildIndex(this.panWorkArea, 0);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel panWorkArea;
    }
}
