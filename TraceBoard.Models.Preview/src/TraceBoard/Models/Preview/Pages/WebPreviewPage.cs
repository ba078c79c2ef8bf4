/*
 * Opens a web page in one reused WebForm and keeps that form on the page's assigned screen. The
 * constructor subscribes to ScreenIndexChanged, so later screen moves reach the form; OpenAs loads
 * the URL and copies the current screen index before showing.
 */
using System.Diagnostics;
using System.Windows.Forms;
using TraceBoard.Models.Activities;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 浏览网页预览控制器
    /// </summary>
    public class WebPreviewPage : PreviewPageBase<WebForm>
    {
        /// <summary>
        /// 初始化浏览网页预览控制器
        /// </summary>
        /// <param name="activity"></param>
        public WebPreviewPage(IPreviewActivity activity)
            : base(activity)
        {
            this.ScreenIndexChanged += WebPreviewPage_ScreenIndexChanged;
        }

        /// <summary>
        /// 预览页类型
        /// </summary>
        public override PreviewType PreviewType
        {
            get
            {
                return PreviewType.WebPage;
            }
        }

        /// <summary>
        /// 指定预览方式以URL预览
        /// </summary>
        /// <param name="args">URL</param>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            // ReturnCourseware runs on the calling thread, before the form work is even queued.
            if (exclusive)
                Activity.ReturnCourseware();

            Host.BeginInvoke(new MethodInvoker(() =>
            {
                if (this.Page == null)
                    this.Page = new WebForm();

                // args[0] must be a string URL; it is set on every call, so a reused form loads
                // the new address.
                this.Page.SetUrl((string)args[0]);
                // Copying the index before Show places a new form on the current screen, even
                // after changes made while no form existed.
                this.Page.ScreenIndex = this.ScreenIndex;

                if (!Page.Visible)
                    Page.Show();

                Page.Activate();
                base.OpenAs(exclusive, args);
            }), null);
        }


        /// <summary>
        /// 屏幕索引变更处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebPreviewPage_ScreenIndexChanged(object sender, ScreenEventArgs e)
        {
            // With no form yet the change is skipped here; the next OpenAs copies the current
            // index instead.
            if (Page != null)
                Page.ScreenIndexChangeLocation(this.ScreenIndex);
        }
    }
}
