/*
 * Shows homework statistics in one reused StatisticsForm. OpenAs fills the form with the whole
 * assignment's summary; Next then switches it to one item's detail or to a student's image. All
 * form work is queued to the UI thread through Host.BeginInvoke.
 */
using System.Windows.Forms;
using TraceBoard.Models.Activities;
using TRACEBoard.Logger;
using TraceBoard.Models.Preview.Pages;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 作业统计预览页
    /// </summary>
    public class HomeworkStatisticsPreviewPage : PreviewPageBase<StatisticsForm>
    {
        /// <summary>
        /// 异步锁对象
        /// </summary>
        private object sync = new object();

        /// <summary>
        /// 初始化作业统计预览页
        /// </summary>
        /// <param name="activity"></param>
        public HomeworkStatisticsPreviewPage(IPreviewActivity activity)
            : base(activity)
        {

        }

        /// <summary>
        /// 预览页类型
        /// </summary>
        public override PreviewType PreviewType
        {
            get
            {
                return PreviewType.HomeworkStatistics;
            }
        }



        /// <summary>
        /// 预览控件以阻塞方式打开
        /// </summary>
        /// <param name="args"></param>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            Host.BeginInvoke(new MethodInvoker(() =>
            {
                lock (sync)
                {
                    if (this.Page == null)
                        this.Page = new StatisticsForm();                   

                    if (!Page.Visible)
                        Page.Show();

                    // args is read when the queued work runs, so args[0] must be a
                    // HomeworkStatistic then; the form is activated only after its content is set.
                    Page.HomeworkStatistics((TraceBoard.Models.Objects.HomeworkStatistic)args[0]);
                    Page.Activate();

                    base.OpenAs(exclusive, args);
                };
            }), null);
        }

        /// <summary>
        /// 跳转到指定页
        /// </summary>
        public override void Next(int rpage, object data)
        {
            Host.BeginInvoke(new MethodInvoker(() =>
            {
                // Next creates the form itself if needed, so it works even before any OpenAs,
                // though no summary is loaded then.
                if (this.Page == null)
                    this.Page = new StatisticsForm();

                if (!Page.Visible)
                    Page.Show();

                // rpage 1 shows the detail for the string key in data and rpage 2 a student image
                // for it; any other value only makes the form visible.
                if (rpage == 1)
                    Page.HomeworkSingleStatistics((string)data);
                else
                    if (rpage == 2)
                        Page.HomeworkShowStudentImage((string)data);
            }), null);
        }


    }
}
