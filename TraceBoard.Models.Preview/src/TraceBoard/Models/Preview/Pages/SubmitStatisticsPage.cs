/*
 * Tracks task submissions in a SubmitStatisticsFormNew. OpenAs and Submit each start a background
 * task with Observable.Start that hops onto the host's UI thread, so callers return immediately.
 * OpenAs shows the form and, when arguments are given, fills it with the student list and a
 * message. Submit marks one student on the existing form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Preview.Native;
using TraceBoard.Models.Data;
using System.Diagnostics;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Preview.Pages.Forms;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 提交任务订阅窗体管理
    /// </summary>
    public class SubmitStatisticsPage : PreviewPageBase<SubmitStatisticsFormNew>
    {
        private readonly EventLoopScheduler _scheduler = new EventLoopScheduler();
        /// <summary>
        /// 页面预览类型
        /// </summary>
        public override PreviewType PreviewType
        {
            get { return PreviewType.SubmitStatisticsPage; }
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="activity"></param>
        public SubmitStatisticsPage(IPreviewActivity activity)
            : base(activity)
        {

        }

        /// <summary>
        /// 显示统计页面
        /// </summary>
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
                            Page = new SubmitStatisticsFormNew();
                        }
                        Page.Show();
                        Page.Activate();
                        // With no args the form is only shown and activated and keeps what it
                        // held. args[0] must be a List of User, and args[1], if present, becomes
                        // the message through ToString.
                        if (args.Length != 0)
                        {
                            List<Models.Data.User> list = (List<Models.Data.User>)args[0];
                            String _messages = string.Empty;
                            if (args.Length >= 2)
                            {
                                _messages = args[1].ToString();
                            }

                            Page.Init(list, _messages);
                        }
                    }), null);
            }, _scheduler);
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <param name="studentId"></param>
        public void Submit(string studentId)
        {
            Observable.Start(() =>
            {
                object host = Activity.Host;
                ((ISynchronizeInvoke)host).BeginInvoke(new MethodInvoker(
                    () =>
                    {
                        // A submission that arrives before the form exists is dropped. Both calls
                        // go through one ordered scheduler, so a Submit issued right after
                        // OpenAs reaches the UI thread after the form is created, and it is
                        // queued on the form behind the tiles that Init queues.
                        if (Page != null)
                        {
                            var form = Page;
                            form.BeginInvoke(new MethodInvoker(() => form.Submit(studentId)));
                        }
                    }), null);
            }, _scheduler);
        }
    }
}
