/*
 * Shows one student's exam paper page in a MultiPreviewOneExForm on the screen this page holds.
 * OpenAs reads the student id, url and optional preview type, pack id and student name from its
 * arguments. It then posts work to the host UI thread that replaces any earlier form with a new
 * one and loads the url there. When the form is hidden, or ScreenIndexChanged reports -1, the
 * entry for that screen in the shared GlobalScreensInfo list is cleared, SyncInfo runs, and the
 * whole screen list is sent to the pads. The tip window is closed on the host thread whenever the
 * form closes, hides or moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Preview.Pages.Forms;
using TraceBoard.Models.Preview.Pages.Controls;
using TraceBoard.Internationality;
using TRACEBoard.Logger;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.Preview.Pages
{
    /// <summary>
    /// 考试平板的单卷预览
    /// </summary>
    public class ExamPreviewOnePage : PreviewPageBase<MultiPreviewOneExForm>
    {
        /// <summary>
        /// Replaced on every OpenAs, and the earlier instance is closed first on the host thread.
        /// </summary>
        private TipWindow tipWindow;
        public override PreviewType PreviewType
        {
            get { return PreviewType.PreviewOnePage; }
        }
        /// <summary>
        /// Set to true by Close(bool) and to false by OpenAs and ManualClose.
        /// </summary>
        private bool isAutoClose;
        /// <summary>
        /// Only assigned when the preview type is PreviewPack, so other types send whatever value
        /// was stored last.
        /// </summary>
        private string _packid = string.Empty;
        public ExamPreviewOnePage(IPreviewActivity activity)
            : base(activity)
        {

            this.isAutoClose = false;
            //考试页签切换 考试切换考试终止或者没有理由停止该预览页面
            this.ScreenIndexChanged += ExamPreviewOnePage_ScreenIndexChanged;
        }

        /// <summary>
        /// Updated on each open and on each screen change to a non-negative index.
        /// </summary>
        private int oldScreenIndex = -1;

        /// <summary>
        /// 学生学号
        /// </summary>
        public string StuID { get; set; }

        /// <summary>
        /// 学生姓名
        /// </summary>
        public string StuName { get; set; }

        /// <summary>
        /// 以指定的方式打开预览页面。
        /// </summary>
        /// <param name="exclusive">无。</param>
        /// <param name="args">页面实体参数。</param>
        public override void OpenAs(bool exclusive, params object[] args)
        {
            Action action;
            oldScreenIndex = this.ScreenIndex;
            this.isAutoClose = false;
            // At least args[0] (student id) and args[1] (url) are required. With fewer, only
            // oldScreenIndex and isAutoClose have changed.
            if (args.Length < 2)
            {
                return;
            }
            // Invoke blocks until the old tip window has closed on the UI thread, so it never
            // overlaps the new one created next.
            Activity.Host.Invoke(new MethodInvoker(() =>
            {
                if (tipWindow != null)
                {
                    tipWindow.Close();
                }
            }), null);
            tipWindow = new TipWindow();

            // Argument layout is [2] LessionPreviewType, [3] pack id, [4] student name. With only
            // three arguments, LessionPreType and StuName keep their earlier values.
            if (args.Length>=4)
            {
                this.LessionPreType = (LessionPreviewType)args[2];
                if (this.LessionPreType ==LessionPreviewType.PreviewPack)
                {
                    this._packid = args[3].ToString();
                }
                if (args.Length >= 5)
                {
                    StuName = args[4].ToString();
                }
            }
           
            this.StuID = args[0] as string;
            //检查url是否属性正确
            var url = args[1] as string;
            // An empty url returns here after StuID has already been updated.
            if (string.IsNullOrEmpty(url)) return;

            // Posted with BeginInvoke below, so OpenAs returns without waiting for the form to be
            // built.
            action = () =>
            {
                var oldPage = this.Page;
                if (oldPage != null)
                {
                    // Handlers are detached before the old form closes, so its hiding or closing
                    // does not clear the screen entry or sync the pads.
                    oldPage.VisibleChanged -= this.MultiPreviewOneExForm_VisibleChanged;
                    oldPage.FormClosed -= Page_FormClosed;
                    oldPage.Close();
                    oldPage.Dispose();
                }
                this.Page = new MultiPreviewOneExForm();
                if (this.Page == null || !this.Page.Visible)
                {
                    this.Page.VisibleChanged += this.MultiPreviewOneExForm_VisibleChanged;
                    this.Page.FormClosed += Page_FormClosed;
                }
                // The screen is set before Show so that the form appears on the screen this page
                // holds.
                this.Page.SetPrimaryScreenIndex(this.ScreenIndex);
                lock (this)
                {
                    this.Page.LoadUrl(url);
                    this.Page.Show();
                    // Any object shown earlier is reported removed with ScreenIndex -1 before
                    // ObjectId becomes the new student id.
                    if (!string.IsNullOrEmpty(this.ObjectId))
                    {
                        this.FirePageObjectRemoved(new ObjectEventArgs { ScreenIndex = -1, ObjectId = this.ObjectId });
                    }
                    this.ObjectId = args[0] as string;
                }
                // The base open runs only after the form is shown and its ObjectId is set.
                base.OpenAs(exclusive, args);
                this.Page.Active();
            };
            Activity.Host.BeginInvoke(action, null);
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="hideOnly"></param>
        public override void Close(bool hideOnly)
        {

            this.isAutoClose = true;
            base.Close(hideOnly);
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public override void ManualClose()
        {
            // ManualClose resets ScreenIndex to -1 and always closes fully (hideOnly false),
            // unlike Close, which passes hideOnly through.
            this.isAutoClose = false;
            this.ScreenIndex = -1;
            base.Close(false);
        }




        private void Page_FormClosed(object sender, FormClosedEventArgs e)
        {
            Activity.Host.Invoke(new MethodInvoker(() =>
            {
                if (tipWindow != null)
                {
                    tipWindow.Close();
                }
            }), null);
        }

        /// <summary>
        /// 页面不显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MultiPreviewOneExForm_VisibleChanged(object sender, EventArgs e)
        {
            // Only reacts when the form becomes hidden, not when it is shown.
            if (this.Page != null && !this.Page.Visible)
            {
                Activity.Host.Invoke(new MethodInvoker(() =>
                {
                    if (tipWindow != null)
                    {
                        tipWindow.Close();
                    }
                }), null);
                // The entry matched by this page's screen index is cleared, so the pads see that
                // screen as free.
                var pscreens = ClassroomFacade.Instance.Preview.GlobalScreensInfo;
                LocalAllScreenInfo allscreeninfo = pscreens.Where(s => s.rscreenindex == this.ScreenIndex).FirstOrDefault();
                allscreeninfo.Page = null;
                allscreeninfo.rstudentid = string.Empty;
                allscreeninfo.rstudentname = string.Empty;
                this.SyncInfo(this.ScreenIndex);
                this.SendToPadScreenInfo();
            }
        }

        private void SendToPadScreenInfo()
        {
            // Copies each GlobalScreensInfo entry's screen index, student id and name into one
            // array. That array is sent together with the primary screen index, preview type and
            // pack id.
            List<ScreenInfoResponse> list = new List<ScreenInfoResponse>();
            for (int i = 0; i < ClassroomFacade.Instance.Preview.GlobalScreensInfo.Count; i++)
            {
                LocalAllScreenInfo model = ClassroomFacade.Instance.Preview.GlobalScreensInfo[i];
                ScreenInfoResponse item = new ScreenInfoResponse();
                item.pscreenindex = model.rscreenindex;
                item.pstudentid = model.rstudentid;
                item.pstudentname = model.rstudentname;
                list.Add(item);
            }
            ClassroomFacade.Instance.Lession.SendToPadScreenPreviewInfoSync(ClassroomFacade.Instance.Preview.PrimaryScreenIndex, 2, (int)this.LessionPreType, this._packid, list.ToArray());
        }

        /// <summary>
        /// 平板端点击了保密柜关闭了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void one_VisibleChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 考试切换考试终止或者没有理由停止该预览页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExamPreviewOnePage_ScreenIndexChanged(object sender, ScreenEventArgs e)
        {
            // -1 means the preview is stopping. The entry for the old index is cleared and synced
            // before ManualClose tears the form down.
            if (e.NewScreenIndex == -1)
            {
                //停止预览
                var pscreens = ClassroomFacade.Instance.Preview.GlobalScreensInfo;
                LocalAllScreenInfo allscreeninfo = pscreens.Where(s => s.rscreenindex == e.OldScreenIndex).FirstOrDefault();
                allscreeninfo.Page = null;
                allscreeninfo.rstudentid = string.Empty;
                allscreeninfo.rstudentname = string.Empty;
                this.SyncInfo(e.OldScreenIndex);
                this.SendToPadScreenInfo();
                ManualClose();
            }
            else
            {
                Activity.Host.Invoke(new MethodInvoker(() =>
                {
                    if (tipWindow != null)
                    {
                        tipWindow.Close();
                    }
                }), null);
                // For any other index, the open form is moved to the new screen.
                oldScreenIndex = e.OldScreenIndex;
                if (this.Page != null)
                {
                    this.Page.ScreenIndexChangeLocation(this.ScreenIndex);
                }
            }
        }
    }
}
