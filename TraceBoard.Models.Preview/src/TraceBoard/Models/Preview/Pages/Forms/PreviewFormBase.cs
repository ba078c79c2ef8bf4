/*
 * A borderless form that stays out of the taskbar, keeps a close picture in its lower-left corner
 * and moves itself to cover a screen chosen by index. Every Resize runs the same placement rule,
 * so the button follows the form when a screen change resizes it. ChangeScreen moves the form on
 * the calling thread. ScreenIndexChangeLocation queues the same steps with BeginInvoke.
 * SetPrimaryScreenIndex only records the index.
 */
namespace TraceBoard.Models.Preview.Pages.Forms
{
    using Native;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// 统一预览窗口对象，当前主要包括：
    /// 图片预览、主观题答案预览、学生屏幕预览：扩展普通窗口功能
    /// 指定窗口位于某个屏幕上
    /// 点击关闭按钮关闭窗口
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class PreviewFormBase : Form
    {
        /// <summary>
        /// 所在屏幕
        /// </summary>
        public int ScreenIndex { get; set; }

        protected bool IsExclusive = false;

        private System.ComponentModel.IContainer components = null;
        public System.Windows.Forms.PictureBox btnClose;

        public PreviewFormBase()
        { 
            InitializeComponent();

            // Placement is tied to Resize so the close button is repositioned whenever
            // ChangeScreen or DesktopBounds changes the form's height.
            this.Resize += new EventHandler(PreviewFormBase_Resize);
            ShowInTaskbar = false;
            // The property is virtual, so a subclass can return false and the Resize handler will
            // then hide the button.
            IsDisplayCloseButton = true;
            this.FormClosed += new FormClosedEventHandler(PreviewFormBase_FormClosed);
        }

        void PreviewFormBase_FormClosed(object sender, FormClosedEventArgs e)
        { 
        }

        /// <summary>
        /// 窗口是否显示关闭按钮
        /// 用于屏幕预览分享窗口
        /// </summary>
        public virtual bool IsDisplayCloseButton { get; set; }

        /// <summary>
        /// 立即显示关闭按钮
        /// </summary>
        public void ShowClosedButton()
        {
            // The handler ignores its arguments, so passing null just applies the placement rule
            // now instead of waiting for a resize.
            PreviewFormBase_Resize(this, null);
        }

        protected override void OnShown(EventArgs e)
        {
            // TopMost is cleared before Shown is raised, and Activate still brings the window
            // forward and gives it focus without keeping it above other windows.
            this.TopMost = false;
            base.OnShown(e);
            this.Activate();
        }

        /// <summary>
        /// 窗口大小改变时关闭按钮同步显示
        /// 不支持对窗口最小化后，重新窗口化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PreviewFormBase_Resize(object sender, EventArgs e)
        {
            if (IsDisplayCloseButton)
            {
                // Only a button that the false branch hid is shown again; forms that hide the
                // button themselves keep it hidden.
                if (closeHiddenByFlag)
                {
                    btnClose.Visible = true;
                    closeHiddenByFlag = false;
                }
                btnClose.Left = 5;
                // Height is the whole borderless form, so on a form 1080 pixels high with a
                // 32-pixel icon, Top = 1080 - 32 - 5 = 1043.
                btnClose.Top = this.Height - btnClose.Height - 5;
                // Without this the docked content panels of subclasses would be drawn over the
                // button.
                btnClose.BringToFront();
            }
            else
            {
                // The true branch makes the button visible again, so a button hidden here returns
                // once the flag is set back to true.
                btnClose.Visible = false;
                closeHiddenByFlag = true;
            }
        }

        private bool closeHiddenByFlag;

        private void btnClose_Click(object sender, EventArgs e)
        {
        }

        public void ScreenIndexChangeLocation(int screenIndex)
        {
            // BeginInvoke returns at once and runs the move later on the thread that owns the
            // form, which needs the window handle to exist.
            this.BeginInvoke(new MethodInvoker(()=>
                {
                    this.Location = ClassroomFacade.Instance.Preview.GetScreen(screenIndex).Bounds.Location;
                    this.DesktopLocation = ClassroomFacade.Instance.Preview.GetScreen(screenIndex).Bounds.Location;
                    // DesktopBounds sets both position and size to the full screen bounds, not the
                    // working area.
                    this.DesktopBounds = ClassroomFacade.Instance.Preview.GetScreen(screenIndex).Bounds;
                    this.ScreenIndex = screenIndex;
                    this.Activate();
                }));
        }
        public virtual void ChangeScreen(int screenIndex)
        {
            TRACEBoard.Logger.Logger.Instance.Debug("PreviewFormBase::ChangeScreen, screen={0}", screenIndex);
            //适应Win8等高分辨系统做调整
            //Screen bounds 可能会被主内容调整成把任务栏减去屏幕高度的大小
            System.Windows.Forms.Screen screen = ClassroomFacade.Instance.Preview.GetScreen(screenIndex);
            // These are the same steps as ScreenIndexChangeLocation, run directly, so the caller
            // must already be on the form's thread.
            this.Location = screen.Bounds.Location;
            this.DesktopLocation = screen.Bounds.Location;
            this.DesktopBounds = screen.Bounds;
            this.ScreenIndex = screenIndex;
            this.Activate();
        }

        public virtual void SetPrimaryScreenIndex(int screenIndex)
        {
            // This only records the index and does not move the form.
            this.ScreenIndex = screenIndex;
        }

        private void btnClose_Click_1(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnClose_Click_2(object sender, EventArgs e)
        {
            // This is the handler wired to the close picture's Click.
            this.Close();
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
        /// The close picture's design-time Location is replaced by the Resize handler, and AutoSize
        /// lets the picture take the size of its image.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnClose = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.BackColor = Color.Transparent;
            this.btnClose.Image = PreviewResource.X_close_32px_1180729_easyicon_net;
            this.btnClose.Location = new Point(126, 115);
            this.btnClose.Margin = new Padding(2);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(32, 32);
            this.btnClose.SizeMode = PictureBoxSizeMode.AutoSize;
            this.btnClose.TabIndex = 2;
            this.btnClose.TabStop = false;
            this.btnClose.Click += new EventHandler(this.btnClose_Click_2);
            // 
            // PreviewFormBase
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 262);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "PreviewFormBase";
            this.Text = "PreviewFormBase";
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
