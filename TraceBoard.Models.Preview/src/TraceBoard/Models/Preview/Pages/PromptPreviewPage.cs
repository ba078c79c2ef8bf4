/*
 * Shows a prompt text in a topmost PromptForm23 and hides it after a delay. OpenAs starts a
 * background task with Observable.Start, and that task queues the form work on the host's UI
 * thread. The task then sleeps on its own thread for the delay and calls Close(true).
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Reactive.Linq;
using System.Threading;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Preview.Native;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 提示内容预览页
    /// </summary>
    public class PromptPreviewPage : PreviewPageBase<PromptForm23>
    {
        /// <summary>
        /// 提示内容预览页构造方法
        /// </summary>
        /// <param name="activity"></param>
        public PromptPreviewPage(IPreviewActivity activity)
            : base(activity)
        {
        }

        /// <summary>
        /// 预览的类型
        /// </summary>
        public override PreviewType PreviewType
        {
            get { return PreviewType.Prompt; }
        }

        /// <summary>
        /// 打开提示内内容窗体
        /// 0:StudentRequest 1:延时消失的时间(单位是s)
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
                               Page = new PromptForm23();
                               // The font size from args[2] is applied only when the form is first
                               // created and exactly three args are passed. Later opens keep the
                               // earlier size.
                               if (args.Length == 3)
                               {
                                   int size = (int)args[2];
                                   Page.SetFontSize(size);
                               }
                           }
                           // TopLevel and TopMost are set on every open so the prompt stays above
                           // the other windows.
                           Page.TopLevel = true;
                           Page.TopMost = true;
                           Page.Show();
                           Page.ShowRequestString((string)args[0]);
                       }), null);
                
                // The delay in seconds comes from args[1] and defaults to 5; for example, args {
                // text, 3 } hides after 3000 ms. Each OpenAs schedules its own Close(true), so
                // overlapping prompts are hidden when the earliest delay ends.
                int seconds = 5;
                if (args.Length >= 2)
                {
                    seconds = (int)args[1];
                }
                Thread.Sleep(seconds * 1000);
                Close(true);
            });

        }
    }
}
