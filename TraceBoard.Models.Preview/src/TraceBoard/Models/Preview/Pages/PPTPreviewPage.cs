/*
 * Presents a slide file in a PPTForm for the PPT preview type. OpenAs stores the handle from
 * args[1] in _bookHandle and closes that window if it is visible. Then, on the host's UI thread,
 * it creates or reuses the form, loads the file, turns on the form's mouse hook and activates it.
 * Next turns to a given page under a lock. Close turns off the hook and disposes the form's
 * PowerPoint instance before the base close, while ManualClose only resets ScreenIndex and hides
 * the page.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using PowerPointControlLib;
using TraceBoard.Internationality;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Preview.Native;
using TraceBoard.Models.Preview.Pages.Forms;
using TRACEBoard.Logger;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// PPT预览页，打开ppt
    /// </summary>
    public class PPTPreviewPage : PreviewPageBase<PPTForm>
    {
        #region Private Fields

        /// <summary>
        /// 需要关闭的电子教案句柄
        /// </summary>
        IntPtr _bookHandle = IntPtr.Zero;

        #endregion

        #region Public Methods

        /// <summary>
        /// PPT预览页构造方法
        /// </summary>
        /// <param name="activity"></param>
        public PPTPreviewPage(IPreviewActivity activity)
            : base(activity)
        {
            this.ScreenIndexChanged += PPTPreviewPage_ScreenIndexChanged;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// 预览的类型
        /// </summary>
        public override PreviewType PreviewType
        {
            get { return PreviewType.PPTPage; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 打开页面
        /// 0：path,1:pagehandle
        /// </summary>
        /// <param name="exclusive"></param>
        /// <param name="args"></param>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            // A null, empty or whitespace-only path throws a PreviewException on the caller's
            // thread, before any window is touched.
            string path = (string)args[0];
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new PreviewException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "The file path "));
            }

            //打开电子教案页后此页传进来的Handle就是具体教案的handle需要先关闭再打开
            this._bookHandle = (IntPtr)args[1];

            // Only a visible window is closed. The 100 ms sleep blocks the caller before the UI
            // work is queued.
            if (Win32API.IsWindowVisible(_bookHandle))
            {
                Win32API.CloseWindow(_bookHandle);
                Logger.Instance.Error("向电子教案发送关闭命令：PageHandle:{0}", _bookHandle);
                System.Threading.Thread.Sleep(100);
            }
            // All form work is queued to the host's UI thread and OpenAs returns at once, so
            // exceptions inside the lambda do not reach the caller.
            object host = Activity.Host;
            ((ISynchronizeInvoke)host).BeginInvoke(new MethodInvoker(
                () =>
                {
                    if (Page == null)
                    {
                        // Created once and reused, so a second OpenAs loads the new file into the
                        // same form.
                        Page = new PPTForm();                        
                    }
                    Page.ScreenIndex = ScreenIndex;
                    if (!Page.Visible)
                    {
                        Page.Show();
                    }
                    Page.LoadPpt(path,true,1);
                    // The hook is turned on after every load and is turned off again only in
                    // Close.
                    Page.SetMouseHookEnable(true);
                    Page.Activate();
                    base.OpenAs(exclusive, args);
                }), null);
        }


        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="rpage"></param>
        /// <param name="data"></param>
        public override void Next(int rpage, object data)
        {
            lock (this)
            {
                try
                {
                    // A turn that arrives before the queued OpenAs work has created the form is
                    // skipped instead of failing. The lock keeps concurrent turns from
                    // overlapping.
                    if (Page != null)
                    {
                        Page.GotoPage(rpage);
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance.Error(e.ToString());
                }
            }
        }

        /// <summary>
        /// 关闭页面
        /// </summary>
        /// <param name="hideOnly">隐藏/关闭</param>
        public override void Close(bool hideOnly)
        {
            try
            {
                // The hook is turned off before PowerPoint is disposed. If either call throws,
                // base.Close is skipped and only the message is logged.
                Page.SetMouseHookEnable(false);
                Page.DisposeOfficePowerPoint();
                base.Close(hideOnly);
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message);
            }
        }

        #endregion

        #region Private Methods

        private void PPTPreviewPage_ScreenIndexChanged(object sender, ScreenEventArgs e)
        {
        }

        /// <summary>
        /// 手动关闭
        /// </summary>
        public override void ManualClose()
        {
            // Only ScreenIndex is reset and the page hidden. The mouse hook and PowerPoint
            // instance stay in place until Close, and exceptions are swallowed.
            try
            {
                ScreenIndex = -1;
                base.Close(true);
            }
            catch
            {
            }
        }

        #endregion
    }
}
