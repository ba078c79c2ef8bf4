/*
 * Base classes for preview windows that each sit on one monitor. The non-generic base works on a
 * raw window handle. It records the last opened page type, moves the window to fill the screen
 * chosen by ScreenIndex and activates it. It also raises PageObjectRemoved and Closed so owners
 * can drop the page's object. The generic base wraps a PreviewFormBase form whose Page setter also
 * sets an ApplicationContext's main form, so the form can run on its own STA thread started by
 * Start; its methods queue work onto the form's thread with BeginInvoke and clear Page when the
 * form closes.
 */
using System;
using System.Linq;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Objects;
using System.Windows.Forms;
using System.Diagnostics;
using TraceBoard.Models.Preview.Native;
using System.Threading;
using TRACEBoard.Logger;

namespace TraceBoard.Models.Preview
{
    /// <summary>
    /// 预览页基础类
    /// </summary>
    public abstract class PreviewPageBase : IPreviewPage
    {
        #region 属性和字段

        /// <summary>
        /// The activity that created the page; subclasses use its Host to run work on the UI
        /// thread.
        /// </summary>
        protected IPreviewActivity Activity;

        public Enums.LessionPreviewType LessionPreType { get; set; }

        /// <summary>
        /// 私有属性字段
        /// </summary>
        private nint _pageHandle = IntPtr.Zero;
        /// <summary>
        /// Backing field for ScreenIndex; it starts at 0, and OpenAs does nothing while it is -1 or
        /// past the last attached monitor.
        /// </summary>
        private int _scrrenIndex;

        /// <summary>
        /// 页面窗口句柄
        /// </summary>
        public virtual nint PageHandle
        {
            get { return _pageHandle; }
            set { _pageHandle = value; }
        }

        /// <summary>
        /// Static, so it is shared by every page: OpenAs overwrites it with the type of the page
        /// opened most recently, even when the window is then not moved.
        /// </summary>
        public static PreviewType TopPageType { get; set; }

        public virtual Control PageControl { get; set; }

        /// <summary>
        /// 当前播放的任务id
        /// </summary>
        protected string objectId = string.Empty;
        /// <summary>
        /// Id carried in PageObjectRemoved events; Close sends it with screen index -1, a screen
        /// change with the new index.
        /// </summary>
        protected string ObjectId
        {
            get
            {
                return this.objectId;
            }
            set
            {
                this.objectId = value;
            }
        }

        public bool IsPrimaryScreen { get; set; }

        public virtual PreviewType PreviewType { get; internal set; }
        #endregion

        #region 构造函数

        public PreviewPageBase(IPreviewActivity activity)
        {
            this.Activity = activity;
            ScreenIndexChanged += PreviewPageBase_ScreenIndexChanged;
        }
        #endregion

        /// <summary>
        /// The UI host of the activity, on whose thread the pages build their forms.
        /// </summary>
        protected IServiceHost Host
        {
            get { return Activity.Host; }
        }

        #region 库方法

        /// <summary>
        /// Moves the window to fill the new screen, ignoring -1 and indexes past the last monitor:
        /// with two monitors index 2 is dropped and index 1 fills the second monitor. The last
        /// MoveWindow argument is false, so the window is not repainted by the move.
        /// </summary>
        private void PreviewPageBase_ScreenIndexChanged(object sender, ScreenEventArgs e)
        {
            var screens = Screen.AllScreens;
            if (e.NewScreenIndex == -1 || e.NewScreenIndex > screens.Length - 1)
                return;
            var p = PageHandle;
            var screen = ClassroomFacade.Instance.Preview.GetScreen(e.NewScreenIndex);
            Win32API.MoveWindow(PageHandle, screen.Bounds.Left, screen.Bounds.Top, screen.Bounds.Width, screen.Bounds.Height, false);
        }
        #endregion

        #region IPreviewPage 成员

        public virtual void Statis()
        {
        }

        /// <summary>
        /// 页面是否可见
        /// </summary>
        public virtual bool Visiable
        {
            // A page counts as visible only when it has a handle and Windows reports that window
            // as visible.
            get { return PageHandle != IntPtr.Zero && Win32API.IsWindowVisible(PageHandle); }
        }

        /// <summary>
        /// 激活页
        /// </summary>
        public virtual void Active()
        {
            // Brings the window to the foreground first, then makes it the active window.
            Win32API.SetForegroundWindow(PageHandle);
            Win32API.SetActiveWindow(PageHandle);
        }

        /// <summary>
        /// 打开页
        /// </summary>
        /// <param name="args"></param>
        public virtual void Open(params object[] args)
        {
            // Opening without a mode is always an exclusive open.
            OpenAs(true, args);
        }

        /// <summary>
        /// 以一种类型打开页
        /// </summary>
        /// <param name="exclusive"></param>
        /// <param name="args"></param>
        public virtual void OpenAs(bool exclusive, params object[] args)
        {
            Logger.Instance.Debug("PreviewPageBase::OpenAs started, exclusive={0}, args={1}", exclusive, args);

            // 保存最近打开预览页的类型
            TopPageType = this.PreviewType;

            // Screen.AllScreens is read on every call, so an index left stale by a removed monitor
            // falls out of range and the window is neither moved nor activated.
            var screens = Screen.AllScreens;
            if (ScreenIndex == -1 || ScreenIndex > screens.Length - 1)
                return;
            // The window is sized to the chosen screen's full bounds, not its working area.
            var screen = ClassroomFacade.Instance.Preview.GetScreen(ScreenIndex);
            Win32API.MoveWindow(PageHandle, screen.Bounds.Left, screen.Bounds.Top, screen.Bounds.Width, screen.Bounds.Height, false);
            Logger.Instance.Debug("PreviewPageBase::OpenAs-MoveWindow finished, PageHandle={0}", PageHandle);
            Active();
            Logger.Instance.Debug("PreviewPageBase::OpenAs-Active invoked");
        }

        /// <summary>
        /// Raised from the ScreenIndex setter with the old and new index, before PageObjectRemoved.
        /// </summary>
        public event EventHandler<ScreenEventArgs> ScreenIndexChanged;

        public int ScreenIndex
        {
            get { return _scrrenIndex; }
            set
            {
                // Setting the same index again raises no event.
                if (_scrrenIndex == value) return;
                int oldIndex = _scrrenIndex;
                _scrrenIndex = value;
                if (ScreenIndexChanged != null)
                    ScreenIndexChanged(this, new ScreenEventArgs
                    {
                        NewScreenIndex = value,
                        OldScreenIndex = oldIndex,
                    });
                // A screen change also reports the page's object as removed, tagged with the new
                // index.
                if (PageObjectRemoved != null)
                    PageObjectRemoved(this, new ObjectEventArgs { ScreenIndex = ScreenIndex, ObjectId = this.ObjectId });
            }
        }
        /// <summary>
        /// 当屏幕发生变化的时候，对此页面可见的预览框信息需要更新
        /// </summary>
        /// <param name="newIndex"></param>
        public void SyncInfo(int newIndex)
        {
            // Looks up the multi-screen preview page on the primary screen; nothing happens unless
            // it is a MultiPreviewPage whose form is a MultiPreviewExForm.
            var multiPreview = ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, ClassroomFacade.Instance.Preview.PrimaryScreenIndex, true);

            if (!(multiPreview is Pages.MultiPreviewPage)) return;

            var multiPreviewPage = (multiPreview as Pages.MultiPreviewPage).PageForm;
            if (multiPreviewPage == null) return;
            //先清空正在预览此屏幕的多屏预览框
            foreach (Control control in multiPreviewPage.layoutPanelScreens.Controls)
            {
                // Only the first ScreenPreviewBox showing newIndex is cleared, synchronously on
                // its own UI thread, and the loop stops after it.
                if (control is Pages.Controls.ScreenPreviewBox)
                {
                    var previewBox = control as Pages.Controls.ScreenPreviewBox;
                    if (previewBox.ScreenIndex == newIndex)
                    {
                        previewBox.Invoke(new Action(() =>
                        {
                            previewBox.Clear();
                        }));

                        break;
                    }
                }
            }
            //更新多预览框的信息
            foreach (var control in multiPreviewPage.layout.Controls)
            {
                // Each IPreviewBox in layout is updated synchronously on the form's thread. A box
                // stays shown only when GlobalScreensInfo has an entry whose rstudentid equals its
                // StudentId and that StudentId is non-empty. Otherwise it is hidden, its FilePage
                // cleared and PreviewScreenIndex set to -1, so a box with an empty StudentId is
                // reset even when an entry with an empty rstudentid matches it.
                if (control is Pages.Controls.IPreviewBox)
                {
                    var preBox = control as Pages.Controls.IPreviewBox;

                    multiPreviewPage.Invoke(new Action(() =>
                    {
                        //从全局屏幕信息中找到当前预览框需要显示的屏幕信息(如果此预览框没有指定的)屏幕，那么对应的屏幕信息为空
                        var globalInfo = ClassroomFacade.Instance.Preview.GlobalScreensInfo.Where(s => s.rstudentid == preBox.StudentId).FirstOrDefault();
                        if (globalInfo != null)
                        {
                            if (!string.IsNullOrEmpty(preBox.StudentId))
                            {
                                preBox.IsPreviewShow = true;
                            }
                            else
                            {
                                preBox.IsPreviewShow = false;
                                preBox.FilePage = null;
                                preBox.PreviewScreenIndex = -1;
                            }
                        }
                        else
                        {
                            preBox.IsPreviewShow = false;
                            preBox.FilePage = null;
                            preBox.PreviewScreenIndex = -1;
                        }
                    }));

                }
            }
        }
        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="rpage"></param>
        /// <param name="data"></param>
        public virtual void Next(int rpage, object data)
        {
        }

        /// <summary>
        /// 以消息形式操作页
        /// </summary>
        /// <param name="msg"></param>
        public virtual void PostMessage(int msg)
        {
        }

        /// <summary>
        /// Adds result tiles to a page that shows a grid of them; other pages have none.
        /// </summary>
        public virtual void AppendPreviewBox(params object[] args)
        {
        }

        public virtual void Call(string action)
        {
            // Looks up a public instance method by name through reflection and calls it with no
            // arguments; an unknown name does nothing.
            var method = this.GetType().GetMethod(action);
            if (method != null)
                method.Invoke(this, null);
        }

        /// <summary>
        /// Same lookup, passing arg as the only argument; the found method must take one parameter
        /// that accepts TParam, or Invoke throws.
        /// </summary>
        public virtual void Call<TParam>(string action, TParam arg)
        {
            var method = this.GetType().GetMethod(action);
            if (method != null)
                method.Invoke(this, new object[] { arg });
        }

        /// <summary>
        /// Returns the invoked method's result cast to TReturn, or default(TReturn) when no method
        /// has that name.
        /// </summary>
        public virtual TReturn Call<TParam, TReturn>(string action, TParam arg)
        {
            var method = this.GetType().GetMethod(action);
            if (method != null)
                return (TReturn)method.Invoke(this, new object[] { arg });
            else
                return default(TReturn);
        }
        #endregion

        #region IPreviewPage Closed event

        /// <summary>
        /// A manual close only hides the page: it calls Close with hideOnly true.
        /// </summary>
        public virtual void ManualClose()
        {
            Close(true);
        }

        public event EventHandler Closed;

        public virtual void Close(bool hideOnly)
        {
            // Screen index -1 in the event marks the object as removed from every screen; Closed
            // follows with null args.
            if (PageObjectRemoved != null)
                PageObjectRemoved(this, new ObjectEventArgs { ScreenIndex = -1, ObjectId = objectId });
            if (this.Closed != null)
                this.Closed(this, null);
        }

        public event EventHandler<ObjectEventArgs> PageObjectRemoved;

        /// <summary>
        /// Lets subclasses raise PageObjectRemoved with their own arguments.
        /// </summary>
        protected void FirePageObjectRemoved(ObjectEventArgs args)
        {
            if (PageObjectRemoved != null)
                PageObjectRemoved(this, args);
        }

        /// <summary>
        /// Raises Closed with the given sender; the generic base passes itself when its form
        /// closes.
        /// </summary>
        public virtual void OnClosed(PreviewPageBase sender, EventArgs args)
        {
            if (this.Closed != null)
                this.Closed(sender, args);
        }
        #endregion
    }

    /// <summary>
    /// 预览页基础类
    /// </summary>
    public abstract class PreviewPageBase<T> : PreviewPageBase where T : Pages.Forms.PreviewFormBase
    {
        #region 属性和字段

        /// <summary>
        /// 页面
        /// </summary>
        T _page;
        /// <summary>
        /// Assigning Page also makes the form the ApplicationContext's main form, so a message loop
        /// run on that context ends when this form closes; assigning null detaches it.
        /// </summary>
        protected T Page
        {
            get { return _page; }
            set
            {
                _page = value;
                lock (_sync) { _pageHandle = IntPtr.Zero; }

                this.context.MainForm = _page;
            }
        }

        /// <summary>
        /// Context for the form's message loop; it is created in the constructor, so the Page
        /// setter always has one.
        /// </summary>
        protected ApplicationContext context;
        /// <summary>
        /// Thread created by Start.
        /// </summary>
        protected Thread th;

        /// <summary>
        /// 私有属性字段
        /// </summary>
        private nint _pageHandle = IntPtr.Zero;
        /// <summary>
        /// Guards handle caching, activation and the closed handler, which can run on different
        /// threads.
        /// </summary>
        private object _sync = new object();

        #endregion

        #region 构造函数

        public PreviewPageBase(IPreviewActivity activity)
            : base(activity)
        {
            context = new ApplicationContext();
            ScreenIndexChanged += PreviewPageBase_ScreenIndexChanged;
        }
        #endregion

        /// <summary>
        /// Ignores -1 and indexes past the last monitor and hands the move to InvokeScreenChanged.
        /// </summary>
        private void PreviewPageBase_ScreenIndexChanged(object sender, ScreenEventArgs e)
        {
            var screens = Screen.AllScreens;
            if (e.NewScreenIndex == -1 || e.NewScreenIndex > screens.Length - 1)
                return;
            this.InvokeScreenChanged();
        }

        public void InvokeScreenChanged()
        {
            var screens = Screen.AllScreens;
            // With no form there is nothing to move; the check and the move then run on the form's
            // own thread.
            if (Page == null)
                return;
            Page.BeginInvoke(new MethodInvoker(() =>
            {
                // Skips ChangeScreen when the form already sits on the monitor whose device name
                // matches ScreenIndex.
                var s = Screen.FromControl(Page);
                if (s.DeviceName == screens[this.ScreenIndex].DeviceName)
                    return;

                Page.ChangeScreen(ScreenIndex);
            }));
        }

        /// <summary>
        /// 页面窗口句柄
        /// </summary>
        public override nint PageHandle
        {
            get
            {
                // Reading Page.Handle creates the form's handle if needed. The first value is
                // cached and returned after that, and a null Page always yields IntPtr.Zero.
                lock (_sync)
                {
                    if (Page == null) return IntPtr.Zero;
                    else if (_pageHandle == IntPtr.Zero)
                        _pageHandle = Page.Handle;
                    return _pageHandle;
                }
            }
            set
            {
                lock (_sync)
                {
                    this._pageHandle = value;
                }
            }
        }

        public override Control PageControl
        {
            get
            {
                // Gives a form still being built on another thread two seconds, checked once; the
                // result can still be null.
                if (Page == null)
                    Thread.Sleep(2000);
                return Page;
            }
        }

        /// <summary>
        /// 页面是否可见
        /// </summary>
        public override bool Visiable
        {
            get { return Page != null && Page.Visible; }
        }

        public override void Statis()
        {
           
        }

        /// <summary>
        /// 激活页
        /// </summary>
        public override void Active()
        {
            lock (_sync)
            {
                // Activation is skipped while the form is missing or hidden, and is queued on the
                // form's thread rather than run here.
                if (Page != null && Page.Visible)
                {
                    Page.BeginInvoke(new MethodInvoker(() =>
                    {
                        // Posts message 3 with WA_INACTIVE to the form before Activate is called
                        // on it.
                        Win32API.PostMessage(Page.Handle, 3, (uint)WindowActive.WA_INACTIVE, 0u);
                        Page.Activate();
                    }), null);
                }
            }
        }

        /// <summary>
        /// 以一种类型打开页
        /// </summary>
        /// <param name="exclusive"></param>
        /// <param name="args"></param>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            // Expects Page to be set and runs on the form's thread. The primary screen index is
            // set before Show, the close handler is attached, and the form is then moved to
            // ScreenIndex.
            Page.SetPrimaryScreenIndex(ScreenIndex);
            Page.Show();
            Page.FormClosed -= new FormClosedEventHandler(Page_FormClosed);
            Page.FormClosed += new FormClosedEventHandler(Page_FormClosed);
            if (Page != null)
            {
                Page.ShowClosedButton();
            }
            Page.ChangeScreen(ScreenIndex);
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="rpage"></param>
        /// <param name="data"></param>
        public override void Next(int rpage, object data)
        {
        }

        /// <summary>
        /// 以消息形式操作页
        /// </summary>
        /// <param name="msg"></param>
        public override void PostMessage(int msg)
        {
        }

        public override void Close(bool hideOnly)
        {
            try
            {
                // A disposed or missing form is not touched, but the events and EnableCourseware
                // below still run.
                if (Page != null && !Page.IsDisposed)
                {
                    Page.BeginInvoke(new MethodInvoker(() =>
                    {
                        if (Page != null)
                        {
                            // Hiding keeps the form for reuse; closing also clears Page, which
                            // detaches it from the context.
                            if (hideOnly)
                            {
                                Page.Hide();
                            }
                            else
                            {
                                Page.Close();
                                Page = null;
                            }
                        }
                    }));
                }

                // Runs without waiting for the queued hide or close, so listeners can see the
                // events before the form changes.
                base.Close(hideOnly);
                ClassroomFacade.Instance.Preview.EnableCourseware(true);
            }
            catch (Exception ex)
            {
                // Any failure is logged and the form reference dropped, so the next open builds a
                // new form.
                Logger.Instance.Error("关闭窗体时出错: " + ex.Message);
                Page = null;
            }
        }

        #region Helper
        /// <summary>
        /// 当窗口关闭的时候设置字段Page的值为null，以便重新启动程序正确跳转到窗口。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Raises Closed before clearing Page, so handlers still see the form.
            lock (_sync)
            {
                OnClosed(this, null);
                Page = null;
            }
        }

        #endregion

        /// <summary>
        /// Runs action on a new STA thread, which Windows Forms needs to host a form. Only failures
        /// in creating or starting the thread are logged here, not exceptions thrown inside action.
        /// </summary>
        protected void Start(Action action)
        {
            try
            {
                th = new Thread(() =>
                    action()
                );
                th.SetApartmentState(ApartmentState.STA);
                th.Start();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex.Message);
            }
        }
    }
}
