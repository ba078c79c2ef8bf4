/*
 * Shows a timed-question prompt with an image for five seconds and then closes it. OpenAs starts a
 * background task that queues the form work onto the UI thread, waits on its own thread and then
 * calls Close, so the caller returns at once.
 */
using System.Windows.Forms;
using TraceBoard.Models.Activities;
using TRACEBoard.Logger;
using TraceBoard.Models.Preview.Pages;
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 限时提问统计响应器
    /// </summary>
    public class TimelyQuestionStatisticsPreviewPage : PreviewPageBase<PromptForm>
    {
        /// <summary>
        /// 异步锁对象
        /// </summary>
        private object sync = new object();

        /// <summary>
        /// 打开次数
        /// </summary>
        private int openCount;

        /// <summary>
        /// 初始化限时提问统计响应器
        /// </summary>
        /// <param name="activity"></param>
        public TimelyQuestionStatisticsPreviewPage(IPreviewActivity activity)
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
                return PreviewType.TimelyQuestionStatistics;
            }
        }

        /// <summary>
        /// 预览控件以阻塞方式打开
        /// </summary>
        /// <param name="args"></param>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            // Observable.Start runs this action on a background scheduler, so the sleep never
            // blocks the UI thread or the caller.
            int ticket = System.Threading.Interlocked.Increment(ref openCount);
            System.Reactive.Linq.Observable.Start(() =>
            {

                this.Host.BeginInvoke(new MethodInvoker(() =>
                {
                    lock (sync)
                    {
                        if (this.Page == null)
                            this.Page = new PromptForm();

                        this.Page.Show();
                        // args[0] must be a string and args[1] a double, or the unboxing cast
                        // throws on the UI thread.
                        this.Page.ShowRequestWithImage((string)args[0], (double)args[1]);
                        this.Page.Activate();
                        base.OpenAs(exclusive, args);
                    };
                }), null);

                // The five seconds count from queuing, not from showing; each OpenAs starts its
                // own timer, and only the timer of the latest prompt closes it.
                System.Threading.Thread.Sleep(5 * 1000);
                if (System.Threading.Interlocked.CompareExchange(ref openCount, 0, 0) == ticket)
                    this.Close(false);
            });
        }



    }
}
