/*
 * Shows and removes a ProgressForm on the host's UI thread. OpenAs creates the form once and
 * subscribes to its FormClosed, so any close raises the page's Closed notification; it then
 * records args[0] and shows the form. Close(false) closes the form and drops the reference, so the
 * next OpenAs builds and subscribes a fresh one.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Preview.Pages.Forms;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 进度条页面
    /// </summary>
    public class ProgressPage : PreviewPageBase<ProgressForm>
    {
        /// <summary>
        /// 预览页的类型
        /// </summary>
        PreviewType _type;
        /// <summary>
        /// Guards the close-and-clear of Page inside the queued close callback.
        /// </summary>
        object sync = new object();
        /// <summary>
        /// 进度条页构造方法
        /// </summary>
        /// <param name="activity"></param>
        public ProgressPage(IPreviewActivity activity)
            : base(activity)
        {
        }

        /// <summary>
        /// 预览的类型
        /// </summary>
        public override PreviewType PreviewType
        {
            get { return PreviewType.ProgressHint; }
        }

        /// <summary>
        /// 关闭页面
        /// </summary>
        /// <param name="hideOnly"></param>
        public override void Close(bool hideOnly)
        {
            // With hideOnly true the method returns without touching the form.
            if (!hideOnly)
            {
                MethodInvoker invoker =
                   delegate
                   {
                       lock (sync)
                       {
                           if (Page != null)
                           {
                               Page.Close();
                           }
                           // Page is cleared even when it was already null, so the next OpenAs
                           // always creates a fresh form.
                           Page = null;
                       }
                   };
                object host = Activity.Host;
                ((ISynchronizeInvoke)host).BeginInvoke(invoker, null);
            }
        }

        /// <summary>
        /// 打开页面
        /// </summary>
        /// <param name="exclusive"></param>
        /// <param name="args"></param>
        public override void OpenAs(bool exclusive, params object[] args)
        {

            object host = Activity.Host;
            ((ISynchronizeInvoke)host).BeginInvoke(new MethodInvoker(
                () =>
                {
                    if (Page == null)
                    {
                        Page = new ProgressForm();
                        Page.FormClosed+=new FormClosedEventHandler(Page_FormClosed);
                    }
                    // args[0] must be a PreviewType. It is stored on every open, including when
                    // the form is reused.
                    _type = (PreviewType)args[0];
                    Page.Show();
                }), null);
        }

        /// <summary>
        /// Fires both when the user closes the window and after Close(false), so either path
        /// reports the page as closed.
        /// </summary>
        void Page_FormClosed(object sender, FormClosedEventArgs e)
        {
            OnClosed(this,null);
        }
    }
}
