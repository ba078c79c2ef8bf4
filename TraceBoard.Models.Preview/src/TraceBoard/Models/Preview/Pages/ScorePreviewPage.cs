/*
 * Displays a score in ScoreForm23 for five seconds. OpenAs runs on a background task from
 * Observable.Start and queues the form update on the host's UI thread. It then sleeps five seconds
 * and calls Close(true).
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Reactive.Linq;
using System.Threading;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Preview.Native;
using TraceBoard.Models.Preview.Pages.Forms.V23;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 评分预览页
    /// </summary>
    public class ScorePreviewPage : PreviewPageBase<ScoreForm23>
    {
        /// <summary>
        /// 评分预览页构造方法
        /// </summary>
        /// <param name="activity"></param>
        public ScorePreviewPage(IPreviewActivity activity)
            : base(activity)
        {
        }

        /// <summary>
        /// 预览的类型
        /// </summary>
        public override PreviewType PreviewType
        {
            get { return PreviewType.ScorePage; }
        }

        /// <summary>
        /// 打开评分窗体，5秒后自动关闭
        /// 0:scoreType,1:分值,2:User(可选)
        /// </summary>
        /// <param name="exclusive"></param>
        /// <param name="args"></param>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            Observable.Start(() =>
            {
                object host = Activity.Host;
                ((ISynchronizeInvoke)host).BeginInvoke(new MethodInvoker(
                       () =>
                       {
                           if (Page == null)
                           {
                               Page = new ScoreForm23();
                           }
                           // Three args pass args[2] as a User along with the score type and
                           // value, and two args pass only the type and value. Any other count
                           // leaves the form untouched but still closes the page after the delay.
                           if (args.Length == 3)
                           {
                               Page.ShowScore((string)args[0], (int)args[1], (Models.Data.User)args[2]);
                               return;
                           }
                           if (args.Length == 2)
                           {
                               Page.ShowScore((string)args[0], (int)args[1]);
                           }
                       }), null);

                // The delay is fixed at five seconds and blocks a pool thread, not the UI thread.
                // Each call schedules its own Close.
                int seconds = 5;
                Thread.Sleep(seconds * 1000);
                Close(true);
            });

        }
    }
}
