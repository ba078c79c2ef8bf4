namespace TraceBoard.TraceServer
{
    partial class AddRouteForm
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.bn_Reset = new System.Windows.Forms.Button();
            this.bn_AddRoute = new System.Windows.Forms.Button();
            this.tb_routePwd = new System.Windows.Forms.TextBox();
            this.tb_routeName = new System.Windows.Forms.TextBox();
            this.lb_pwd = new System.Windows.Forms.Label();
            this.lb_routeName = new System.Windows.Forms.Label();
            this.lv_Routes = new System.Windows.Forms.ListView();
            this.bn_Cancel = new System.Windows.Forms.Button();
            this.bn_Ok = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.bn_Reset);
            this.groupBox1.Controls.Add(this.bn_AddRoute);
            this.groupBox1.Controls.Add(this.tb_routePwd);
            this.groupBox1.Controls.Add(this.tb_routeName);
            this.groupBox1.Controls.Add(this.lb_pwd);
            this.groupBox1.Controls.Add(this.lb_routeName);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(515, 72);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            // 
            // bn_Reset
            // 
            this.bn_Reset.Location = new System.Drawing.Point(272, 40);
            this.bn_Reset.Name = "bn_Reset";
            this.bn_Reset.Size = new System.Drawing.Size(60, 23);
            this.bn_Reset.TabIndex = 5;
            this.bn_Reset.Text = "重输";
            this.bn_Reset.UseVisualStyleBackColor = true;
            this.bn_Reset.Click += new System.EventHandler(this.bn_Reset_Click);
            // 
            // bn_AddRoute
            // 
            this.bn_AddRoute.Location = new System.Drawing.Point(179, 40);
            this.bn_AddRoute.Name = "bn_AddRoute";
            this.bn_AddRoute.Size = new System.Drawing.Size(65, 24);
            this.bn_AddRoute.TabIndex = 4;
            this.bn_AddRoute.Text = "添加";
            this.bn_AddRoute.UseVisualStyleBackColor = true;
            this.bn_AddRoute.Click += new System.EventHandler(this.bn_AddRoute_Click);
            // 
            // tb_routePwd
            // 
            this.tb_routePwd.Location = new System.Drawing.Point(312, 13);
            this.tb_routePwd.Name = "tb_routePwd";
            this.tb_routePwd.Size = new System.Drawing.Size(190, 21);
            this.tb_routePwd.TabIndex = 3;
            // 
            // tb_routeName
            // 
            this.tb_routeName.Location = new System.Drawing.Point(76, 13);
            this.tb_routeName.Name = "tb_routeName";
            this.tb_routeName.Size = new System.Drawing.Size(149, 21);
            this.tb_routeName.TabIndex = 2;
            // 
            // lb_pwd
            // 
            this.lb_pwd.AutoSize = true;
            this.lb_pwd.Location = new System.Drawing.Point(244, 17);
            this.lb_pwd.Name = "lb_pwd";
            this.lb_pwd.Size = new System.Drawing.Size(71, 12);
            this.lb_pwd.TabIndex = 1;
            this.lb_pwd.Text = "路由密码： ";
            // 
            // lb_routeName
            // 
            this.lb_routeName.AutoSize = true;
            this.lb_routeName.Location = new System.Drawing.Point(6, 16);
            this.lb_routeName.Name = "lb_routeName";
            this.lb_routeName.Size = new System.Drawing.Size(65, 12);
            this.lb_routeName.TabIndex = 0;
            this.lb_routeName.Text = "路由名称: ";
            // 
            // lv_Routes
            // 
            this.lv_Routes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lv_Routes.Location = new System.Drawing.Point(0, 78);
            this.lv_Routes.Name = "lv_Routes";
            this.lv_Routes.Size = new System.Drawing.Size(515, 167);
            this.lv_Routes.TabIndex = 2;
            this.lv_Routes.UseCompatibleStateImageBehavior = false;
            // 
            // bn_Cancel
            // 
            this.bn_Cancel.Location = new System.Drawing.Point(312, 268);
            this.bn_Cancel.Name = "bn_Cancel";
            this.bn_Cancel.Size = new System.Drawing.Size(75, 23);
            this.bn_Cancel.TabIndex = 3;
            this.bn_Cancel.Text = "取消";
            this.bn_Cancel.UseVisualStyleBackColor = true;
            this.bn_Cancel.Click += new System.EventHandler(this.bn_Cancel_Click);
            // 
            // bn_Ok
            // 
            this.bn_Ok.Location = new System.Drawing.Point(427, 268);
            this.bn_Ok.Name = "bn_Ok";
            this.bn_Ok.Size = new System.Drawing.Size(75, 23);
            this.bn_Ok.TabIndex = 4;
            this.bn_Ok.Text = "确定";
            this.bn_Ok.UseVisualStyleBackColor = true;
            this.bn_Ok.Click += new System.EventHandler(this.bn_Ok_Click);
            // 
            // AddRouteForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(515, 303);
            this.Controls.Add(this.bn_Ok);
            this.Controls.Add(this.bn_Cancel);
            this.Controls.Add(this.lv_Routes);
            this.Controls.Add(this.groupBox1);
            this.Name = "AddRouteForm";
            this.Text = "AddRouteForm";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button bn_Reset;
        private System.Windows.Forms.Button bn_AddRoute;
        private System.Windows.Forms.TextBox tb_routePwd;
        private System.Windows.Forms.TextBox tb_routeName;
        private System.Windows.Forms.Label lb_pwd;
        private System.Windows.Forms.Label lb_routeName;
        private System.Windows.Forms.ListView lv_Routes;
        private System.Windows.Forms.Button bn_Cancel;
        private System.Windows.Forms.Button bn_Ok;
    }
}
