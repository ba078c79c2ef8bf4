/*
 * Panel that hosts PowerPoint for UCSlideShow and the preview's PPT form: it starts the PowerPoint
 * application, opens one presentation at a time, shows the current slide (drawn from PowerPoint's
 * export of it) or runs the presentation's slide show inside the panel, pages to a slide, saves,
 * and closes PowerPoint. While a show runs and the mouse hook is on, a left click on the slide
 * steps forward and a right click steps back; when the show ends, PresentationSlideShowEnd is
 * raised and the panel goes back to the slide view. The status strip shows the slide number.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Application = Microsoft.Office.Interop.PowerPoint.Application;

namespace PowerPointControlLib
{
    public class PowerPointEditorPanel : UserControl
    {
        private PictureBox slideView;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel slideLabel;
        private bool isStatusStripVisible = true;
        private bool isMouseHookEnabled = true;
        private int editSlideIndex = 1;
        private SlideShowWindow showWindow;

        /// <summary>
        /// 幻灯片放映结束
        /// </summary>
        public event PowerPointManage.PresentationSlideShowEnd PresentationSlideShowEnd;

        public PowerPointEditorPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PowerPoint应用程序
        /// </summary>
        public Application PPTApplication { get; private set; }

        /// <summary>
        /// 当前打开的演示文稿
        /// </summary>
        public Presentation PowerPointDocument { get; private set; }

        public bool IsStatusStripVisible
        {
            get { return isStatusStripVisible; }
            set
            {
                isStatusStripVisible = value;
                statusStrip.Visible = value;
            }
        }

        /// <summary>
        /// 是否允许在幻灯片视图中双击开始放映
        /// </summary>
        public bool IsEnableShowing { get; set; }

        public IntPtr PowerPointIntPtr
        {
            get { return PPTApplication == null ? IntPtr.Zero : new IntPtr(PPTApplication.HWND); }
        }

        public string PowerPointVersion
        {
            get { return PPTApplication == null ? string.Empty : PPTApplication.Version; }
        }

        public bool Saved
        {
            get { return PowerPointDocument == null || PowerPointDocument.Saved == MsoTriState.msoTrue; }
        }

        /// <summary>
        /// 初始化PowerPoint：使用传入的应用程序对象，为空时新建一个
        /// </summary>
        public bool InitializationOfficePowerPoint(object officeApplication, bool isVisible)
        {
            if (PPTApplication != null)
            {
                return true;
            }
            try
            {
                Application application = officeApplication as Application ?? new Application();
                application.Visible = isVisible ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                application.SlideShowEnd += PPTApplication_SlideShowEnd;
                PPTApplication = application;
                return true;
            }
            catch (Exception ex)
            {
                FenmeNo.Logger.TestLog.WriteLogAndRow(ex.ToString(), "public bool InitializationOfficePowerPoint(object officeApplication, bool isVisible)");
                return false;
            }
        }

        /// <summary>
        /// 打开演示文稿，isShowing为true时从指定页开始放映
        /// </summary>
        public void OpenDocument(string filePath, bool isShowing, int slideIndex)
        {
            if (PPTApplication == null)
            {
                throw new InvalidOperationException("PowerPoint is not initialized.");
            }
            CloseDocument();
            PowerPointDocument = PPTApplication.Presentations.Open(filePath, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
            editSlideIndex = Math.Max(1, Math.Min(slideIndex, PowerPointDocument.Slides.Count));
            if (isShowing)
            {
                StartShow();
            }
            ShowCurrentSlide();
        }

        public void Save()
        {
            if (PowerPointDocument != null)
            {
                PowerPointDocument.Save();
            }
        }

        /// <summary>
        /// 放映时鼠标翻页是否可用
        /// </summary>
        public bool SetMouseHookEnable(bool isEnable)
        {
            isMouseHookEnabled = isEnable;
            return true;
        }

        /// <summary>
        /// 跳转到指定页（从1开始）
        /// </summary>
        public void GotoSlideByIndex(int slideIndex)
        {
            if (PowerPointDocument == null)
            {
                return;
            }
            if (showWindow != null)
            {
                showWindow.View.GotoSlide(slideIndex);
            }
            else
            {
                if (slideIndex < 1 || slideIndex > PowerPointDocument.Slides.Count)
                {
                    throw new ArgumentOutOfRangeException("slideIndex");
                }
                editSlideIndex = slideIndex;
            }
            ShowCurrentSlide();
        }

        /// <summary>
        /// 关闭演示文稿，isQuit为true时退出没有其它演示文稿的PowerPoint
        /// </summary>
        public void DisposeOfficePowerPoint(bool isQuit)
        {
            CloseDocument();
            if (isQuit && PPTApplication != null)
            {
                PPTApplication.SlideShowEnd -= PPTApplication_SlideShowEnd;
                if (PPTApplication.Presentations.Count == 0)
                {
                    PPTApplication.Quit();
                }
                PPTApplication = null;
            }
        }

        private void StartShow()
        {
            showWindow = PowerPointDocument.SlideShowSettings.Run();
            if (editSlideIndex > 1)
            {
                showWindow.View.GotoSlide(editSlideIndex);
            }
        }

        private void CloseDocument()
        {
            if (PowerPointDocument == null)
            {
                return;
            }
            try
            {
                PowerPointDocument.Close();
            }
            catch (Exception ex)
            {
                FenmeNo.Logger.TestLog.WriteLogAndRow(ex.ToString(), "private void CloseDocument()");
            }
            PowerPointDocument = null;
            showWindow = null;
            SetSlideImage(null, string.Empty);
        }

        /// <summary>
        /// Shows the slide the show stands on, or the slide of the slide view.
        /// </summary>
        private void ShowCurrentSlide()
        {
            if (PowerPointDocument == null || PowerPointDocument.Slides.Count == 0)
            {
                SetSlideImage(null, string.Empty);
                return;
            }
            Slide slide = showWindow != null ? showWindow.View.Slide : PowerPointDocument.Slides[editSlideIndex];
            string imagePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            slide.Export(imagePath, "png", 0, 0);
            Image image = Image.FromStream(new MemoryStream(File.ReadAllBytes(imagePath)));
            File.Delete(imagePath);
            SetSlideImage(image, string.Format("幻灯片 {0} / {1}", slide.SlideIndex, PowerPointDocument.Slides.Count));
        }

        private void SetSlideImage(Image image, string text)
        {
            Image old = slideView.Image;
            slideView.Image = image;
            slideView.BackColor = showWindow != null ? Color.Black : BackColor;
            slideLabel.Text = text;
            if (old != null)
            {
                old.Dispose();
            }
        }

        private void PPTApplication_SlideShowEnd(Presentation Pres)
        {
            if (Pres != PowerPointDocument)
            {
                return;
            }
            showWindow = null;
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(ShowCurrentSlide));
            }
            else
            {
                ShowCurrentSlide();
            }
            if (PresentationSlideShowEnd != null)
            {
                PresentationSlideShowEnd(this, EventArgs.Empty);
            }
        }

        private void slideView_MouseClick(object sender, MouseEventArgs e)
        {
            if (showWindow == null || !isMouseHookEnabled)
            {
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                showWindow.View.Next();
            }
            else if (e.Button == MouseButtons.Right)
            {
                showWindow.View.Previous();
            }
            if (showWindow != null)
            {
                ShowCurrentSlide();
            }
        }

        private void slideView_DoubleClick(object sender, EventArgs e)
        {
            if (IsEnableShowing && showWindow == null && PowerPointDocument != null && PowerPointDocument.Slides.Count > 0)
            {
                StartShow();
                ShowCurrentSlide();
            }
        }

        private void InitializeComponent()
        {
            this.slideView = new System.Windows.Forms.PictureBox();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.slideLabel = new System.Windows.Forms.ToolStripStatusLabel();
            ((System.ComponentModel.ISupportInitialize)(this.slideView)).BeginInit();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            this.slideView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.slideView.Name = "slideView";
            this.slideView.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.slideView.TabStop = false;
            this.slideView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.slideView_MouseClick);
            this.slideView.DoubleClick += new System.EventHandler(this.slideView_DoubleClick);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.slideLabel });
            this.statusStrip.Name = "statusStrip";
            this.slideLabel.Name = "slideLabel";
            this.Controls.Add(this.slideView);
            this.Controls.Add(this.statusStrip);
            this.Name = "PowerPointEditorPanel";
            this.Size = new System.Drawing.Size(800, 473);
            ((System.ComponentModel.ISupportInitialize)(this.slideView)).EndInit();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
