/*
 * Shows a countdown in a DownCountForm on the host's UI thread. The count restarts at 5 on every
 * open.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Reactive.Linq;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Preview.Native;
using TraceBoard.Models.Preview.Pages.Forms;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 倒计时预览页
    /// </summary>
    public class DownCountPreviewPage : PreviewPageBase<DownCountForm>
    {
        /// <summary>
        /// 倒计时预览页构造方法
        /// </summary>
        /// <param name="activity"></param>
        public DownCountPreviewPage(IPreviewActivity activity)
            : base(activity)
        {
        }

        /// <summary>
        /// 预览的类型
        /// </summary>
        public override PreviewType PreviewType
        {
            get { return PreviewType.Countdown; }
        }

        /// <summary>
        /// 打开倒计时窗体
        /// </summary>
        /// <param name="exclusive"></param>
        /// <param name="args"></param>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            object host = Activity.Host;
            ((ISynchronizeInvoke)host).BeginInvoke(new MethodInvoker(
                   () =>
                   {
                       // A disposed form, such as one the user has closed, is replaced. A live
                       // form is reused and restarts its count.
                       if (Page == null || Page.IsDisposed)
                       {
                           Page = new DownCountForm();
                       }
                       // The count is always 5 whatever args holds. It starts before Show, and the
                       // base OpenAs runs last.
                       Page.ShowDownCount(5);
                       Page.Show();
                       base.OpenAs(exclusive, args);
                   }), null);
        }

        private void Page_FormClosed(object sender, FormClosedEventArgs e)
        {
            OnClosed(this, null);
        }
    }
}
