/*
 * Shows examination statistics pages in an ExaminationServiceForm. OpenAs and Close coordinate
 * through two ManualResetEvents: each waits on the other's event, resets its own, and sets it
 * again in finally, so each waits until any running call of the other has finished. Both also take
 * the sync lock. OpenAs either opens one user's answer directly, or builds a url from the
 * statistics service and hands it to LoadPageAction, which shows the form on the host UI thread.
 */
using System;
using System.Text;
using System.Windows.Forms;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Preview.Pages.Forms;
using TraceBoard.Internationality;
using TRACEBoard.Logger;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 统计服务预览页  (考试)
    /// </summary>
    public class ExaminationStatisticsServicePage : PreviewPageBase<ExaminationServiceForm>
    {
        /// <summary>
        /// Taken from the facade once, at construction; it supplies every url used by OpenAs.
        /// </summary>
        private IStatisticsServiceActivity _service;
       
        private object sync = new object();
        /// <summary>
        /// Both events start signalled, so the first OpenAs or Close does not block.
        /// </summary>
        private System.Threading.ManualResetEvent manualClose = new System.Threading.ManualResetEvent(true);
        private System.Threading.ManualResetEvent manualOpen = new System.Threading.ManualResetEvent(true);
        public ExaminationStatisticsServicePage(IPreviewActivity activity)
            : base(activity)
        {
            _service = ClassroomFacade.Instance.StatisticsService;
        }

        public override PreviewType PreviewType
        {
            get { return PreviewType.ExaminationService; }
        }

        public override void OpenAs(bool exclusive, params object[] args)
        {
            manualClose.WaitOne();
            manualOpen.Reset();
            try
            {
                lock (sync)
                {
                    Action action = null;
                    string paperId = string.Empty;
                    StatisticsServicePageType pageType = StatisticsServicePageType.SPChart;
                    UserQuestionOption op = null;
                    string url = string.Empty;
                    // Two arguments mean [0] paper id and [1] page type.
                    if (args.Length == 2)
                    {
                        paperId = (string)args[0];
                        pageType = (StatisticsServicePageType)args[1];
                        url = _service.GetUrl(paperId, pageType, "");
                    }
                    else if (args.Length == 3)
                    {
                        paperId = (string)args[0];
                        op = (UserQuestionOption)args[1];
                        pageType = (StatisticsServicePageType)args[2];
                        TRACEBoard.Logger.Logger.Instance.Debug("ExaminationStatisticsServicePage::OpenAs, paperId={0}, op.UserId={1}, op.QuestionId={2}, pageType={3}", paperId, op.UserId, op.QuestionId, pageType);
                        // With a question id, the method returns here without loading a url. If
                        // the user id is also empty, nothing is opened. Without a question id, it
                        // falls through to a url for the whole paper.
                        if (!string.IsNullOrEmpty(op.QuestionId))
                        {
                            if (!string.IsNullOrEmpty(op.UserId))
                            {
                                action = () =>
                                {
                                    if (this.Page == null)
                                    {
                                        this.Page = new ExaminationServiceForm();
                                    }
                                    this.Page.OpenUserAnswer(op.UserId, paperId, op.QuestionId, op.OptionKey);
                                };
                                // An already visible form gets the answer directly. Otherwise
                                // Start runs the action, which creates the form if there is none.
                                if (this.Page != null && this.Page.Visible)
                                {
                                    this.Page.OpenUserAnswer(op.UserId, paperId, op.QuestionId, op.OptionKey);
                                }
                                else
                                {
                                    this.Start(action);
                                }
                            }
                            return;
                        }
                        url = _service.GetUrl(paperId, pageType, "");
                    }
                    else
                    {
                        // Any other argument count shows a message and returns; finally still
                        // signals manualOpen.
                        this.Activity.Host.ShowMessage(ResourceCulture.Instance.GetString("preview_message_004"), ToolTipIcon.Info);
                        return;
                    }

                    LoadPageAction(exclusive, url, paperId, pageType);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so callers never see an open failure.
                TRACEBoard.Logger.Logger.Instance.Error("ExaminationStatisticsServicePage::OpenAs failed: {0}", e);
            }
            finally
            {
                manualOpen.Set();
            }
        }

        public override void Close(bool hideOnly)
        {
            manualOpen.WaitOne();
            manualClose.Reset();
            try
            {
                // The form is torn down only when the base context is set. Order: dispose the
                // browser, exit the context thread, dispose, close, then null Page so the next
                // open creates a new form.
                if (this.context != null)
                {
                    try
                    {
                        if (Page != null)
                        {
                            lock (sync)
                            {
                                this.Page.DisposeBrowser();
                                context.ExitThread();
                                Page.Dispose();
                                Page.Close();
                                Page = null;
                            }
                        }
                    }
                    catch(Exception e )
                    { }
                }
            }
            catch
            {

            }
            finally
            {
                manualClose.Set();
            }
        }

        /// <summary>
        /// Posted with BeginInvoke, so the sync lock taken inside is acquired on the host thread
        /// after OpenAs has released its own.
        /// </summary>
        private void LoadPageAction(bool exclusive, string url, string paperId, StatisticsServicePageType pageType)
        {
            Activity.Host.BeginInvoke(new MethodInvoker(() =>
            {
                lock (sync)
                {
                    // A visible form is reused and simply navigated; a missing or hidden one is
                    // replaced.
                    if (Page == null || !Page.Visible)
                    {
                        this.Page = new ExaminationServiceForm();                        
                    }
                    Page.SetPrimaryScreenIndex(this.ScreenIndex);
                    this.Page.ShowClosedButton();
                    Page.Navigate(url, paperId, pageType);
                    this.Page.Show();
                    if (this.Page.isReLayout)
                    {
                        this.Page.ReLaout();
                    }
                    this.Page.Activate();
                }
                // The base open runs outside the lock, with null arguments.
                base.OpenAs(exclusive,null);
            }), null);
        }
    }
}
