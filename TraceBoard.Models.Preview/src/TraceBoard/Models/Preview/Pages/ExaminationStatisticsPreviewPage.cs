/*
 * Shows exam statistics in a StatisticsForm on the host's UI thread. OpenAs shows the overall
 * statistics from an ExamintionStatistics, or an info message when none is given. Next then
 * switches the same form to one question's statistics (page 1) or to the students' answers for a
 * question (page 2). When the data is missing or the form reports that the exam can't go further,
 * Next closes the page and shows a message.
 */
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Reactive.Linq;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Preview.Native;
using TraceBoard.Models.Preview.Pages.Forms;
using System.Diagnostics;
using TraceBoard.Internationality;
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 统计页的预览页
    /// </summary>
	public class ExaminationStatisticsPreviewPage : PreviewPageBase<StatisticsForm>
    {
        /// <summary>
        /// Guards form creation and loading inside OpenAs's UI callback.
        /// </summary>
        object sync = new object();
        /// <summary>
        /// 统计页的预览页构造方法
        /// </summary>
        /// <param name="activity"></param>
        public ExaminationStatisticsPreviewPage(IPreviewActivity activity)
            : base(activity)
        {
        }

        /// <summary>
        /// 预览页类型
        /// </summary>
        public override PreviewType PreviewType
        {
            get { return PreviewType.ExaminationStatistics; }
        }

        /// <summary>
        /// 显示统计页面
        /// 0:ExamintionStatistics
        /// </summary>
        /// <param name="exclusive"></param>
        /// <param name="args"></param>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            // A null args[0] shows an info message through the host, and no form is created or
            // shown.
            if (args[0] == null)
            {
                this.Activity.Host.ShowMessage(ResourceCulture.Instance.GetString("preview_message_003"), ToolTipIcon.Info);
                return;
            }

            object host = Activity.Host;
            ((ISynchronizeInvoke)host).BeginInvoke(new MethodInvoker(
                () =>
                {
                    lock (sync)
                    {
                        // The form is created once and reused, so a second OpenAs refreshes the
                        // same window with the new statistics.
                        if (Page == null)
                        {
                            Page = new StatisticsForm();
                        }
                        if (!Page.Visible)
                        {
                            Page.Show();
                        }
                        Page.ShowIntegralStatistics((ExamintionStatistics)args[0]);
                        Page.Activate();
                        base.OpenAs(exclusive, args);
                    }
                }), null);

        }

        /// <summary>
        /// 停止当前或者翻页
        /// 页面对应的pagenum：
        /// 1针对某道题目展示统计数据，参数是该道题目的id，目前支持单选题、多选题
        /// 2针对某道题查看学生答题情况,参数是该道题目的id；
        /// </summary>
        /// <param name="rpage">1/2</param>
        /// <param name="data"></param>
        public override void Next(int rpage, object data)
        {
            object host = Activity.Host;
            ((ISynchronizeInvoke)host).BeginInvoke(new MethodInvoker(
                () =>
                {
                    // Next also creates and shows the form, even if OpenAs has never run.
                    if (Page == null)
                    {
                        Page = new StatisticsForm();
                    }
                    if (!Page.Visible)
                    {
                        Page.Show();
                    }
                    // Page 1 needs data to be the question id string, for example Next(1, "q3")
                    // for question q3. A null id closes the whole page and shows message 001. An
                    // rpage other than 1 or 2 only makes sure the form is shown.
                    if (rpage == 1)
                    {
                        if (data == null)
                        {
                            Close(false);
                            this.Activity.Host.ShowMessage(ResourceCulture.Instance.GetString("preview_message_001"), ToolTipIcon.Info);
                            return;
                        }
                        Page.ShowSingleQuentionStatistics((string)data);
                        return;
                    }
                    if (rpage == 2)
                    {
                        // Page 2 first asks the form whether the loaded exam allows this view; if
                        // not, the page is closed with the same message. Otherwise data is cast to
                        // string, so a non-string throws on the UI thread.
                        if (!Page.IsExamValidForNext())
                        {
                            Close(false);
                            this.Activity.Host.ShowMessage(ResourceCulture.Instance.GetString("preview_message_001"), ToolTipIcon.Info);
                            return;
                        }
                        Page.ShowStudentTable((string)data);
                        return;
                    }
                }), null);
        }
    }
}
