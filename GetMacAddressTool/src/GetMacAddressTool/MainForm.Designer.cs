namespace FenmeNo.GetMacAddressTool
{
    partial class MainForm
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
            this.bn_GetMac = new System.Windows.Forms.Button();
            this.bn_close = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tb_MacInfo = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // bn_GetMac
            // 
            this.bn_GetMac.Location = new System.Drawing.Point(186, 133);
            this.bn_GetMac.Name = "bn_GetMac";
            this.bn_GetMac.Size = new System.Drawing.Size(75, 25);
            this.bn_GetMac.TabIndex = 0;
            this.bn_GetMac.Text = "获取授权码";
            this.bn_GetMac.UseVisualStyleBackColor = true;
            this.bn_GetMac.Click += new System.EventHandler(this.bn_GetMac_Click);
            // 
            // bn_close
            // 
            this.bn_close.Location = new System.Drawing.Point(315, 133);
            this.bn_close.Name = "bn_close";
            this.bn_close.Size = new System.Drawing.Size(75, 25);
            this.bn_close.TabIndex = 1;
            this.bn_close.Text = "退出";
            this.bn_close.UseVisualStyleBackColor = true;
            this.bn_close.Click += new System.EventHandler(this.bn_close_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(26, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "本机授权码：";
            // 
            // tb_MacInfo
            // 
            this.tb_MacInfo.Location = new System.Drawing.Point(124, 29);
            this.tb_MacInfo.Multiline = true;
            this.tb_MacInfo.Name = "tb_MacInfo";
            this.tb_MacInfo.Size = new System.Drawing.Size(266, 62);
            this.tb_MacInfo.TabIndex = 3;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(403, 179);
            this.Controls.Add(this.tb_MacInfo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bn_close);
            this.Controls.Add(this.bn_GetMac);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Form1";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Button bn_GetMac;
        private System.Windows.Forms.Button bn_close;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tb_MacInfo;
    }
}
