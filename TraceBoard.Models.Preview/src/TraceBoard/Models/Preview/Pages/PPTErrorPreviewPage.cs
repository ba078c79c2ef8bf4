/*
 * Shows a slide file in a PPTErrorForm on the teacher's display for the PPTErrorPage preview type.
 * OpenAs checks the path and closes any visible window whose handle arrives in args[1]. It then
 * moves form creation, loading and activation onto the host's UI thread. Next, PlayVideo and
 * PauseVideo pass their calls to that form once it exists. Close and ManualClose release the
 * form's resources before the base close, and ManualClose also resets ScreenIndex to -1.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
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
    public class PPTErrorPreviewPage : PreviewPageBase<PPTErrorForm>
    {
        /// <summary>
        /// PPT预览页构造方法
        /// </summary>
        /// <param name="activity"></param>
        public PPTErrorPreviewPage(IPreviewActivity activity)
            : base(activity)
        {
            this.ScreenIndexChanged += PPTPreviewPage_ScreenIndexChanged;
        }

        /// <summary>
        /// 预览的类型
        /// </summary>
        public override PreviewType PreviewType
        {
            get { return PreviewType.PPTErrorPage; }
        }

        /// <summary>
        /// 打开页面
        /// 0：path,1:pagehandle
        /// </summary>
        /// <param name="exclusive"></param>
        /// <param name="args"></param>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            // args[0] must be a string or the cast throws before any window work; a null, empty or
            // whitespace-only path is rejected with a PreviewException.
            string path = (string)args[0];
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new PreviewException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "The file path "));
            }

            //打开电子教案页后此页传进来的Handle就是具体教案的handle需要先关闭再打开
            IntPtr _bookHandle = (IntPtr)args[1];

            // Only a visible window is sent the close. The 100 ms sleep blocks the calling thread
            // before the form work is queued.
            if (Win32API.IsWindowVisible(_bookHandle))
            {
                Win32API.CloseWindow(_bookHandle);
                Logger.Instance.Error("向电子教案发送关闭命令：PageHandle:{0}", _bookHandle);
                System.Threading.Thread.Sleep(100);
            }

            // The host is used as an ISynchronizeInvoke so all form access runs on its thread.
            // BeginInvoke returns at once, so OpenAs finishes before the form appears, and
            // exceptions inside the lambda never reach the caller.
            object host = Activity.Host;
            ((ISynchronizeInvoke)host).BeginInvoke(new MethodInvoker(
                () =>
                {
                    // The form is created once and reused, so later opens only reload the path
                    // into it.
                    if (Page == null)
                    {
                        Page = new PPTErrorForm();
                    }
                    // ScreenIndex is copied onto the form on every open, before it is shown or
                    // reloaded.
                    Page.ScreenIndex = ScreenIndex;
                    if (!Page.Visible)
                    {
                        Page.Show();
                    }
                    Page.LoadPpt(path);
                    Page.Activate();
                    // The base OpenAs runs last, only after the form has loaded the file and been
                    // activated.
                    base.OpenAs(exclusive, args);
                }), null);
        }

        /// <summary>
        /// 播放视频
        /// </summary>
        /// <param name="par"></param>
        public void PlayVideo(string par)
        {
            // Does nothing until the queued OpenAs work has created the form.
            if (Page != null)
            {
                Page.PlayVideo();
            }
        }

        /// <summary>
        /// 暂停视频
        /// </summary>
        /// <param name="par"></param>
        public void PauseVideo(string par)
        {
            // Does nothing until the queued OpenAs work has created the form.
            if (Page != null)
            {
                Page.PauseVideo();
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="rpage"></param>
        /// <param name="data"></param>
        public override void Next(int rpage, object data)
        {
            // Locks on the page instance so page turns run one at a time. Page is not checked for
            // null, so a turn before the form exists throws, and the catch only logs it.
            lock (this)
            {
                try
                {
                    Page.NextPage(rpage);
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
            // If CloseResource throws, base.Close is skipped and only the message is logged.
            try
            {
                Page.CloseResource();
                base.Close(hideOnly);
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message);
            }
        }

        private void PPTPreviewPage_ScreenIndexChanged(object sender, ScreenEventArgs e)
        {
        }

        /// <summary>
        /// 手动关闭
        /// </summary>
        public override void ManualClose()
        {
            // ScreenIndex is reset to -1 before the base hides the page. Any failure here,
            // including a missing form, is swallowed with nothing logged.
            try
            {
                Page.CloseResource();
                ScreenIndex = -1;
                base.Close(true);
            }
            catch
            {
            }
        }
    }
}
