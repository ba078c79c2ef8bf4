/*
 * Displays a praise ranking by handing a list of PriseRankListData to a single reused
 * PriseRankList form, all on the host's UI thread.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Preview.Pages.Forms.V25;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 排行榜页面
    /// </summary>
    public class PriseRankListPreviewPage : PreviewPageBase<PriseRankList>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PriseRankListPreviewPage(IPreviewActivity activity)
            : base(activity)
        {
        }

        /// <summary>
        /// 预览类型
        /// </summary>
        public override PreviewType PreviewType
        {
            get { return PreviewType.PriseRankList; }
        }

        /// <summary>
        /// 打开
        /// </summary>
        /// <param name="exclusive"></param>
        /// <param name="args">List\PriseRankListData></param>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            object host = Activity.Host;
            ((ISynchronizeInvoke)host).BeginInvoke(new MethodInvoker(
                () =>
                {                    
                    // The cast runs inside the queued lambda, so a wrong argument type throws on
                    // the UI thread, not to the caller of OpenAs. The form is shown before the
                    // data is loaded.
                    List<PriseRankListData> data = (List<PriseRankListData>)args[0];
                    if (Page == null)
                    {
                        Page = new PriseRankList();
                    }
                    Page.Show();
                    Page.LoadData(data);
                }), null);
        }
    }
}
