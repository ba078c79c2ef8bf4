/*
 * Mirrors one student's tablet screen on the teacher's display. OpenAs tells any previous student
 * to end sharing, registers the new student's IP with the view service as this IScreenViewPage,
 * and starts a one-second timer. If ShowPage does not arrive more than five seconds after that,
 * the timer schedules Remove, which hides the page two seconds later if the same IP is still
 * current. ShowPage creates the form and UpdatePage draws each image into it. When the form hides
 * or closes, the student and teacher are notified, and on screen 0 courseware is disabled while
 * mirroring and re-enabled afterwards.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reactive.Linq;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Enums;
using TRACEBoard.Logger;
using TraceBoard.Core.Interfaces;
using TraceBoard.Core;
using System.Timers;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 学生平板屏幕预览(服务端用到的页面)
    /// </summary>
    public class ScreenPreviewPage : PreviewPageBase<ScreenViewForm>, IScreenViewPage
    {
        /// <summary>
        /// Student being mirrored. It is volatile because it is read and cleared from the UI
        /// thread, the timer thread and pool threads.
        /// </summary>
        private volatile Data.User _user;
        private IScreenViewService _service;

        /// <summary>
        /// Set to false by OpenAs and to true by SendClosingState. While it is true, ShowPage
        /// ignores all calls.
        /// </summary>
        private bool _isFormClosed;
        private object sync = new object();
        private object syncCreateForm = new object();
        /// <summary>
        /// IP of the current student. ShowPage and Remove compare against it so that calls for an
        /// earlier student are dropped.
        /// </summary>
        private volatile string _currentIp = "";
        /// <summary>
        /// Time of the last OpenAs, ShowPage or UpdatePage. The timer measures the silence from
        /// this value.
        /// </summary>
        private DateTime _lastRereshTime = DateTime.Now;

        /// <summary>
        /// Ticks every 1000 ms and keeps ticking until it is stopped, since AutoReset stays at its
        /// default of true.
        /// </summary>
        private System.Timers.Timer _timer = new System.Timers.Timer(1000);


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="activity">activity实现类</param>
        public ScreenPreviewPage(IPreviewActivity activity)
            : base(activity)
        {
            _timer.Elapsed += _timer_Elapsed;
            _service = TraceBoard.Core.JApplication.Current.ViewService;
        }

        void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a pool thread. Example: after an open at t=0 with no ShowPage, the ticks at
            // 1 to 5 s pass, and the tick near 6 s sees 6 > 5, stops the timer and calls Remove
            // with the IP current at that moment.
            var ts = DateTime.Now - _lastRereshTime;
            Logger.Instance.Debug("ScreenPreviewPage: Timer-Seconds:{0}", ts.TotalSeconds);
            if (ts.TotalSeconds > 5)
            { 
                _timer.Stop();
                Remove(_currentIp);
            }
        }

        #region PreviewPageBase<ScreenViewForm>成员
        /// <summary>
        /// PreviewType
        /// </summary>
        public override PreviewType PreviewType
        {
            get { return PreviewType.ScreenView; }
        }

        /// <summary>
        /// 打开屏幕预览，登记当前学生
        /// 0:User
        /// </summary>
        /// <param name="exclusive"></param>
        /// <param name="args"></param>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            Logger.Instance.Debug("ScreenPreviewPage::OpenAs");
            // Reset so that ShowPage accepts calls for the new student.
            _isFormClosed = false;
            //通知上一个连接关闭窗体
            if(_user!=null)
            {
                // The previous student is told to end screen sharing, with no payload, before
                // being replaced.
                TraceBoard.Core.JApplication.Current.JServer.SendTo(_user.ConnectionId , 
                    (int)ResponseCommandType.EndChangeScreen,null);
            }            
            _user = (Data.User)args[0];
            _currentIp = _user.IpAddress;
            _service.Registry(_currentIp,this);   

            // The five-second watch starts from this open.
            _lastRereshTime = DateTime.Now;
            _timer.Start();
        }

        void Page_FormClosed(object sender, FormClosedEventArgs e)
        {
            SendClosingState();
        }

        /// <summary>
        /// dispose
        /// </summary>
        /// <param name="hideOnly"></param>
        public override void Close(bool hideOnly)
        {
            Logger.Instance.Debug("ScreenPreviewPage::Close");
            // _user is cleared first, so a SendClosingState triggered afterwards by the form's
            // events sends nothing to the student or the teacher.
            _user = null;
            _timer.Stop();
            base.Close(hideOnly);
        }

        /// <summary>
        /// 移除屏幕预览
        /// </summary>
        /// <param name="ip"></param>
        private void Remove(string ip)
        {
            Observable.Start(
                () =>
                {
                    // The two-second wait runs on a pool thread. If OpenAs has switched to another
                    // IP in the meantime, the close is skipped.
                    System.Threading.Thread.Sleep(2000);
                    try
                    {
                        Logger.Instance.Debug("ScreenPreviewPage::Remove({0})", ip);
                        if (_currentIp == ip)
                        {
                            Close(true);
                        }
                    }
                    catch(Exception e)
                    {
                        Logger.Instance.Error(e.ToString());
                    }
                });
        }
        /// <summary>
        /// 发送屏幕预览关闭状态
        /// </summary>
        private void SendClosingState()
        {
            // Marking the page closed first makes ShowPage ignore late calls for this session.
            _isFormClosed = true;
            _timer.Stop();
            Logger.Instance.Debug("ScreenPreviewPage::SendClosingState:ResponseCommandType.EndChangeScreen(Student)");
            if(_user != null)
            {
                TraceBoard.Core.JApplication.Current.JServer.SendTo(_user.ConnectionId,
                    (int)ResponseCommandType.EndChangeScreen,null);
            }           

            // The teacher is told with type 2, the page's ScreenIndex and the student's UserId.
            // Nothing is sent if either the teacher or the student is missing.
            Data.User teacher = ClassroomFacade.Instance.ClassRoom.Teacher;
            if (teacher != null && _user != null)
            {
                Logger.Instance.Debug("ScreenPreviewPage::SendClosingState:ResponseCommandType.CloseWindowFromService(Teacher)");
                TraceBoard.Core.JApplication.Current.JServer.SendTo(teacher.ConnectionId,
                    (int)ResponseCommandType.CloseWindowFromService,new { ptype = 2, pscreenindex = ScreenIndex, pstudentid = _user.UserId });
            }
        }
        #endregion

        #region IScreenViewPage 成员

        /// <summary>
        /// 展示页面
        /// </summary>
        public void ShowPage(string ip)
        {
            Logger.Instance.Debug("ScreenPreviewPage::ShowPage, _currentId:{0}, ip={1}", _currentIp, ip);
            // Drops calls that arrive after the form was closed or that are for an IP other than
            // the current one.
            if (_isFormClosed || _currentIp != ip)
            {
                return;
            }

            // The timer is stopped here, so once the first ShowPage arrives the five-second
            // timeout no longer applies.
            lock (sync)
            {
                _lastRereshTime = DateTime.Now;
                _timer.Stop();
            }
                

            object host = base.Activity.Host;
            ((ISynchronizeInvoke)host).BeginInvoke(new MethodInvoker(
                () =>
                {
                    // Form creation is serialised. The name shown is taken from _user when the
                    // form is built, and is empty if no student is set.
                    lock (syncCreateForm)
                    {
                        if (Page == null)
                        {
                            string name = string.Empty;
                            if(_user != null)
                            {
                                name = _user.UserName;
                            }
                            Page = new ScreenViewForm(name);
                            Page.VisibleChanged += new EventHandler(Page_VisibleChanged);
                            Page.FormClosed += new FormClosedEventHandler(Page_FormClosed);
                        }
                        // Every ShowPage clears the previous image before the base opens the page
                        // exclusively with null arguments.
                        Page.ClearImage();
                        base.OpenAs(true,null);
                        // On screen 0, courseware is disabled while mirroring, and
                        // Page_VisibleChanged turns it back on when the form hides.
                        if (ScreenIndex == 0)
                        {
                            this.Activity.EnableCourseware(false);
                        }
                    }
                }), null);
        }

        /// <summary>
        /// Any change to hidden reports the closing state and, on screen 0, re-enables courseware.
        /// </summary>
        void Page_VisibleChanged(object sender, EventArgs e)
        {
            if (Page != null && !Page.Visible)
            {
                SendClosingState();
                if(ScreenIndex == 0)
                {
                    Activity.EnableCourseware(true);
                }                
            }
        }

        /// <summary>
        /// 刷新页面
        /// </summary>
        /// <param name="image"></param>
        public void UpdatePage(System.Drawing.Image image)
        {
            TraceBoard.Core.JApplication.Current.Logger.Info("ScreenPreviewPage::UpdatePage");
            try
            {
                // The refresh time is updated on the caller's thread. The image is drawn only if
                // ShowPage has already created the form; otherwise it is dropped.
                _lastRereshTime = DateTime.Now;
                object host = Activity.Host;
                ((ISynchronizeInvoke)host).BeginInvoke(new MethodInvoker(
                    () =>
                    {
                        string name = string.Empty;
                        if (_user != null)
                        {
                            name = _user.UserName;
                        }
                        if (Page != null)
                        {
                            Page.SetShowImage(name, image);
                        }
                    }), null);
            }
            catch(Exception e)
            {
                // Only failures in reaching the host or queuing the work are caught here.
                // Exceptions inside the lambda surface on the UI thread.
                Logger.Instance.Error(e.ToString());
            }
            return;
        }

        /// <summary>
        /// 关闭页面
        /// </summary>
        public void ClosePage()
        {
            Logger.Instance.Debug("ScreenPreviewPage::ClosePage");
            // A full close: it clears _user, stops the timer and calls base.Close(false).
            Close(false);
        }
        #endregion
    }
}
