namespace WelneZo.PPTDocumentViewEventExtends
{
    partial class MainForm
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
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.文件FToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.幻灯片放映ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.事件EToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.幻灯片放映无PPT应用ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.文件FToolStripMenuItem,
            this.事件EToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(409, 25);
            this.menuStrip.TabIndex = 0;
            this.menuStrip.Text = "menuStrip1";
            // 
            // 文件FToolStripMenuItem
            // 
            this.文件FToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.幻灯片放映ToolStripMenuItem,
            this.幻灯片放映无PPT应用ToolStripMenuItem});
            this.文件FToolStripMenuItem.Name = "文件FToolStripMenuItem";
            this.文件FToolStripMenuItem.Size = new System.Drawing.Size(58, 21);
            this.文件FToolStripMenuItem.Text = "文件(&F)";
            // 
            // 幻灯片放映ToolStripMenuItem
            // 
            this.幻灯片放映ToolStripMenuItem.Name = "幻灯片放映ToolStripMenuItem";
            this.幻灯片放映ToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
            this.幻灯片放映ToolStripMenuItem.Tag = "OpenAndRunPPT";
            this.幻灯片放映ToolStripMenuItem.Text = "幻灯片放映";
            this.幻灯片放映ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // 事件EToolStripMenuItem
            // 
            this.事件EToolStripMenuItem.Name = "事件EToolStripMenuItem";
            this.事件EToolStripMenuItem.Size = new System.Drawing.Size(59, 21);
            this.事件EToolStripMenuItem.Text = "事件(&E)";
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "所有 PowerPoint 演示文稿 | *.ppt;*.pptx";
            // 
            // 幻灯片放映无PPT应用ToolStripMenuItem
            // 
            this.幻灯片放映无PPT应用ToolStripMenuItem.Name = "幻灯片放映无PPT应用ToolStripMenuItem";
            this.幻灯片放映无PPT应用ToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
            this.幻灯片放映无PPT应用ToolStripMenuItem.Tag = "OpenAndRunPPT_NoPPTApp";
            this.幻灯片放映无PPT应用ToolStripMenuItem.Text = "幻灯片放映（无PPT应用）";
            this.幻灯片放映无PPT应用ToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(409, 478);
            this.Controls.Add(this.menuStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.menuStrip;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "幻灯片放映事件监控助手";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem 文件FToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 幻灯片放映ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 事件EToolStripMenuItem;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.ToolStripMenuItem 幻灯片放映无PPT应用ToolStripMenuItem;
    }
}
