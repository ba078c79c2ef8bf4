namespace TraceBoard.Models.Preview.Pages.Forms
{
    partial class MultiPreviewFormBase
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.picPreive = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPreive)).BeginInit();
            this.SuspendLayout();
            // 
            // picPreive
            // 
            this.picPreive.Image = PreviewResource.multi_screen_show;
            this.picPreive.Location = new System.Drawing.Point(87, 116);
            this.picPreive.Name = "picPreive";
            this.picPreive.Size = new System.Drawing.Size(24, 24);
            this.picPreive.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picPreive.TabIndex = 2;
            this.picPreive.TabStop = false;
            this.picPreive.Visible = false;
            // 
            // MultiPreviewFormBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = PreviewResource.background2;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.picPreive);
            this.Name = "MultiPreviewFormBase";
            this.Text = "MultiPreviewFormBase";
            this.Load += new System.EventHandler(this.MultiPreviewFormBase_Load);
            this.Controls.SetChildIndex(this.btnClose, 0);
            this.Controls.SetChildIndex(this.picPreive, 0);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPreive)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.PictureBox picPreive;
    }
}
