/*
 * Builds a grid of result boxes on a chosen screen each time a new set of answer results arrives,
 * keyed by result key. Prepare is the entry point: it sizes the grid with ReLayout, compares the
 * new keys with those kept from the previous call, and then hides, adds, rebuilds or reshows boxes
 * through virtual hooks that derived forms fill in, because here they do nothing. The form takes
 * the bounds of the screen at ScreenIndex when it loads, and again through
 * ScreenIndexChangeLocation. On load it either attaches to the window at ParentViewHandle or, on a
 * single screen or the default primary screen, passes its handle to Win32API.UniteShowWindow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TraceBoard.Models.Preview.Pages.Controls;
using TraceBoard.Models.Enums;
using System.Threading;
using TraceBoard.Models.Preview.Native;
using TRACEBoard.Logger;


namespace TraceBoard.Models.Preview.Pages.Forms
{
    public partial class MultiPreviewFormBase : PreviewFormBase
    {
        /// <summary>
        /// Threshold for vote and selection previews: with more than 2 results an existing Browser
        /// box is rebuilt, and with 2 or fewer an existing Minis box is rebuilt.
        /// </summary>
        protected const int const_min_show_thumb_count = 2;

	
        /// <summary>
        /// 投屏类型
        /// </summary>
        public LessionPreviewType PreviewFormType { get; set; }
        /// <summary>
        /// 当前投屏的数据包
        /// </summary>
        public string PackID { get; set; }
        /// <summary>
        /// Count from the latest Prepare call, compared with const_min_show_thumb_count when boxes
        /// are reused.
        /// </summary>
        public int ResultCount { get; set; }
        /// <summary>
        /// 屏幕显示的屏幕索引
        /// </summary>
        public int ScreenIndex { get; set; }

        /// <summary>
        /// 父窗口句柄
        /// </summary>
        public int ParentViewHandle { get; set; }
        /// <summary>
        /// Cell size from the last ReLayout call.
        /// </summary>
        private int ItemWidth;
        private int ItemHeight;

        /// <summary>
        /// Keys from the previous Prepare call; keys that have since disappeared get their boxes
        /// hidden, not removed. Replaced by the new key set at the end of each Prepare that
        /// completes.
        /// </summary>
        HashSet<string> originResults = new HashSet<string>();

        /// <summary>
        /// 窗体关闭触发事件
        /// </summary>
        public event FormClosedEventHandler FormClosed;

        public MultiPreviewFormBase()
        {
            InitializeComponent();
        }

        public MultiPreviewFormBase(LessionPreviewType type, string packid)
            : this()
        {
            this.PreviewFormType = type;
            this.PackID = packid;
        }

        /// <summary>
        /// Layout hooks with empty bodies here; Prepare calls HideLayout before anything else.
        /// </summary>
        public virtual void ShowLayout(int count)
        {

        }
        public virtual void HideLayout()
        {
        }


        /// <summary>
        /// Posts the move through BeginInvoke so any thread may call it; the form takes the full
        /// bounds of the target screen and is activated. It does not raise ScreenIndexChange.
        /// </summary>
        public void ScreenIndexChangeLocation(int screenIndex)
        {
            this.BeginInvoke(new Action(() =>
            {
                ScreenIndex = screenIndex;
                this.Location = ClassroomFacade.Instance.Preview.GetScreen(ScreenIndex).Bounds.Location;
                this.DesktopLocation = ClassroomFacade.Instance.Preview.GetScreen(ScreenIndex).Bounds.Location;
                this.DesktopBounds = ClassroomFacade.Instance.Preview.GetScreen(ScreenIndex).Bounds;
                this.Activate();
            }));
        }

        /// <summary>
        /// Box hooks that do nothing in this class; because GetPreviewBox returns null here,
        /// Prepare treats every key as new unless a derived form overrides it.
        /// </summary>
        public virtual void AddPreivewBox(string key, object data, bool isScroll, int index)
        {

        }

        public virtual void ResizeLayout(int width, int height)
        { }
        public virtual void RemovePreivewBoxByKey(string key)

        { }
        public virtual IPreviewBox GetPreviewBox(string key)
        {
            return null;
        }

        public virtual void ClearAll()
        { }

        /// <summary>
        /// 当前屏幕索引 改变事件
        /// </summary>
        public event Action<int> ScreenIndexChange;

        /// <summary>
        /// Raises ScreenIndexChange only when a handler is attached.
        /// </summary>
        protected virtual void OnScreenIndexChange(int screenIndex)
        {
            if (ScreenIndexChange != null)
            {
                ScreenIndexChange(screenIndex);

            }
        }

        /// <summary>
        /// 主要用于获取当前作答结果
        /// </summary>
        /// <param name="results"></param>
        public virtual void Prepare(Dictionary<string, object> results)
        {
            // Any exception is logged and swallowed, so the caller sees no error and the boxes
            // stay as far as the loop got.
            try
            {
                HideLayout();
                ResultCount = results.Count;
                Logger.Instance.Debug("MultiPreviewFormBase::Prepare ResultCount:{0}", ResultCount);
                int row, col, width, height;
                ReLayout(results.Count, this.Width, this.Height, out row, out col, out width, out height);
                // A single result is shown in detail mode: all boxes and remembered keys are
                // cleared first, so that result is always added anew with showAnswerDetail true.
                bool showAnswerDetail = results.Count == 1;
                if (ResultCount == 1)
                {
                    ClearAll();
                    originResults.Clear();
                }
                HashSet<string> keys = new HashSet<string>(results.Keys);
                // For old keys {A, B} and new keys {B, C}, unionKeys holds A, B and C and
                // exceptKeys holds A, so A's box is hidden, B is reused and C is added.
                var unionKeys = originResults.Union(keys).ToList();
                var exceptKeys = unionKeys.Except(keys).ToList();

                IPreviewBox box = null;
                // realIndex counts only the keys that stay shown, so hidden boxes leave no gaps in
                // the positions passed to AddPreivewBox.
                int realIndex = 0;
                foreach (var key in unionKeys)
                {
                    box = GetPreviewBox(key);

                    if (exceptKeys.Contains(key))
                    {
                        if (box != null)
                            box.IsDisplay = false;
                        continue;
                    }
                    //新添加的结果
                    if (box == null)
                    {
                        AddPreivewBox(key, results[key], showAnswerDetail, realIndex);
                    }
                    else
                    {
                        //将人员表格投屏到课堂中
                        if (this.PreviewFormType == LessionPreviewType.LessionVote || this.PreviewFormType == LessionPreviewType.LessionSelecltion)
                        {
                            // A box whose display type no longer fits the count is removed and
                            // created again instead of being shown: with 3 results a Browser box
                            // is rebuilt, and with 2 a Minis box is rebuilt. Any other box is
                            // simply shown again.
                            if (box.DisplayType == DisplayTypes.Browser && ResultCount > const_min_show_thumb_count)
                            {
                                RemovePreivewBoxByKey(key);
                                AddPreivewBox(key, results[key], showAnswerDetail, realIndex);
                            }
                            else if (box.DisplayType == DisplayTypes.Minis && ResultCount <= const_min_show_thumb_count)
                            {
                                this.RemovePreivewBoxByKey(key);
                                AddPreivewBox(key, results[key], showAnswerDetail, realIndex);
                            }
                            else
                            {
                                box.IsDisplay = true;
                            }
                        }
                        else
                        {
                            box.IsDisplay = true;
                        }
                    }
                    realIndex++;
                }
                // Keeps the current keys for the next call, then lets the derived form size the
                // boxes to the cell computed by ReLayout.
                originResults = keys;
                ResizeLayout(width, height);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex.ToString());
            }
        }
        /// <summary>
        /// 依据父窗口总高度和宽度获得当前窗口布局
        /// </summary>
        /// <param name="parentWidth">父窗口宽度</param>
        /// <param name="parentHeight">父窗口高度</param>
        /// <returns></returns>
        public void ReLayout(int count, int parentWidth, int parentHeight, out int row, out int col, out int width, out int height)
        {
            // A 30 px margin comes off the passed width, while the form itself is resized to the
            // whole target screen and the cell height is based on that new height minus 120.
            parentWidth = parentWidth - 30; //预留边距
            this.Width = ClassroomFacade.Instance.Preview.GetScreen(ScreenIndex).Bounds.Width;
            this.Height = ClassroomFacade.Instance.Preview.GetScreen(ScreenIndex).Bounds.Height;

            col = 1;
            // col grows until count / col (integer division) is no more than col, and one more
            // column is added if count is not a multiple of it; row is the rounded-up quotient.
            // For 5 results col stops at 2, then 5 % 2 is 1 so col becomes 3 and row is 2; for 4
            // results col and row are both 2.
            while (count / col > col)
            {
                col += 1;
            }
            //不是整除
            if (count % col != 0)
            {
                col += 1;
            }
            row = count / col;
            if (count % col != 0)
            {
                row += 1;
            }
            // With a passed width of 1920 and 3 columns, width is (1920 - 30) / 3 = 630; on a
            // screen 1080 high with 2 rows, height is (1080 - 120) / 2 = 480. count must be at
            // least 1, because with 0 row stays 0 and the height division fails.
            width = parentWidth / col;
            height = (this.Height - 120) / row;
            this.ItemWidth = width;
            this.ItemHeight = height;
        }


        /// <summary>
        /// Raises this class's own FormClosed event, with null event args, before the base close
        /// handling runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            //触发关闭事件
            if (this.FormClosed != null)
                this.FormClosed(this, null);
            base.OnClosed(e);
        }

        /// <summary>
        /// Toggles PreviewScreenIndex: a value of 0 or more becomes -1 and anything lower becomes
        /// 0. The data argument is not read.
        /// </summary>
        private void GetResultDetail(IPreviewBox box, object data)
        {
            if (box.PreviewScreenIndex >= 0)
            {
                box.PreviewScreenIndex = -1;
                return;
            }
            box.PreviewScreenIndex = 0;


        }

        private void MultiPreviewFormBase_Load(object sender, EventArgs e)
        {
            // With multi-screen support the picture box is pinned to the left edge, its bottom 5
            // px above a band as tall as btnClose; its Visible setting is left unchanged here.
            if (ClassroomFacade.Instance.Lession.CheckSupportMultiScreen())
            {
                picPreive.Left = 0;
                picPreive.Top = this.Height - btnClose.Height - picPreive.Height - 5;
                picPreive.BringToFront();
            }
            this.Location = ClassroomFacade.Instance.Preview.GetScreen(ScreenIndex).Bounds.Location;
            this.DesktopLocation = ClassroomFacade.Instance.Preview.GetScreen(ScreenIndex).Bounds.Location;
            this.DesktopBounds = ClassroomFacade.Instance.Preview.GetScreen(ScreenIndex).Bounds;
            this.Activate();

       
            
            

            // With a host handle the form waits 500 ms, hands both handles to
            // UniteShowWindowToCloudTraceBoard and returns, so the single-screen step below is
            // skipped.
            if (ParentViewHandle > 0)
            {
                Thread.Sleep(500);
                Win32API.UniteShowWindowToCloudTraceBoard((IntPtr)ParentViewHandle, this.Handle);
                return;
            }
            //单屏直接投影
            if (Screen.AllScreens.Count() == 1 || ScreenIndex == ClassroomFacade.Instance.Preview.DefaultPrimaryScreenIndex)
            {
                // Runs only when there is one screen or the target is the default primary screen;
                // on any other screen the form stays where it was placed above.
                Win32API.UniteShowWindow(this.Handle);
            }
        }



        private void btnClose_Click(object sender, EventArgs e)
        {

        }
    }
}
