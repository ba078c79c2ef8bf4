/*
 * Shows one QR code image, read from a file path given to the constructor, at two sizes on a
 * borderless window centred on the screen. The file is read only when the Load event fires, so it
 * must exist by the time the window is first shown. Clicking the close picture closes the window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TraceBoard.Models.Preview.Pages.Forms.V23
{
    /// <summary>
    /// 二维码窗体
    /// </summary>
    public class QRCodeForm : Form
    {
        private IContainer components;
        private PictureBox picNormal;
        private PictureBox picBig;
        private PictureBox picClose;
        private Label label1;

        /// <summary>
        /// 二维码图片路径
        /// </summary>
        string imagePath = string.Empty;

        /// <summary>
        /// 创建一个二维码界面
        /// </summary>
        /// <param name="imagePath">二维码图片</param>
        public QRCodeForm(string imagePath)
        {
            InitializeComponent();
            this.imagePath = imagePath;
        }

        /// <summary>
        /// 窗体加载事件
        /// </summary>
        private void QRCodeForm_Load(object sender, EventArgs e)
        {
            Image img = Image.FromFile(imagePath);
            // One Image instance feeds both boxes, and each box stretches it, to 150 by 150 and
            // 300 by 300 pixels.
            picNormal.Image = img;
            picBig.Image = img;
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        private void picClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing && picNormal != null && picNormal.Image != null)
            {
                picNormal.Image.Dispose();
            }
            // The base Dispose also disposes the child controls held in the Controls collection.
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.picClose = new PictureBox();
            this.picBig = new PictureBox();
            this.picNormal = new PictureBox();
            this.label1 = new Label();
            ((ISupportInitialize)(this.picClose)).BeginInit();
            ((ISupportInitialize)(this.picBig)).BeginInit();
            ((ISupportInitialize)(this.picNormal)).BeginInit();
            this.SuspendLayout();
            // 
            // picClose
            // 
            this.picClose.BackColor = Color.Transparent;
            this.picClose.Image = PreviewResource.关闭;
            this.picClose.Location = new Point(715, 425);
            this.picClose.Name = "picClose";
            this.picClose.Size = new Size(61, 62);
            this.picClose.SizeMode = PictureBoxSizeMode.CenterImage;
            this.picClose.TabIndex = 2;
            this.picClose.TabStop = false;
            this.picClose.Click += new EventHandler(this.picClose_Click);
            // 
            // picBig
            // 
            this.picBig.BackColor = Color.Transparent;
            this.picBig.Location = new Point(410, 82);
            this.picBig.Name = "picBig";
            this.picBig.Size = new Size(300, 300);
            this.picBig.SizeMode = PictureBoxSizeMode.StretchImage;
            this.picBig.TabIndex = 1;
            this.picBig.TabStop = false;
            // 
            // picNormal
            // 
            this.picNormal.BackColor = Color.Transparent;
            this.picNormal.Location = new Point(88, 141);
            this.picNormal.Name = "picNormal";
            this.picNormal.Size = new Size(150, 150);
            this.picNormal.SizeMode = PictureBoxSizeMode.StretchImage;
            this.picNormal.TabIndex = 0;
            this.picNormal.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Font = new Font("宋体", 25F);
            this.label1.Location = new Point(12, 20);
            this.label1.Name = "label1";
            this.label1.Size = new Size(304, 34);
            this.label1.TabIndex = 3;
            this.label1.Text = "i信扫描二维码上课";
            // 
            // QRCodeForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = PreviewResource.底图;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.ClientSize = new Size(777, 488);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.picClose);
            this.Controls.Add(this.picBig);
            this.Controls.Add(this.picNormal);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "QRCodeForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "QRCodeForm";
            this.Load += new EventHandler(this.QRCodeForm_Load);
            ((ISupportInitialize)(this.picClose)).EndInit();
            ((ISupportInitialize)(this.picBig)).EndInit();
            ((ISupportInitialize)(this.picNormal)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
