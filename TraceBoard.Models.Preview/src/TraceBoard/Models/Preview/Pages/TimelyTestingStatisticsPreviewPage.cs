/*
 * Shows timed-test statistics in one reused StatisticsForm. OpenAs creates or reuses the form,
 * shows the statistics for the question passed in and turns the courseware off; Next then switches
 * the same form to one item's detail. Both methods queue their work to the UI thread through
 * Host.BeginInvoke and take the sync lock inside it, so Next needs an earlier OpenAs.
 */
using System.Diagnostics;
using System.Windows.Forms;
using System.Text;
using TraceBoard.Models.Activities;
using TRACEBoard.Logger;
using TraceBoard.Models.Preview.Pages;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 限时测试统计预览页
    /// </summary>
    public class TimelyTestingStatisticsPreviewPage : PreviewPageBase<StatisticsForm>
    {
        /// <summary>
        /// 异步锁对象
        /// </summary>
        private object sync = new object();

        /// <summary>
        /// 初始化限时测试统计预览页
        /// </summary>
        /// <param name="activity"></param>
        public TimelyTestingStatisticsPreviewPage(IPreviewActivity activity)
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
                return PreviewType.TimelyTestingStatistics;
            }
        }


        /// <summary>
        /// 预览控件以阻塞方式打开
        /// </summary>
        /// <param name="args"></param>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            // The lambda reads args only when it runs on the UI thread, so args[0] must still be a
            // TestingQuestion then, or the cast throws there.
            Host.BeginInvoke(new MethodInvoker(() =>
            {
                lock (sync)
                {
                    if (this.Page == null)
                        this.Page = new StatisticsForm();                   

                    if (!Page.Visible)
                        Page.Show();

                    Page.BringToFront();
                    Page.Activate();
                    Page.ShowTimeTestStatistics((TraceBoard.Models.Objects.TestingQuestion)args[0]);

                    base.OpenAs(exclusive, args);
                    // Courseware is turned off only after the statistics are on screen, inside the
                    // same lock.
                    this.Activity.EnableCourseware(false);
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
                lock (sync)
                {
                    if (Page == null)
                    {
                        // With no form yet, a message is shown instead of creating an empty form.
                        Host.ShowMessage(Internationality.ResourceCulture.Instance.GetString("preview_message_005"), ToolTipIcon.Info);
                        return;
                    }

                    if (!Page.Visible)
                        Page.Show();

                    // Only page 1 has content, with data as the string key of the item; any other
                    // rpage just makes the form visible.
                    if (rpage == 1)
                    {
                        Page.ShowTimeSingleStatistics((string)data);
                    }
                };
            }), null);
        }


    }
}
