/*
 * Keeps the preview windows shown on each display, builds the screen table that assigns each
 * display an index, and tracks which student each display is showing. Pages are created by type
 * and screen index, found again by that same pair, and moved, closed or dropped through the page
 * list under `_syncRoot`. Other devices call ProcessSyncScreen to queue a display assignment. The
 * background thread started in the constructor takes only the newest queued request, sets the
 * primary screen, and runs SyncScreen. SyncScreen opens or closes a page on each screen, records
 * the student in `_globalScreensInfo`, and then updates the multi-preview form on its UI thread.
 * ReloadScreens must have run before any of this, because every screen index and every per-screen
 * entry comes from it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TraceBoard.Models.Activities;
using System.Windows.Forms;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Exceptions;
using TraceBoard.Internationality;
using TraceBoard.Models.ConstData.Utility;
using TraceBoard.Models.Preview.Pages;
using TRACEBoard.Logger;
using TraceBoard.Models.Preview.Pages.Controls;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Models.Preview.Pages.Forms;
using TraceBoard.Models.Preview.Native;
using System.Threading;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using TraceBoard.Models.License;
using Formatting = Newtonsoft.Json.Formatting;
using WebControlImage;

namespace TraceBoard.Models.Preview
{
    /// <summary>
    /// Acts both as the page registry and as the host passed to every page it creates, so pages can
    /// call back into it for screens and indices.
    /// </summary>
    public class PreivewActivity : IPreviewActivity, IHost
    {
        public IServiceHost Host { get; set; }

        /// <summary>
        /// Set to the page returned by CreatePage or found by GetPage. ReturnCourseware treats null
        /// as nothing having been opened and returns without closing anything.
        /// </summary>
        public IPreviewPage Current { get; private set; }

        /// <summary>
        /// Holds Current as it was when GetPage last started, even if that call then found or
        /// created nothing.
        /// </summary>
        public IPreviewPage Previous { get; private set; }

        /// <summary>
        /// Every page created and not removed. Lookups match on PreviewType and ScreenIndex and
        /// take the first match. CreatePage does not check for an existing page, so a second page
        /// with the same pair is added but is never returned by TryGetPage.
        /// </summary>
        private List<IPreviewPage> _pages = new List<IPreviewPage>();

        /// <summary>
        /// Keyed by screen index as assigned in ReloadScreens, where screens are sorted by their
        /// left edge. With only the primary screen kept, the single key is that screen's position
        /// in the sorted list and need not be 0.
        /// </summary>
        private Dictionary<int, System.Windows.Forms.Screen> _screens = new Dictionary<int, System.Windows.Forms.Screen>();

        public Dictionary<int, Screen> Screens
        {
            get { return _screens; }
        }
        /// <summary>
        /// The lock covers only reading or replacing the list reference. The returned list is the
        /// shared one, and SyncScreen, ClearSyncScreenInfo and ReloadScreens use the field directly
        /// without taking `locker`.
        /// </summary>
        public List<LocalAllScreenInfo> GlobalScreensInfo 
        {
            get 
            { 
                 lock (locker) 
                { 
                return _globalScreensInfo; 
                } 
            }
            set 
            {
                  lock (locker) 
                { 
                 _globalScreensInfo = value ;
                } 
            }
        }
        private object removeSync = new object();
        /// <summary>
        /// Guards `_pages` in GetPage, PageExists, RemovePage, MovePage, ReturnCourseware and
        /// CloseAll. Monitor locks are reentrant, so a call like the PrimaryScreenIndex setter
        /// calling GetPage from inside a locked path does not block itself.
        /// </summary>
        private object _syncRoot = new object();
        /// <summary>
        /// Used only by the GlobalScreensInfo accessors.
        /// </summary>
        private object locker = new object();
        private List<LocalAllScreenInfo> _globalScreensInfo = new List<LocalAllScreenInfo>();
        /// <summary>
        /// The newest request is on top. Process pops it and clears the rest, so requests pushed
        /// between two polls collapse to the last one.
        /// </summary>
        public Stack<SyncScreenInfo> SyncScreensData = new Stack<SyncScreenInfo>();
        /// <summary>
        /// The screen table and the per-screen entries are built before the thread starts, so
        /// SyncScreen always finds an entry for every key in `_screens`. The thread is marked
        /// background so it does not keep the process alive on exit.
        /// </summary>
        public PreivewActivity()
        {
            ReloadScreens();
            try
            {
                Thread thread = new Thread(Process) { IsBackground = true };
                thread.Start();
            }
            catch (Exception ex)
            {
                // Covers only creating and starting the thread. Errors inside the loop are caught
                // and logged by Process itself.
                Logger.Instance.Error("PreivewActivity::Process," + ex.Message);
            }
         }
        /// <summary>
        /// Maps each PreviewType to its page class, passing this object as the page's host. The new
        /// page is appended to `_pages` and made Current without locking, so callers other than
        /// GetPage must take care of concurrency themselves.
        /// </summary>
        public IPreviewPage CreatePage(PreviewType previewType, int screenIndex)
        {
            Logger.Instance.Debug("PreviewActivity::CreatePage, previewType={0}, index={1}",
                previewType, screenIndex);
            IPreviewPage page = null;
            switch (previewType)
            {
                case PreviewType.WelneZo:
                    page = new WelneZoPreivewPage(this);
                    break;
                case PreviewType.Prompt:
                    page = new PromptPreviewPage(this);
                    break;
                case PreviewType.ScreenView:
                    page = new ScreenPreviewPage(this);
                    break;
                case PreviewType.ExaminationStatistics:
                    page = new ExaminationStatisticsPreviewPage(this);
                    break;
                case PreviewType.TimelyTestingStatistics:
                    page = new TimelyTestingStatisticsPreviewPage(this);
                    break;
                case PreviewType.TimelyQuestionStatistics:
                    page = new TimelyQuestionStatisticsPreviewPage(this);
                    break;
                case PreviewType.HomeworkStatistics:
                    page = new HomeworkStatisticsPreviewPage(this);
                    break;
                case PreviewType.WebPage:
                    page = new WebPreviewPage(this);
                    break;
                case PreviewType.File:
                    page = new FilePreviewPage(this);
                    break;
               case PreviewType.MultiResultsView:
                    page = new MultiPreviewPage(this);
                    break;
                case PreviewType.Praising:
                    page = new PraisingPage(this);
                    break;
                case PreviewType.ExaminationService:
                    page = new ExaminationStatisticsServicePage(this);
                    break;

                case PreviewType.Countdown:
                    {
                        page = new DownCountPreviewPage(this);
                        break;
                    }
                case PreviewType.ProgressHint:
                    {
                        page = new ProgressPage(this);
                        break;
                    }
                case PreviewType.PreviewOnePage:
                    {
                        page = new ExamPreviewOnePage(this);
                        break;
                    }
                case PreviewType.AssistantPage:
                    {
                        page = new AssistantPage(this);
                        break;
                    }
                case PreviewType.ScorePage:
                    {
                         page = new ScorePreviewPage(this);
                         break;
                    }
                case PreviewType.SubmitStatisticsPage:
                    {
                        page = new SubmitStatisticsPage(this);
                        break;
                    }
                case PreviewType.ImagePage:
                    {
                        page = new ImagePreviewPage(this);
                        break;
                    }
                case PreviewType.RecordPage:
                    {
                        page = new RecordPreviewPage(this);
                        break;
                    }
                case PreviewType.PPTPage:
                    {
                        page = new PPTPreviewPage(this);
                        break;
                    }
                case PreviewType.TeacherTaskExamPage:
                    {
                        page = new TeacherTaskExamPage(this);
                        break;
                    }
                case PreviewType.SetScoreV25:
                    {
                        page = new SetScorePreviewPage(this);
                        break;
                    }
                case PreviewType.StudentGroup:
                    {
                        page = new GroupPreviewPage(this);
                        break;
                    }
                case PreviewType.PriseRankList:
                    {
                        page = new PriseRankListPreviewPage(this);
                        break;
                    }
                case PreviewType.TimelyTestRandom:
                    {
                        page = new TimelyTestRandomPage(this);
                        break;
                    }
                case PreviewType.PPTErrorPage:
                    {
                        page = new PPTErrorPreviewPage(this);
                        break;
                    }
                case PreviewType.GroupPriseRankList:
                    {
                        page = new GroupPriseRankListPage(this);
                        break;
                    }
                case PreviewType.TaskToBoard:
                    {
                        page = new TaskToBoardPage(this);
                        break;
                    }
                default:
                    // Unknown types throw before anything is added to `_pages`, so the list and
                    // Current stay unchanged.
                    throw new PreviewException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "PreviewType"));
            }
            // Here -1 is replaced with the lesson's PrimaryScreenIndex, not with
            // DefaultPrimaryScreenIndex as in GetPage. For example, CreatePage(WebPage, -1) with
            // lesson primary 2 stores ScreenIndex 2. Other negative values are kept as given.
            page.ScreenIndex = screenIndex;
            ///////////////////////////////////////////////////////////////
            //小于0的情况，使用主屏进行显示
            /////////////////////////////////////////////////////////////
            if (page.ScreenIndex == -1)
                page.ScreenIndex = PrimaryScreenIndex;
            _pages.Add(page);
            Current = page;
            return page;
        }

        /// <summary>
        /// Resolves -1 to DefaultPrimaryScreenIndex, then looks up the exact type and screen pair.
        /// A found page becomes Current. When nothing is found and createNewIfNotExists is false,
        /// the method returns null and Current stays as it was, while Previous has already been
        /// overwritten. For example, GetPage(WebPage, 1, false) with no WebPage page on screen 1 returns
        /// null.
        /// </summary>
        public IPreviewPage GetPage(PreviewType previewType, int screenIndex, bool createNewIfNotExists)
        {
            lock (_syncRoot)
            {
                ///////////////////////////////////////////////////////////////
                //小于0的情况，使用主屏进行显示
                /////////////////////////////////////////////////////////////
                Logger.Instance.Debug("PreviewActivity::GetPage, previewType={0}, index={1}, createNewIfNotExists={2}",
                    previewType, screenIndex, createNewIfNotExists);
                if (screenIndex == -1)
                    screenIndex = DefaultPrimaryScreenIndex;
                Previous = Current;
                IPreviewPage page;
                if (TryGetPage(previewType, screenIndex, out page))
                {
                    Current = page;
                }
                else
                {
                    if (createNewIfNotExists)
                        page = CreatePage(previewType, screenIndex);
                }
                return page;
            }
        }

        /// <summary>
        /// Unlike GetPage, screenIndex is used as given, so -1 matches only a page whose
        /// ScreenIndex is literally -1. A tracked page counts only while its window handle is
        /// visible.
        /// </summary>
        public bool PageExists(PreviewType previewType, int screenIndex)
        {
             lock (_syncRoot)
             {
                 bool result = false;
                 IPreviewPage page;
                 result = TryGetPage(previewType, screenIndex, out page);
                 // When a tracked page is found, its visibility is the answer even if it is false.
                 // The WelneZo handle check below runs only for pages that are not in the list
                 // at all.
                 if (result)
                     return Win32API.IsWindowVisible(page.PageHandle);
                 if (previewType == PreviewType.WelneZo)
                 {
                     // The lesson stores the WelneZo window handle as an int. When that window
                     // is visible but no page is tracked, a page entry is created for it, which
                     // also makes it Current, so later calls find it through TryGetPage.
                     var pageHandle = (IntPtr)ClassroomFacade.Instance.Lession.GetCurrentLessonStatusValue<int>(LessonStatusValues.MainHandle);
                     if (pageHandle!=IntPtr.Zero)
                     {
                         if (Win32API.IsWindowVisible(pageHandle))
                         {
                             CreatePage(previewType,screenIndex);
                             return true;
                         }
                     }
                 }
                 return result;
            }
        }

        /// <summary>
        /// Only drops the page from the list and does not close its window. A missing page is
        /// silently ignored.
        /// </summary>
        public void RemovePage(PreviewType previewType, int screenIndex)
        {
            lock (_syncRoot)
            {
                Logger.Instance.Debug("PreviewActivity::RemovePage, previewType={0}, index={1}",
                    previewType, screenIndex);
                IPreviewPage page;
                bool exists =TryGetPage(previewType, screenIndex, out page);
                if (exists)
                    _pages.Remove(page);
            }
        }

        /// <summary>
        /// Only changes the index that lookups match against. If a page of the same type already
        /// sits on `to`, both now share the pair, and whichever comes first in `_pages` wins later
        /// lookups.
        /// </summary>
        public void MovePage(PreviewType previewType, int from, int to)
        {
            lock (_syncRoot)
            {
                Logger.Instance.Debug("PreviewActivity::MovePage, previewType={0}, from={1}, to={2}",
                    previewType, from, to);
                IPreviewPage page;
                bool exists = TryGetPage(previewType, from, out page);
                if (exists)
                    page.ScreenIndex = to;
            }
        }

        /// <summary>
        /// Clears every screen's student assignment, then closes all pages except WelneZo,
        /// Assitant, PPTPreview and PPTErrorPreview. SubmitStatistics is also kept open while
        /// LessionState has a current task. Closed pages are not removed from `_pages` here.
        /// </summary>
        public void ReturnCourseware()
        {
            if (Current == null) return;
            lock (_syncRoot)
            {
                try
                {
                    ClearSyncScreenInfo();
                    // The loop walks a snapshot from last to first, so it does not depend on
                    // `_pages` staying unchanged while pages close. An exception stops the loop
                    // and is only logged, which leaves earlier-created pages open.
                    var pages = _pages.ToArray();
                    for (int i = pages.Length - 1; i >= 0; i--)
                    {
                        if (i < 0) break;
                        var item = pages[i];
                        if (item.PreviewType != PreviewType.WelneZo && item.PreviewType != PreviewType.AssistantPage &&
                            item.PreviewType != PreviewType.PPTPage && item.PreviewType != PreviewType.PPTErrorPage)
                        {
                            if (LessionState.Instance.CurrentTask != null &&
                                item.PreviewType == PreviewType.SubmitStatisticsPage)
                                continue;
                            Logger.Instance.Debug("Close: {0}", item.PreviewType);
                            if (item != null)
                                pages[i].Close(false);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error("ReturnCourseware: {0}", ex.ToString());
                }
            }
           
        }

        public void EnableCourseware(bool enabled)
        {
            lock (_syncRoot)
            {
                EnableCoursewareInternal(enabled);
            }
        }

        /// <summary>
        /// Calls Close(false) from the last page to the first, then empties the list and clears the
        /// per-screen student assignments whether or not any page existed.
        /// </summary>
        public void CloseAll()
        {
            lock (_syncRoot)
            {
                if (_pages.Count > 0)
                {
                    IPreviewPage[] pages = new IPreviewPage[_pages.Count];
                    _pages.CopyTo(pages, 0);
                    for (int i = pages.Length - 1; i >= 0; i--)
                        _pages[i].Close(false);
                }
                _pages.Clear();
                ClearSyncScreenInfo();
            }
        }

        public void Statis() { }

        /// <summary>
        /// Resets each screen entry to no student and no page but keeps the entries themselves.
        /// This matters because SyncScreen and the form refresh look entries up by rscreenindex and
        /// expect to find one for every screen.
        /// </summary>
        public void ClearSyncScreenInfo()
        {
            _globalScreensInfo.ForEach(g => {
                g.rstudentid = string.Empty;
                g.rstudentname = string.Empty;
                g.Page = null;
                });
        }

        /// <summary>
        /// Looks only on screen index 0, so a WelneZo page moved to another screen is not
        /// affected. The page is activated only when enabling.
        /// </summary>
        private void EnableCoursewareInternal(bool enabled)
        {
            IPreviewPage page;
            if (TryGetPage(PreviewType.WelneZo, 0, out page))
            {
                WelneZoPreivewPage livePage = page as WelneZoPreivewPage;
                if (livePage != null)
                {
                    livePage.EnablePage(enabled);
                    if (enabled)
                        livePage.Active();
                }
            }
        }

        /// <summary>
        /// Performs a linear scan that returns the first page whose type and screen index both
        /// equal the arguments. It takes no lock itself; the public callers above hold `_syncRoot`.
        /// </summary>
        private bool TryGetPage(PreviewType pageType, int screenIndex, out IPreviewPage page)
        {
            page = null;
            foreach (IPreviewPage item in _pages)
            {
                //////////////////////////////////////////////////////
                //当窗口页面停靠边框时，获取到的屏幕索引不为-1,Bug修改为屏类型和屏索引一致则返回页面，
                /////////////////////////////////////////////////////
                if (item.PreviewType == pageType && item.ScreenIndex == screenIndex)
                {
                    page = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 将答题状态区html文档转换图片jpg
        /// </summary>
        /// <param name="html">html文档内容</param>
        /// <param name="path">保存路径</param>
        public void ConvertPaperResultToImage(string html, string path)
        {
            // Rendering runs on a one-thread StaTaskScheduler, so it happens in a single-threaded
            // apartment. The image size is the primary screen's bounds, for example 1920x1080.
            // Wait allows 3000 * 10 = 30000 ms; after a timeout the method returns while rendering
            // may still be running and the file may not exist yet. A faulted task surfaces from
            // Wait as an AggregateException.
            var staTask = new StaTaskScheduler(1);
            var task = Task.Factory.StartNew(() =>
            {
                using (var img = new HtmlToBitmapConverter().Render(html, new Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height)))
                {
                    img.Save(path);
                    img.Dispose();
                }
            }, CancellationToken.None, TaskCreationOptions.None, staTask);
            task.ContinueWith(t => staTask.Dispose(), TaskScheduler.Default);
            task.Wait(3000 * 10);
        }

        /// <summary>
        /// 将答题状态区html文档转换图片jpg
        /// </summary>
        /// <param name="uri">uri地址</param>
        /// <param name="path">保存路径</param>
        public void ConvertPaperResultToImage(Uri uri, string path)
        {
            // Same scheduling, size and 30-second wait as the HTML overload, but the converter
            // loads the page from the given URI instead of an HTML string.
            var staTask = new StaTaskScheduler(1);
            var task = Task.Factory.StartNew(() =>
            {
                using (
                    var img = new HtmlToBitmapConverter().Render(uri,
                        new Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width,
                            System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height)))
                {
                    img.Save(path);
                }
            }, CancellationToken.None, TaskCreationOptions.None, staTask);
            task.ContinueWith(t => staTask.Dispose(), TaskScheduler.Default);
            task.Wait(3000 * 10);
        }

        /// <summary>
        /// 获取主屏索引
        /// </summary>
        public int DefaultPrimaryScreenIndex
        {
            get {
                // Comes from Common and is independent of the lesson's stored primary index.
                // GetPage and TryGetNextScreen use it to resolve -1, and TryGetNextScreen uses it
                // to skip a screen.
                return Common.GetDefaultPrimaryScreenIndex();
            }
        }

        /// <summary>
        /// The value is stored in the lesson status, so it is read fresh on every access.
        /// </summary>
        public int PrimaryScreenIndex
        {
            get 
            {
                var index = ClassroomFacade.Instance.Lession.GetCurrentLessonStatusValue<int>(LessonStatusValues.PrimaryScreenIndex);
                return index;
            }
            set
            {
                // When the value changes, the Multi, Assitant and WelneZo pages on the old
                // primary screen are moved to the new one, and each is created first if it does
                // not exist. The status is written only afterwards, so all three GetPage calls
                // still read the old index. For example, changing from 0 to 2 moves those three
                // pages from screen 0 to screen 2. Each GetPage call also shifts Current and
                // Previous.
                if (value != PrimaryScreenIndex)
                {
                    this.GetPage(PreviewType.MultiResultsView,PrimaryScreenIndex,true).ScreenIndex =value;
                    this.GetPage(PreviewType.AssistantPage, PrimaryScreenIndex, true).ScreenIndex = value;
                    this.GetPage(PreviewType.WelneZo,PrimaryScreenIndex,true).ScreenIndex =value;
                }
                ClassroomFacade.Instance.Lession.SetCurrentLessonStatusValue<int>(LessonStatusValues.PrimaryScreenIndex, value);
            }
        }

        /// <summary>
        /// Indices that are not keys in the screen table fall back to PrimaryScreenIndex. A
        /// fallback index that is not a key makes the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public Screen GetScreen(int screenIndex)
        {
            Logger.Instance.Debug("PreviewActivity::GetScreen, index={0}", screenIndex);
            if (!_screens.ContainsKey(screenIndex))
                screenIndex = PrimaryScreenIndex;
            return _screens[screenIndex];
        }

        /// <summary>
        /// Returns true as soon as any visible page sits on the screen. With ignoreBookPage,
        /// visible WelneZo, Assitant and SubmitStatistics pages do not count, so a screen that
        /// shows only courseware is treated as free.
        /// </summary>
        public bool CheckScreenPage(int screenIndex, bool ignoreBookPage)
        {
            Logger.Instance.Debug("PreviewActivity::CheckScreenPage, screenIndex={0}", screenIndex);
            foreach (var item in _pages)
            {
                Logger.Instance.Debug("PreviewActivity::CheckScreenPage, pagetype={0}, index={1}, visible={2}", item.PreviewType, item.ScreenIndex, item.Visiable);
                if (item.Visiable)
                {
                    //忽略当前课件页面
                    if (!ignoreBookPage
                        || ((item.PreviewType != PreviewType.WelneZo) &&
                       (item.PreviewType != PreviewType.AssistantPage)
                       && (item.PreviewType != PreviewType.SubmitStatisticsPage)))
                    {
                        if (item.ScreenIndex == screenIndex)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the lesson status only and returns its result. Unlike the PrimaryScreenIndex
        /// setter, it does not move the Multi, Assitant or WelneZo pages.
        /// </summary>
        public bool ChangePrimary(int screenIndex)
        {
            Logger.Instance.Debug("PreviewActivity::ChangePrimary, screenIndex={0}", screenIndex);
            return ClassroomFacade.Instance.Lession.SetCurrentLessonStatusValue<int>(LessonStatusValues.PrimaryScreenIndex, screenIndex);
        }

        public bool TryGetNextScreen(ScreenPosition screenPos, out int screenIndex)
        {
            return TryGetNextScreen(screenPos, PrimaryScreenIndex, out screenIndex);
        }

        /// <summary>
        /// Moves left (step -1) or right (step +1) from `start` and returns the first screen in
        /// range that has no visible non-courseware page. The default primary screen is skipped
        /// only when it is the very first candidate. For example, with 4 screens, start 1, default
        /// primary 2 and Right: the first candidate is 2, which is skipped to 3, and 3 is returned
        /// if free; if 3 is busy, index 4 ends the loop and the method returns false with -1.
        /// </summary>
        public bool TryGetNextScreen(ScreenPosition screenPos, int start, out int screenIndex)
        {
            Logger.Instance.Debug("PreviewActivity::TryGetNextScreen, screenPos={0}", screenPos);
            screenIndex = -1;
            var step = 0;
            var indexForNow = start;
            if (indexForNow == -1)
                indexForNow = DefaultPrimaryScreenIndex;
            bool result = false;
            switch (screenPos)
            {
                case ScreenPosition.NearLeft:
                    step = -1;
                    break;
                case ScreenPosition.NearRight:
                    step = 1;
                    break;
                default:
                    break;
            }
            var index = indexForNow + step;
            if (index == DefaultPrimaryScreenIndex)
                index = index + step;
            // The range check uses `_screens.Count`, so it relies on keys running contiguously
            // from 0, as they do when every screen is mapped.
            while (index >= 0 && index < _screens.Count)
            {
                if (!CheckScreenPage(index, true))
                {
                    screenIndex = index;
                    result = true;
                    break;
                }
                index += step;
            }
            Logger.Instance.Debug("PreviewActivity::TryGetNextScreen, ret={0}, out screenIndex={1}", result, screenIndex);
            return result;
        }

        /// <summary>
        /// Applies one assignment to every screen in the table. For each screen, it collects that
        /// screen's ScreenInfo entries as students. If the first student has an id, it opens the
        /// page that shows that student; otherwise it closes that page. An exception on one screen
        /// leaves the screens already processed applied, skips the rest, and skips the form refresh
        /// at the end.
        /// </summary>
        public void SyncScreen(int rtasktype, string rtaskid, ScreenInfo[] rscreens)
        {
             LessionPreviewType taskType = (LessionPreviewType)rtasktype;
            RStudent[] rstudents;
            foreach (var screen in ClassroomFacade.Instance.Preview.Screens)
            {
                #region 获取文件恢复状态信息
                // Several entries with the same screen index mean several students on that screen,
                // which sends most task types to the Multi page.
                ScreenInfo[] arrSc = rscreens.Where(s => s.rscreenindex == screen.Key).ToArray<ScreenInfo>();
                rstudents = new RStudent[arrSc.Length];
                for (int j = 0; j < arrSc.Length; j++)
                {
                    rstudents[j] = new RStudent()
                    {
                        rstudentid = arrSc[j].rstudentid,
                        rstudentname = arrSc[j].rstudentname
                    };
                }
                #endregion

                if (rstudents.Length >= 1 && !string.IsNullOrEmpty(rstudents[0].rstudentid))
                {
                    // A student with no stored result for this task aborts the whole sync with a
                    // localized message that includes the student's name, or an empty name when it
                    // is null.
                    var configResult = ClassroomFacade.Instance.Lession.HasStudentResult(taskType, rtaskid, rstudents[0].rstudentid);
                    if (!configResult)
                    {
                        throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("preview_message_006"),
                            (rstudents[0].rstudentname ?? "")));
                    }
                    IPreviewPage page = null;
                    // The HTML path is derived from the result image path by replacing ".jpg", for
                    // example "x/a.jpg" becomes "x/a.html"; every occurrence of ".jpg" is
                    // replaced. Several students, or the primary screen, use the Multi page with
                    // all students; a single student on another screen uses ExamPreviewOne.
                    if (taskType == LessionPreviewType.Examination || taskType == LessionPreviewType.Homework)
                    {
                        var htmlPath = string.Empty;
                        if (taskType == LessionPreviewType.Examination)
                            htmlPath = ClassroomFacade.Instance.Lession.GetExaminationAnswerImagePath(rstudents[0].rstudentid, rtaskid).Replace(".jpg", ".html");
                        else if (taskType == LessionPreviewType.Homework)
                            htmlPath = ClassroomFacade.Instance.Lession.GetHomeworkResultImagePath(rstudents[0].rstudentid).Replace(".jpg", ".html");
                        if (rstudents.Length > 1 || ClassroomFacade.Instance.Preview.PrimaryScreenIndex == screen.Key)
                        {
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, screen.Key, true)
                             .Open(taskType, rstudents, rtaskid, string.Empty);
                            // The second GetPage finds the page just opened, so `page` holds the
                            // same instance for recording below. The call also shifts Previous and
                            // Current again.
                            page = ClassroomFacade.Instance.Preview
                              .GetPage(PreviewType.MultiResultsView, screen.Key, true);
                        }
                        else
                        {
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.PreviewOnePage, screen.Key, true)
                            .Open(rstudents[0].rstudentid, htmlPath, taskType, rtaskid, rstudents[0].rstudentname);
                            page = ClassroomFacade.Instance.Preview
                              .GetPage(PreviewType.PreviewOnePage, screen.Key, true);
                        }
                    }
                    else if (taskType == LessionPreviewType.TimelyTesting)
                    {
                        var type = ClassroomFacade.Instance.Lession.GetTestType(rtaskid);
                        if (taskType == LessionPreviewType.TimelyTesting && type == (int)TimelyTestType.Record)
                        {
                            var studentTimelyTest = new List<object>();
                            for (int j = 0; j < rstudents.Length; j++)
                            {
                                var student = ClassroomFacade.Instance.ClassRoom.GetStudent(rstudents[j].rstudentid);
                                var recordPath = ClassroomFacade.Instance.Lession.GetTimelyTestResultPath(rstudents[j].rstudentid, rtaskid);
                                dynamic stu = new System.Dynamic.ExpandoObject();
                                stu.studentid = rstudents[j].rstudentid;
                                stu.studentname = rstudents[j].rstudentname;
                                stu.record = recordPath;
                                stu.PhotoLocalPath = student.PhotoLocalPath;
                                studentTimelyTest.Add(stu);
                            }
                            page = ClassroomFacade.Instance.Preview.GetPage(PreviewType.RecordPage, screen.Key, true);
                            page.Open(taskType, studentTimelyTest.ToArray());
                        }
                        else
                        {
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, screen.Key, true)
                            .Open(taskType, rstudents, rtaskid, string.Empty);
                            page = ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, screen.Key, true);
                        }
                    }
                    else if (taskType == LessionPreviewType.PicturePro)
                    {
                        if (rstudents.Length > 1 || ClassroomFacade.Instance.Preview.PrimaryScreenIndex == screen.Key)
                        {
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, screen.Key, true)
                            .Open(taskType, rstudents, rtaskid, string.Empty);
                            page = ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, screen.Key, true);
                        }
                        else
                        {
                            var htmlPath = ClassroomFacade.Instance.Lession.HasStudentResultReturnPath(taskType, rtaskid, rstudents[0].rstudentid);
                            page = ClassroomFacade.Instance.Preview.GetPage(PreviewType.ImagePage, screen.Key, true);
                            page.Open(htmlPath, rstudents[0].rstudentname);
                        }
                    }
                    else
                    {
                        if (rstudents.Length > 1 || ClassroomFacade.Instance.Preview.PrimaryScreenIndex == screen.Key)
                        {
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, screen.Key, true)
                            .Open(taskType, rstudents, rtaskid, string.Empty);
                            page = ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, screen.Key, true);
                        }
                        else
                        {
                            var htmlPath = ClassroomFacade.Instance.Lession.HasStudentResultReturnPath(taskType, rtaskid, rstudents[0].rstudentid);
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, screen.Key, true)
                            .Open(htmlPath, rstudents[0].rstudentid, rstudents[0].rstudentname, rtaskid);
                            page = ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, screen.Key, true);
                        }
                    }
                    // ReloadScreens creates exactly one entry per screen key, so this lookup finds
                    // an entry for every screen iterated here.
                    LocalAllScreenInfo currentScreen = _globalScreensInfo.Where(s => s.rscreenindex == screen.Key).FirstOrDefault();
                    currentScreen.rstudentid = rstudents[0].rstudentid;
                    currentScreen.rstudentname = rstudents[0].rstudentname;
                    currentScreen.Page = page; 
                }
                else
                {
                    // The close branch mirrors the open branch, so the page that would have shown
                    // this screen's student is closed. Because GetPage is called with true, a page
                    // that did not exist is created and then closed. PhotoTest timely tests close
                    // both StudentImageSubmit and Multi, Record tests close with true, and the
                    // last branch picks Multi only by the primary screen and ignores the count.
                    if (taskType == LessionPreviewType.Examination || taskType == LessionPreviewType.Homework)
                    {
                        if (rstudents.Length > 1 || ClassroomFacade.Instance.Preview.PrimaryScreenIndex == screen.Key)
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, screen.Key, true)
                                .Close(false);
                        else
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.PreviewOnePage, screen.Key, true)
                                .Close(false);
                    }
                    else if (taskType == LessionPreviewType.TimelyTesting)
                    {
                        var type = ClassroomFacade.Instance.Lession.GetTestType(rtaskid);
                        if (taskType == LessionPreviewType.TimelyTesting && type == (int)TimelyTestType.Record)
                        {
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.RecordPage, screen.Key, true)
                                .Close(true);
                        }
                        else if (type == (int)TimelyTestType.PhotoTest)
                        {
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.ImagePage, screen.Key, true)
                                .Close(false);
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, screen.Key, true)
                               .Close(false);
                        }
                        else
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, screen.Key, true)
                                .Close(false);
                    }
                    else if (taskType == LessionPreviewType.PicturePro)
                    {
                        if (rstudents.Length > 1 || ClassroomFacade.Instance.Preview.PrimaryScreenIndex == screen.Key)
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, screen.Key, true)
                              .Close(false);
                        else
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.ImagePage, screen.Key, true)
                                .Close(false);
                    }
                    else
                    {
                        if (ClassroomFacade.Instance.Preview.PrimaryScreenIndex == screen.Key)
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, screen.Key, true)
                                .Close(false);
                        else
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, screen.Key, true)
                                .Close(false);
                    }
                    // The screen keeps whatever the first entry's id and name are (empty when it
                    // has no entry), and loses its
                    // page reference, so the form refresh below shows it without a preview.
                    LocalAllScreenInfo scInfo1 = _globalScreensInfo.Where(s => s.rscreenindex == screen.Key).FirstOrDefault();
                    scInfo1.rstudentid = rstudents.Length > 0 ? rstudents[0].rstudentid : string.Empty;
                    scInfo1.rstudentname = rstudents.Length > 0 ? rstudents[0].rstudentname : string.Empty;
                    scInfo1.Page = null;
                }
            }

            // After all screens are applied, the primary screen's Multi page is fetched, and
            // created if missing. Its form is updated only when that form is a MultiPreviewExForm.
            var mPage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, ClassroomFacade.Instance.Preview.PrimaryScreenIndex, true);
            if (!(mPage is MultiPreviewPage))
                return;
            var page1 = (mPage as MultiPreviewPage).PageForm;
            if (page1 != null)
            {
                //同步左侧的子每个屏的子窗体的学生
                foreach (Control item in page1.layoutPanelScreens.Controls)
                {
                    if (item is ScreenPreviewBox)
                    {
                        var preBox = item as ScreenPreviewBox;
                        page1.Invoke(new Action(() =>
                        {
                            var now = _globalScreensInfo.Where(s => s.rscreenindex == preBox.ScreenIndex).FirstOrDefault();
                            if (now != null)
                            {
                                preBox.StudentName = now.rstudentname;
                                preBox.StudentID = now.rstudentid;
                                if (string.IsNullOrEmpty(now.rstudentid))
                                {
                                    preBox.PrevieImage = null;
                                }
                                else
                                {
                                    preBox.PrevieImage = PreviewResource.boy;
                                }
                                preBox.Page = now.Page;
                            }

                        }));
                    }
                }
                //同步每个内容子窗体的学生
                foreach (Control ctrl in page1.layout.Controls)
                {
                    if (ctrl is IPreviewBox)
                    {
                        var preBox = ctrl as IPreviewBox;
                        page1.Invoke(new Action(() =>
                        {
                            var now = _globalScreensInfo.Where(s => s.rstudentid == preBox.StudentId).FirstOrDefault();
                            if (now != null)
                            {
                                if (!string.IsNullOrEmpty( preBox.StudentId))
                                {
                                    preBox.IsPreviewShow = true;
                                }
                                else
                                {
                                    preBox.IsPreviewShow = false;
                                }
                                
                                preBox.FilePage = now.Page;
                            }
                            else
                            {
                                preBox.IsPreviewShow = false;
                            }
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Process sets this while a request is being applied and skips popping while it is true.
        /// It also resets it after every loop pass.
        /// </summary>
        public bool IsProcessSyncScreen { get; set; }

        /// <summary>
        /// Only queues the request and returns at once. Process applies it within about 500 ms, and
        /// any newer request pushed before then replaces it.
        /// </summary>
        public void ProcessSyncScreen(int rprimaryscreenindex, int rtype, int rtasktype, string rtaskid, ScreenInfo[] rscreens)
        {
            lock (SyncScreensData)
            {
                SyncScreensData.Push(new SyncScreenInfo()
                {
                    rprimaryscreenindex = rprimaryscreenindex,
                    rtype = rtype,
                    rtasktype = rtasktype,
                    rtaskid = rtaskid,
                    rscreens = rscreens
                });
            }
        }

        /// <summary>
        /// Runs for the life of the process. Every 500 ms it takes the newest request, discards
        /// older ones, sets the primary index (which moves the primary-screen pages when it
        /// changes), and calls SyncScreen. A failed request is only logged and is not retried,
        /// because it was already removed from the stack.
        /// </summary>
        private void Process()
        {
            while (true)
            {
                try
                {
                    System.Threading.Thread.Sleep(500);
                    if (SyncScreensData.Count > 0 && !IsProcessSyncScreen)
                    {
                        SyncScreenInfo ssinfo;
                        lock (SyncScreensData)
                        {
                            ssinfo = SyncScreensData.Pop();
                            SyncScreensData.Clear();
                        }
                        IsProcessSyncScreen = true;
                        if (ssinfo != null)
                        {
                            ClassroomFacade.Instance.Preview.PrimaryScreenIndex = ssinfo.rprimaryscreenindex;
                            SyncScreen(ssinfo.rtasktype, ssinfo.rtaskid, ssinfo.rscreens);
                        }
                        IsProcessSyncScreen = false;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error("PreivewActivity::Process," + ex.Message);
                }
                finally
                {
                    IsProcessSyncScreen = false;
                }
            }
        }

        /// <summary>
        /// Rebuilds the screen table and the per-screen entries together, which also drops every
        /// current student assignment. With the MultiScreen licence flag, all screens are mapped
        /// left to right; for example, screens at X = -1920, 0 and 1920 become indices 0, 1 and 2,
        /// with the primary screen at 1. Without the flag only the primary screen is kept.
        /// </summary>
        public void ReloadScreens()
        {
            _screens.Clear();
            _globalScreensInfo.Clear();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("#####screen mapping table####");
            // Performs a bit test, so other function flags in the same licence value do not affect
            // the choice.
            var type = (FunctionType)LicenseData.Instance.GetData(LicenseDataType.Func);
            int pIndex;
            if ((type & FunctionType.MultiScreens) == FunctionType.MultiScreens)
            {
                var screens = Screen.AllScreens.OrderBy(s => s.Bounds.X).ToList();
                for (int i = 0; i < screens.Count(); i++)
                {
                    sb.AppendLine(string.Format("screen, index={0}, X={1}, Y={2}", i, screens[i].Bounds.X, screens[i].Bounds.Y));
                    _screens.Add(i, screens[i]);
                    _globalScreensInfo.Add(new LocalAllScreenInfo()
                    {
                        rscreenindex = i,
                        rstudentid = string.Empty,
                        rstudentname = string.Empty,
                        Page = null
                    });
                }
            }
            else
            {
                // The primary screen's position in the X-sorted list becomes its key, so a primary
                // screen with one display to its left is stored under 1. If no screen reports
                // Primary, the leftmost screen is used under key 0.
                pIndex = 0;
                var screen = Screen.AllScreens.OrderBy(s => s.Bounds.X).ToList();
                for (int i = 0; i < screen.Count(); i++)
                {
                    if (screen[i].Primary)
                    {
                        pIndex = i;
                        break;
                    }
                   
                }
                _screens.Add(pIndex, screen[pIndex]);
                _globalScreensInfo.Add(new LocalAllScreenInfo()
                {
                    rscreenindex = pIndex,
                    rstudentid = string.Empty,
                    rstudentname = string.Empty,
                    Page = null
                });
            }
            // The mapping table is logged once per reload, listing each index with the X and Y
            // position it was given.
            sb.AppendLine("#############################");
            Logger.Instance.Debug(sb.ToString());
        }
    }
}
