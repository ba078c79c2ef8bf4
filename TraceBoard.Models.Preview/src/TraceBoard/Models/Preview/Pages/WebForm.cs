/*
 * Hosts a web page in a borderless, maximized form that can be moved onto a chosen screen from any
 * thread. SetUrl sends the browser to a URL. Three mouse handlers share isDown, currentPoint and
 * scrollLocation to scroll the page vertically while the mouse is dragged. On load the form calls
 * Win32API.UniteShowWindow when only one screen exists or the form targets the default primary
 * screen.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TraceBoard.Models.Preview.Pages.Forms;
using TraceBoard.Models.Preview.Native;


namespace TraceBoard.Models.Preview.Pages
{
    public class WebForm : PreviewFormBase
    {
        private Boolean isDown;
        private System.ComponentModel.IContainer components;
        private InternetExplorer.WebBrowser webBrowser1;


        /// <summary>
        /// Mouse position from the last down or move event; each move scrolls by the change since
        /// then.
        /// </summary>
        private Point currentPoint = Point.Empty;
        /// <summary>
        /// Scroll target passed to ScrollTo, kept between drags.
        /// </summary>
        private Point scrollLocation = Point.Empty;

        public WebForm()
        {
            this.InitializeComponent();
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        }

        public void SetUrl(String urlStr)
        {
            this.webBrowser1.Navigate(urlStr);
        }

        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
        }

        void Document_MouseUp(object sender, HtmlElementEventArgs e)
        {
            this.isDown = false;
        }

        void Document_MouseMove(object sender, HtmlElementEventArgs e)
        {
            if (this.isDown)
            {
                // Despite its name this is the vertical change, so scrolling is vertical only. A
                // move from Y 300 to Y 280 gives -20 and raises scrollLocation.Y by 20, so
                // dragging up scrolls down.
                Int32 difX = e.ClientMousePosition.Y - this.currentPoint.Y;
                this.scrollLocation.Y -= difX;

                // Clamped to between 0 and the document window height.
                if (scrollLocation.Y < 0)
                {
                    scrollLocation.Y = 0;
                }

                if (scrollLocation.Y > webBrowser1.Document.Window.Size.Height)
                {
                    scrollLocation.Y = webBrowser1.Document.Window.Size.Height;
                }

                this.Text = "X : " + this.scrollLocation.X + " Y: " + this.scrollLocation.Y + " Height: " + this.webBrowser1.Document.Window.Size.Height;
                this.webBrowser1.Document.Window.ScrollTo(this.scrollLocation);

                this.currentPoint = e.ClientMousePosition;
            }
        }

        void Document_MouseDown(object sender, HtmlElementEventArgs e)
        {
            this.isDown = true;
            this.currentPoint = e.ClientMousePosition;

            // The first press seeds the scroll position from the click point; later presses keep
            // the accumulated position.
            if (this.scrollLocation == Point.Empty)
            {
                this.scrollLocation = e.ClientMousePosition;
            }
        }
        

        #region  跨线程调用

        public Int32 ScreenIndex { get; set; }

        public void ScreenIndexChangeLocation(Int32 screenIndex)
        {
            // BeginInvoke runs the move on the UI thread and returns at once; it throws if the
            // window handle does not exist yet.
            this.BeginInvoke((Action)(() =>
            {
                this.ScreenIndex = screenIndex;
                this.Location = ClassroomFacade.Instance.Preview.GetScreen(ScreenIndex).Bounds.Location;
                DesktopLocation = ClassroomFacade.Instance.Preview.GetScreen(ScreenIndex).Bounds.Location;
                DesktopBounds = ClassroomFacade.Instance.Preview.GetScreen(ScreenIndex).Bounds;

                this.Activate();
            

            }));
        }
        #endregion

        private void WebForm_Load(object sender, EventArgs e)
        {
            //单屏模式 任何程序都是在主屏显示 
            if (Screen.AllScreens.Count() == 1 || ScreenIndex == ClassroomFacade.Instance.Preview.DefaultPrimaryScreenIndex)
            {
                Win32API.UniteShowWindow(this.Handle);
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

        #region Windows Form Designer generated code

        /// <summary>
        /// btnClose belongs to the base form; its child index is set last so it stays above the
        /// docked browser.
        /// </summary>
        private void InitializeComponent()
        {
            this.webBrowser1 = new InternetExplorer.WebBrowser();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(0, 370);
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(688, 394);
            this.webBrowser1.TabIndex = 0;
            this.webBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            // 
            // WebForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(688, 394);
            this.Controls.Add(this.webBrowser1);
            this.Name = "WebForm";
            this.Text = "Frm_WebRequestcs";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.WebForm_Load);
            this.Controls.SetChildIndex(this.webBrowser1, 0);
            this.Controls.SetChildIndex(this.btnClose, 0);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
