/*
 * Shows one image file scaled to the primary screen's working-area height minus 50 pixels. A name
 * label sits on top, and a bottom strip holds picture buttons that zoom in, zoom out, reset the
 * zoom and rotate by quarter turns. SetContent loads the file, builds a resized Bitmap and hands
 * it to picBox. The zoom buttons change picBox.CurrentZoom in whole steps. Rotation copies the
 * shown image, turns the copy and writes it back through the Image property.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using TraceBoard.Models.Preview.Native;

namespace TraceBoard.Models.Preview.Pages.Forms
{
    public class ImageForm : PreviewFormBase
    {
        private Image img;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Panel panBottom;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private WinControls.picBox picBox;
        private System.Windows.Forms.PictureBox picBigger;
        private System.Windows.Forms.PictureBox picSmall;
        private System.Windows.Forms.PictureBox picCurrent;
        private System.Windows.Forms.PictureBox picRight;
        private System.Windows.Forms.PictureBox picLeft;

        public ImageForm()
        {
            InitializeComponent();

            this.FormBorderStyle = FormBorderStyle.None;
        }

        private void ImageForm_Load(object sender, EventArgs e)
        {
            // UniteShowWindow is called only when there is a single screen or the form sits on the
            // default primary screen index.
            if (Screen.AllScreens.Count() == 1 || this.ScreenIndex == ClassroomFacade.Instance.Preview.DefaultPrimaryScreenIndex)
            {
                Win32API.UniteShowWindow(this.Handle);
            }
        }

        public void SetContent(string file,string stuname)
        {
            lblName.Text = stuname;
            if (picBox.Image != null)
            {
                // The old bitmap is released before it is replaced, so repeated calls do not pile
                // up image memory.
                picBox.Image.Dispose();
                picBox.Image = null;
            }
            if (File.Exists(file))
            {
                // new Bitmap(image, width, height) makes its own copy, so disposing the
                // file-loaded image releases the file lock that Image.FromFile holds.
                using (Image image = Image.FromFile(file))
                {
                    int height = Screen.PrimaryScreen.WorkingArea.Height - 50;
                    // With a working area 1040 pixels high, height is 990, and a 2000x1500 picture
                    // gets width 2000 * 990 / 1500 = 1320, with any fraction truncated.
                    int width = (int)(image.Width * ((double)height / image.Height));

                    Bitmap bmpZoom = new Bitmap(image, width, height);
                    picBox.Image = bmpZoom;
                }
            }
        }

        [Category("Basic_Property"), Browsable(true), DefaultValue((string)null)]
        public Image Image
        {
            get
            {
                // Rereading picBox.Image keeps img in step with changes made directly on picBox.
                img = picBox.Image;
                return img;
            }
            set
            {
                img = value;
                picBox.Image = img;
            }
        }

        private void tsBigger_Click(object sender, EventArgs e)
        {
            picBox.CurrentZoom = picBox.CurrentZoom + 1f;
        }

        private void btnBigger_Click(object sender, EventArgs e)
        {
            picBox.CurrentZoom = picBox.CurrentZoom + 1f;
        }

        private void btnCurrent_Click(object sender, EventArgs e)
        {
            picBox.CurrentZoom = picBox.DefaultZoom;
        }

        private void btnSmall_Click(object sender, EventArgs e)
        {
            // This steps down only while the zoom is above 1, for example 3 to 2 to 1, after which
            // clicks do nothing.
            if (picBox.CurrentZoom > 1f)
            {
                picBox.CurrentZoom = picBox.CurrentZoom - 1f;
            }
        }

        private void btnLeft_Click(object sender, EventArgs e)
        {
            // The copy is turned by 270 degrees, a quarter turn counter-clockwise, which swaps its
            // width and height, and the copy then replaces the displayed image.
            Image old = this.Image;
            if (old == null)
            {
                return;
            }
            Bitmap now = new Bitmap(old);
            now.RotateFlip(RotateFlipType.Rotate270FlipNone);
            this.Image = now;
            old.Dispose();
        }

        private void btnRight_Click(object sender, EventArgs e)
        {
            Image old = this.Image;
            if (old == null)
            {
                return;
            }
            Bitmap now = new Bitmap(old);
            now.RotateFlip(RotateFlipType.Rotate90FlipNone);
            this.Image = now;
            old.Dispose();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            try
            {
                // Exceptions thrown by base closing logic are swallowed, so closing continues.
                base.OnClosing(e);
            }
            catch
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panel2 is added first, so it is docked last and fills only the space between the
        /// 33-pixel label and the 50-pixel button strip. SetChildIndex puts the inherited close
        /// picture above panel1.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.picBox = new WinControls.picBox();
            this.picSmall = new System.Windows.Forms.PictureBox();
            this.picBigger = new System.Windows.Forms.PictureBox();
            this.panBottom = new System.Windows.Forms.Panel();
            this.lblName = new System.Windows.Forms.Label();
            this.picCurrent = new System.Windows.Forms.PictureBox();
            this.picLeft = new System.Windows.Forms.PictureBox();
            this.picRight = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSmall)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBigger)).BeginInit();
            this.panBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCurrent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRight)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(5, 408);
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.Transparent;
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.panBottom);
            this.panel1.Controls.Add(this.lblName);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Margin = new Padding(0, 0, 5, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(699, 445);
            this.panel1.TabIndex = 3;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(0, 33);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(699, 362);
            this.panel2.TabIndex = 5;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.picBox);
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new Padding(3);
            this.panel3.Size = new Size(699, 362);
            this.panel3.TabIndex = 4;
            // 
            // picBox
            // 
            this.picBox.Dock = DockStyle.Fill;
            this.picBox.Location = new Point(3, 3);
            this.picBox.Name = "picBox";
            this.picBox.Size = new Size(693, 356);
            this.picBox.TabIndex = 7;
            this.picBox.Text = "picBox1";
            // 
            // picSmall
            // 
            this.picSmall.Image = PreviewResource.small;
            this.picSmall.Location = new Point(192, 11);
            this.picSmall.Name = "picSmall";
            this.picSmall.Size = new Size(32, 32);
            this.picSmall.TabIndex = 1;
            this.picSmall.TabStop = false;
            this.picSmall.Click += new EventHandler(this.btnSmall_Click);
            // 
            // picBigger
            // 
            this.picBigger.Image = PreviewResource.bigger;
            this.picBigger.Location = new Point(135, 11);
            this.picBigger.Name = "picBigger";
            this.picBigger.Size = new Size(32, 32);
            this.picBigger.TabIndex = 1;
            this.picBigger.TabStop = false;
            this.picBigger.Click += new EventHandler(this.btnBigger_Click);
            // 
            // panBottom
            // 
            this.panBottom.Controls.Add(this.picCurrent);
            this.panBottom.Controls.Add(this.picRight);
            this.panBottom.Controls.Add(this.picBigger);
            this.panBottom.Controls.Add(this.picSmall);
            this.panBottom.Controls.Add(this.picLeft);
            this.panBottom.Dock = DockStyle.Bottom;
            this.panBottom.Location = new Point(0, 395);
            this.panBottom.Name = "panBottom";
            this.panBottom.Size = new Size(699, 50);
            this.panBottom.TabIndex = 4;
            // 
            // lblName
            // 
            this.lblName.Dock = DockStyle.Top;
            this.lblName.Font = new Font("宋体", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.lblName.Location = new Point(0, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(699, 33);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "label1";
            this.lblName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // picCurrent
            // 
            this.picCurrent.Image = PreviewResource.current;
            this.picCurrent.Location = new Point(78, 11);
            this.picCurrent.Name = "picCurrent";
            this.picCurrent.Size = new Size(32, 32);
            this.picCurrent.TabIndex = 1;
            this.picCurrent.TabStop = false;
            this.picCurrent.Click += new EventHandler(this.btnCurrent_Click);
            // 
            // picLeft
            // 
            this.picLeft.Image = PreviewResource.left;
            this.picLeft.Location = new Point(249, 10);
            this.picLeft.Name = "picLeft";
            this.picLeft.Size = new Size(40, 35);
            this.picLeft.TabIndex = 1;
            this.picLeft.TabStop = false;
            this.picLeft.Click += new EventHandler(this.btnLeft_Click);
            // 
            // picRight
            // 
            this.picRight.Image = PreviewResource.right;
            this.picRight.Location = new Point(314, 10);
            this.picRight.Name = "picRight";
            this.picRight.Size = new Size(40, 35);
            this.picRight.TabIndex = 1;
            this.picRight.TabStop = false;
            this.picRight.Click += new EventHandler(this.btnRight_Click);
            // 
            // ImageForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(699, 445);
            this.Controls.Add(this.panel1);
            this.Name = "ImageForm";
            this.Text = "ImageForm";
            this.Load += new EventHandler(this.ImageForm_Load);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.btnClose, 0);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picSmall)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBigger)).EndInit();
            this.panBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picCurrent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRight)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
