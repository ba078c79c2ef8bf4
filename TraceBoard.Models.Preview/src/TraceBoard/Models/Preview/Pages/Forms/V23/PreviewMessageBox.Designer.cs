
namespace TraceBoard.Models.Preview.Pages.Forms.V23
{
    partial class PreviewMessageBox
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
            this.components = new System.ComponentModel.Container();
            this.pAction = new System.Windows.Forms.Panel();
            this.btnOK = new TraceBoard.Models.Preview.Pages.Controls.ImageButton();
            this.lblMessage = new TraceBoard.Models.Preview.Pages.Common.TraceLabel(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            this.pAction.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(0, 295);
            // 
            // pAction
            // 
            this.pAction.BackColor = System.Drawing.Color.Transparent;
            this.pAction.Controls.Add(this.btnOK);
            this.pAction.Location = new System.Drawing.Point(157, 184);
            this.pAction.Name = "pAction";
            this.pAction.Size = new System.Drawing.Size(165, 59);
            this.pAction.TabIndex = 5;
            // 
            // btnOK
            // 
            this.btnOK.BackColor = System.Drawing.Color.Transparent;
            this.btnOK.FlatAppearance.BorderSize = 0;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.Font = new System.Drawing.Font("微软雅黑", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnOK.ForeColor = System.Drawing.Color.SteelBlue;
            this.btnOK.Image = PreviewResource.btn_cancle_normal;
            this.btnOK.ImageHover = PreviewResource.btn_ok_selected;
            this.btnOK.ImageNormal = PreviewResource.btn_ok_normal;
            this.btnOK.ImagePressed = PreviewResource.btn_ok_selected;
            this.btnOK.Location = new System.Drawing.Point(39, 4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(106, 49);
            this.btnOK.State = TraceBoard.Models.Preview.Pages.Controls.ControlState.Normal;
            this.btnOK.SupportLongPressClick = false;
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Load);
            // 
            // lblMessage
            // 
            this.lblMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMessage.Font = new System.Drawing.Font("黑体", 18F);
            this.lblMessage.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblMessage.Location = new System.Drawing.Point(0, 0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(367, 125);
            this.lblMessage.TabIndex = 4;
            this.lblMessage.Text = "traceLabel1";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.lblMessage);
            this.panel1.Location = new System.Drawing.Point(53, 56);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(367, 125);
            this.panel1.TabIndex = 6;
            // 
            // PreviewMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = PreviewResource.pop_right_bottom_small;
            this.ClientSize = new System.Drawing.Size(473, 319);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pAction);
            this.Name = "PreviewMessageBox";
            this.Text = "PreviewMessageBox";
            this.Controls.SetChildIndex(this.btnClose, 0);
            this.Controls.SetChildIndex(this.pAction, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.pAction.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel pAction;
        private TraceBoard.Models.Preview.Pages.Common.TraceLabel lblMessage;
        private TraceBoard.Models.Preview.Pages.Controls.ImageButton btnOK;
        private System.Windows.Forms.Panel panel1;
    }
}
