/*
 * Shows the check-in form RecordForm on the host's UI thread and keeps its placement in step
 * with the page's screen. OpenAs passes the object[] from args[1] to the form. The
 * ScreenIndexChanged handler relocates a form that already exists.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Preview.Native;
using TraceBoard.Models.Preview.Pages.Forms;
using TRACEBoard.Logger;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 签到预览页
    /// </summary>
    public class RecordPreviewPage : PreviewPageBase<RecordForm>
    {
        /// <summary>
        /// 签到预览页构造方法
        /// </summary>
        /// <param name="activity"></param>
        public RecordPreviewPage(IPreviewActivity activity)
            : base(activity)
        {
            this.ScreenIndexChanged += RecordPreviewPage_ScreenIndexChanged;
        }

        /// <summary>
        /// 预览的类型
        /// </summary>
        public override PreviewType PreviewType
        {
            get { return PreviewType.RecordPage; }
        }

        /// <summary>
        /// 打开签到窗体
        /// 0:MachingPath,1:MachinList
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
                       Page = new RecordForm();
                   }

                   // args[1] is used only if it is an object[]. With a single argument or a
                   // different type, SetContent receives null.
                   object[] temp = null;
                   if (args.Length >= 2)
                   {
                       temp = args[1] as object[];
                   }
                   Page.SetContent(temp);
                   // ScreenIndex is set after the content and before Show. An already visible form
                   // is only reactivated.
                   Page.ScreenIndex = ScreenIndex;
                   if (!Page.Visible)
                   {
                       Page.Show();
                   }
                   Page.Activate();
                   base.OpenAs(exclusive, args);
               }), null);
        }

        /// <summary>
        /// Has no effect until a form exists. A screen change before the first open reaches the
        /// form only when OpenAs copies ScreenIndex.
        /// </summary>
        private void RecordPreviewPage_ScreenIndexChanged(object sender, ScreenEventArgs e)
        {
            if (Page != null)
            {
                Page.ScreenIndexChangeLocation(ScreenIndex);
            }
        }
    }
}
