/*
 * Runs the random student pick animation in a TimelyTestRandom form. OpenAs shows the form and
 * starts the animation, OnStop lets outside code end it, and Close stops it and hides the form for
 * later reuse.
 */
using System;
using System.Windows.Forms;
using TRACEBoard.Logger;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Preview.Pages.Forms.V25;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 随机点名页面
    /// </summary>
    public class TimelyTestRandomPage : PreviewPageBase<TimelyTestRandom>
    {
        private object sync = new object();

        public TimelyTestRandomPage(IPreviewActivity activity)
            : base(activity)
        {

        }

        public override PreviewType PreviewType
        {
            get
            {
                return PreviewType.TimelyTestRandom;
            }
        }

        public override void OpenAs(bool exclusive, params object[] args)
        {
            Host.BeginInvoke(new MethodInvoker(() =>
            {
                // A disposed form cannot be shown again, so a new one replaces it; otherwise the
                // same form is reused.
                if (this.Page == null || this.Page.IsDisposed)
                    this.Page = new TraceBoard.Models.Preview.Pages.Forms.V25.TimelyTestRandom();

                this.Page.Show();
                this.Page.OnShow();
            }), null);
        }

        /// <summary>
        /// 外部触发的结束动画
        /// </summary>
        /// <param name="par"></param>
        public void OnStop(string par)
        {
            // A stop that arrives while the form was never opened or is hidden is ignored.
            if (this.Page != null && this.Page.Visible)
            {
                this.Page.OnStop();
            }
        }

        public override void Close(bool hideOnly)
        {
            try
            {
                if (this.Page != null)
                {
                    lock (this.sync)
                    {
                        // The lock covers only the queuing; CloseRand and Hide run later on the UI
                        // thread, and the form is hidden rather than disposed, so the next OpenAs
                        // reuses it.
                        Host.BeginInvoke(new MethodInvoker(() =>
                        {
                            this.Page.CloseRand();
                            this.Page.Hide();
                        }), null);
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is logged, so an exception while queuing does not reach the
                // caller.
                Logger.Instance.Error(e.Message);
            }
        }
    }
}
