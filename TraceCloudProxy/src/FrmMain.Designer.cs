namespace TRACEboard_CloudProxy
{
    partial class FrmMain
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.mainMenu = new System.Windows.Forms.MenuStrip();
            this.设置ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRootDir = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSetCloud = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmWorkTime = new System.Windows.Forms.ToolStripMenuItem();
            this.关于ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupLession = new System.Windows.Forms.GroupBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsLblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.lsvLessionInfo = new System.Windows.Forms.ListView();
            this.colLessionName = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colStartTime = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colStatus = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.mainMenu.SuspendLayout();
            this.groupLession.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.设置ToolStripMenuItem,
            this.关于ToolStripMenuItem});
            this.mainMenu.Location = new System.Drawing.Point(0, 0);
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new System.Drawing.Size(603, 25);
            this.mainMenu.TabIndex = 0;
            this.mainMenu.Text = "menuStrip1";
            // 
            // 设置ToolStripMenuItem
            // 
            this.设置ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmRootDir,
            this.tsmSetCloud,
            this.tsmWorkTime});
            this.设置ToolStripMenuItem.Name = "设置ToolStripMenuItem";
            this.设置ToolStripMenuItem.Size = new System.Drawing.Size(44, 21);
            this.设置ToolStripMenuItem.Text = "设置";
            // 
            // tsmRootDir
            // 
            this.tsmRootDir.Name = "tsmRootDir";
            this.tsmRootDir.Size = new System.Drawing.Size(152, 22);
            this.tsmRootDir.Text = "数据根目录";
            this.tsmRootDir.Click += new System.EventHandler(this.tsmRootDir_Click);
            // 
            // tsmSetCloud
            // 
            this.tsmSetCloud.Name = "tsmSetCloud";
            this.tsmSetCloud.Size = new System.Drawing.Size(152, 22);
            this.tsmSetCloud.Text = "学习中心地址";
            this.tsmSetCloud.Click += new System.EventHandler(this.tsmSetCloud_Click);
            // 
            // tsmWorkTime
            // 
            this.tsmWorkTime.Name = "tsmWorkTime";
            this.tsmWorkTime.Size = new System.Drawing.Size(152, 22);
            this.tsmWorkTime.Text = "工作时间段";
            this.tsmWorkTime.Click += new System.EventHandler(this.tsmWorkTime_Click);
            // 
            // 关于ToolStripMenuItem
            // 
            this.关于ToolStripMenuItem.Name = "关于ToolStripMenuItem";
            this.关于ToolStripMenuItem.Size = new System.Drawing.Size(44, 21);
            this.关于ToolStripMenuItem.Text = "关于";
            this.关于ToolStripMenuItem.Click += new System.EventHandler(this.关于ToolStripMenuItem_Click);
            // 
            // groupLession
            // 
            this.groupLession.Controls.Add(this.statusStrip1);
            this.groupLession.Controls.Add(this.lsvLessionInfo);
            this.groupLession.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupLession.Location = new System.Drawing.Point(0, 25);
            this.groupLession.Name = "groupLession";
            this.groupLession.Size = new System.Drawing.Size(603, 416);
            this.groupLession.TabIndex = 1;
            this.groupLession.TabStop = false;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsLblStatus});
            this.statusStrip1.Location = new System.Drawing.Point(3, 391);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(597, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tsLblStatus
            // 
            this.tsLblStatus.ForeColor = System.Drawing.Color.Blue;
            this.tsLblStatus.Name = "tsLblStatus";
            this.tsLblStatus.Size = new System.Drawing.Size(101, 17);
            this.tsLblStatus.Text = "服务状态检测中...";
            // 
            // lsvLessionInfo
            // 
            this.lsvLessionInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colLessionName,
            this.colStartTime,
            this.colStatus});
            this.lsvLessionInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lsvLessionInfo.FullRowSelect = true;
            this.lsvLessionInfo.GridLines = true;
            this.lsvLessionInfo.Location = new System.Drawing.Point(3, 17);
            this.lsvLessionInfo.Name = "lsvLessionInfo";
            this.lsvLessionInfo.Size = new System.Drawing.Size(597, 396);
            this.lsvLessionInfo.TabIndex = 0;
            this.lsvLessionInfo.UseCompatibleStateImageBehavior = false;
            this.lsvLessionInfo.View = System.Windows.Forms.View.Details;
            // 
            // colLessionName
            // 
            this.colLessionName.Text = "课堂名称";
            this.colLessionName.Width = 260;
            // 
            // colStartTime
            // 
            this.colStartTime.Text = "课堂ID";
            this.colStartTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colStartTime.Width = 230;
            // 
            // colStatus
            // 
            this.colStatus.Text = "状态";
            this.colStatus.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.colStatus.Width = 100;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(603, 441);
            this.Controls.Add(this.groupLession);
            this.Controls.Add(this.mainMenu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.mainMenu;
            this.MaximizeBox = false;
            this.Name = "FrmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "云空间数据上传服务";
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.groupLession.ResumeLayout(false);
            this.groupLession.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
       
        #endregion

        private System.Windows.Forms.MenuStrip mainMenu;
        private System.Windows.Forms.ToolStripMenuItem 设置ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmRootDir;
        private System.Windows.Forms.ToolStripMenuItem tsmSetCloud;
        private System.Windows.Forms.ToolStripMenuItem tsmWorkTime;
        private System.Windows.Forms.GroupBox groupLession;
        private System.Windows.Forms.ToolStripMenuItem 关于ToolStripMenuItem;
        private System.Windows.Forms.ListView lsvLessionInfo;
        private System.Windows.Forms.ColumnHeader colLessionName;
        private System.Windows.Forms.ColumnHeader colStartTime;
        private System.Windows.Forms.ColumnHeader colStatus;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tsLblStatus;
    }
}
