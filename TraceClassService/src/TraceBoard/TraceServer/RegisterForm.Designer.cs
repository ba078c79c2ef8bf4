namespace TraceBoard.TraceServer
{
    partial class RegisterForm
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
            this.panLeft = new System.Windows.Forms.Panel();
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.panMain = new System.Windows.Forms.Panel();
            this.lblTip = new System.Windows.Forms.Label();
            this.pbCode = new System.Windows.Forms.PictureBox();
            this.btnRegister = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.panUserInfo = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.lblCompany = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblUser = new System.Windows.Forms.Label();
            this.lblPhoneNum = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblMail = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.gbCerInfo = new System.Windows.Forms.GroupBox();
            this.lblTishi = new System.Windows.Forms.Label();
            this.panLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            this.panMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbCode)).BeginInit();
            this.panUserInfo.SuspendLayout();
            this.gbCerInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // panLeft
            // 
            this.panLeft.Controls.Add(this.picLogo);
            this.panLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panLeft.Location = new System.Drawing.Point(0, 0);
            this.panLeft.Name = "panLeft";
            this.panLeft.Size = new System.Drawing.Size(147, 236);
            this.panLeft.TabIndex = 0;
            // 
            // picLogo
            // 
            this.picLogo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picLogo.Image = global::TraceBoard.TraceServer.Properties.Resources.about;
            this.picLogo.Location = new System.Drawing.Point(0, 0);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(147, 236);
            this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picLogo.TabIndex = 0;
            this.picLogo.TabStop = false;
            // 
            // panMain
            // 
            this.panMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panMain.Controls.Add(this.lblTishi);
            this.panMain.Controls.Add(this.gbCerInfo);
            this.panMain.Controls.Add(this.label1);
            this.panMain.Controls.Add(this.lblTip);
            this.panMain.Controls.Add(this.pbCode);
            this.panMain.Controls.Add(this.btnRegister);
            this.panMain.Controls.Add(this.btnClose);
            this.panMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panMain.Font = new System.Drawing.Font("Ebrima", 8.25F);
            this.panMain.Location = new System.Drawing.Point(147, 0);
            this.panMain.Name = "panMain";
            this.panMain.Size = new System.Drawing.Size(251, 236);
            this.panMain.TabIndex = 0;
            // 
            // lblTip
            // 
            this.lblTip.ForeColor = System.Drawing.Color.OrangeRed;
            this.lblTip.Location = new System.Drawing.Point(305, 107);
            this.lblTip.Name = "lblTip";
            this.lblTip.Size = new System.Drawing.Size(36, 74);
            this.lblTip.TabIndex = 6;
            this.lblTip.Text = "（离线状态下可用手机扫描二维码进行注册）";
            this.lblTip.Visible = false;
            // 
            // pbCode
            // 
            this.pbCode.Image = global::TraceBoard.TraceServer.Properties.Resources.qrcode;
            this.pbCode.Location = new System.Drawing.Point(305, 24);
            this.pbCode.Name = "pbCode";
            this.pbCode.Size = new System.Drawing.Size(36, 64);
            this.pbCode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbCode.TabIndex = 5;
            this.pbCode.TabStop = false;
            this.pbCode.Visible = false;
            // 
            // btnRegister
            // 
            this.btnRegister.Location = new System.Drawing.Point(31, 193);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(85, 30);
            this.btnRegister.TabIndex = 3;
            this.btnRegister.Text = "导入";
            this.btnRegister.UseVisualStyleBackColor = true;
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(130, 193);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(85, 30);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "稍后询问";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(33, 85);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(188, 17);
            this.label1.TabIndex = 7;
            this.label1.Text = "当前产品未注册，请导入用户证书";
            // 
            // panUserInfo
            // 
            this.panUserInfo.Controls.Add(this.lblMail);
            this.panUserInfo.Controls.Add(this.label7);
            this.panUserInfo.Controls.Add(this.lblPhoneNum);
            this.panUserInfo.Controls.Add(this.label5);
            this.panUserInfo.Controls.Add(this.lblUser);
            this.panUserInfo.Controls.Add(this.label3);
            this.panUserInfo.Controls.Add(this.lblCompany);
            this.panUserInfo.Controls.Add(this.label2);
            this.panUserInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panUserInfo.Location = new System.Drawing.Point(3, 18);
            this.panUserInfo.Name = "panUserInfo";
            this.panUserInfo.Size = new System.Drawing.Size(211, 130);
            this.panUserInfo.TabIndex = 8;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(18, 18);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 17);
            this.label2.TabIndex = 0;
            this.label2.Text = "单位：";
            // 
            // lblCompany
            // 
            this.lblCompany.AutoSize = true;
            this.lblCompany.Location = new System.Drawing.Point(84, 18);
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Size = new System.Drawing.Size(38, 17);
            this.lblCompany.TabIndex = 1;
            this.lblCompany.Text = "[单位]";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(18, 47);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 17);
            this.label3.TabIndex = 2;
            this.label3.Text = "申请人：";
            // 
            // lblUser
            // 
            this.lblUser.AutoSize = true;
            this.lblUser.Location = new System.Drawing.Point(84, 47);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new System.Drawing.Size(50, 17);
            this.lblUser.TabIndex = 3;
            this.lblUser.Text = "[申请人]";
            // 
            // lblPhoneNum
            // 
            this.lblPhoneNum.AutoSize = true;
            this.lblPhoneNum.Location = new System.Drawing.Point(84, 76);
            this.lblPhoneNum.Name = "lblPhoneNum";
            this.lblPhoneNum.Size = new System.Drawing.Size(74, 17);
            this.lblPhoneNum.TabIndex = 5;
            this.lblPhoneNum.Text = "[申请人电话]";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(18, 76);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(44, 17);
            this.label5.TabIndex = 4;
            this.label5.Text = "电话：";
            // 
            // lblMail
            // 
            this.lblMail.AutoSize = true;
            this.lblMail.Location = new System.Drawing.Point(84, 105);
            this.lblMail.Name = "lblMail";
            this.lblMail.Size = new System.Drawing.Size(74, 17);
            this.lblMail.TabIndex = 7;
            this.lblMail.Text = "[申请人邮箱]";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(18, 105);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(44, 17);
            this.label7.TabIndex = 6;
            this.label7.Text = "邮箱：";
            // 
            // gbCerInfo
            // 
            this.gbCerInfo.Controls.Add(this.panUserInfo);
            this.gbCerInfo.Location = new System.Drawing.Point(13, 19);
            this.gbCerInfo.Name = "gbCerInfo";
            this.gbCerInfo.Size = new System.Drawing.Size(217, 151);
            this.gbCerInfo.TabIndex = 9;
            this.gbCerInfo.TabStop = false;
            this.gbCerInfo.Text = "证书信息";
            // 
            // lblTishi
            // 
            this.lblTishi.AutoSize = true;
            this.lblTishi.ForeColor = System.Drawing.Color.Blue;
            this.lblTishi.Location = new System.Drawing.Point(16, 172);
            this.lblTishi.Name = "lblTishi";
            this.lblTishi.Size = new System.Drawing.Size(134, 17);
            this.lblTishi.TabIndex = 10;
            this.lblTishi.Text = "正在注册产品，请稍后...";
            // 
            // RegisterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(398, 236);
            this.Controls.Add(this.panMain);
            this.Controls.Add(this.panLeft);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegisterForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "智动课堂";
            this.Load += new System.EventHandler(this.RegisterForm_Load);
            this.panLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            this.panMain.ResumeLayout(false);
            this.panMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbCode)).EndInit();
            this.panUserInfo.ResumeLayout(false);
            this.panUserInfo.PerformLayout();
            this.gbCerInfo.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panLeft;
        private System.Windows.Forms.Panel panMain;
        private System.Windows.Forms.PictureBox picLogo;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnRegister;
        private System.Windows.Forms.Label lblTip;
        private System.Windows.Forms.PictureBox pbCode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panUserInfo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblCompany;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.Label lblMail;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label lblPhoneNum;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox gbCerInfo;
        private System.Windows.Forms.Label lblTishi;
    }
}
