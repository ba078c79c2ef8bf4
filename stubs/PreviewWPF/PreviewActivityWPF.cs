/*
 * Stand-in for the WPF preview windows of the teacher's PC (ClassroomFacade's previewactivitywpf),
 * which do not run here (WPF). Each page a caller asks for (by preview type and screen) is kept
 * with the arguments it was last opened with and whether it is shown; pages move between screens,
 * close, and are all closed at the end of a lesson. The screens are this machine's screens. Paper
 * results are not rendered to images (that needs the browser control of the WPF host).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;

namespace PreviewWPF
{
    public class PreviewActivityWPF : IPreviewActivity
    {
        private readonly object sync = new object();
        private readonly List<PreviewPage> _pages = new List<PreviewPage>();

        public PreviewActivityWPF()
        {
            GlobalScreensInfo = new List<LocalAllScreenInfo>();
            ReloadScreens();
        }

        public IServiceHost Host { get; set; }

        public IPreviewPage Current { get; private set; }

        public int PrimaryScreenIndex { get; set; }

        public int DefaultPrimaryScreenIndex
        {
            get { return 0; }
        }

        public bool IsProcessSyncScreen { get; set; }

        public Dictionary<int, Screen> Screens { get; private set; }

        public List<LocalAllScreenInfo> GlobalScreensInfo { get; set; }

        /// <summary>
        /// Whether the courseware page takes input (EnableCourseware).
        /// </summary>
        public bool CoursewareEnabled { get; private set; } = true;

        /// <summary>
        /// The pages kept, shown or not.
        /// </summary>
        public IList<IPreviewPage> Pages
        {
            get { lock (sync) { return _pages.Cast<IPreviewPage>().ToList(); } }
        }

        public IPreviewPage CreatePage(PreviewType previewType, int screenIndex)
        {
            lock (sync)
            {
                var page = new PreviewPage(this, previewType, screenIndex);
                _pages.Add(page);
                return page;
            }
        }

        public IPreviewPage GetPage(PreviewType previewType, int screenIndex = -1, bool createNewIfNotExists = true)
        {
            lock (sync)
            {
                var page = _pages.FirstOrDefault(p => p.PreviewType == previewType && (screenIndex < 0 || p.ScreenIndex == screenIndex));
                if (page == null && createNewIfNotExists)
                {
                    page = (PreviewPage)CreatePage(previewType, screenIndex < 0 ? PrimaryScreenIndex : screenIndex);
                }
                return page;
            }
        }

        public bool PageExists(PreviewType previewType, int screenIndex = 0)
        {
            lock (sync)
            {
                return _pages.Any(p => p.PreviewType == previewType && p.ScreenIndex == screenIndex);
            }
        }

        /// <summary>
        /// Back to the courseware: the other pages of the primary screen are hidden.
        /// </summary>
        public void ReturnCourseware()
        {
            lock (sync)
            {
                foreach (var page in _pages.Where(p => p.ScreenIndex == PrimaryScreenIndex && p.Visiable).ToList())
                {
                    page.Close(true);
                }
            }
        }

        public void EnableCourseware(bool enabled)
        {
            CoursewareEnabled = enabled;
        }

        public void RemovePage(PreviewType previewType, int screenIndex = 0)
        {
            lock (sync)
            {
                _pages.RemoveAll(p => p.PreviewType == previewType && p.ScreenIndex == screenIndex);
            }
        }

        public void MovePage(PreviewType previewType, int from, int to)
        {
            lock (sync)
            {
                foreach (var page in _pages.Where(p => p.PreviewType == previewType && p.ScreenIndex == from))
                {
                    page.ScreenIndex = to;
                }
            }
        }

        public void CloseAll()
        {
            lock (sync)
            {
                foreach (var page in _pages.ToList())
                {
                    page.Close(false);
                }
                _pages.Clear();
                Current = null;
            }
        }

        public void ConvertPaperResultToImage(string html, string path)
        {
            throw new NotSupportedException("The WPF preview host is not here to render " + path);
        }

        public void ConvertPaperResultToImage(Uri uri, string path)
        {
            throw new NotSupportedException("The WPF preview host is not here to render " + uri);
        }

        public Screen GetScreen(int screenIndex)
        {
            Screen screen;
            return Screens.TryGetValue(screenIndex, out screen) ? screen : null;
        }

        public bool CheckScreenPage(int screenIndex, bool ignoreBookPage = true)
        {
            lock (sync)
            {
                return _pages.Any(p => p.ScreenIndex == screenIndex && p.Visiable
                    && !(ignoreBookPage && (p.PreviewType == PreviewType.WelneZo || p.PreviewType == PreviewType.PPTPage)));
            }
        }

        public bool ChangePrimary(int screenIndex)
        {
            if (!Screens.ContainsKey(screenIndex))
                return false;
            PrimaryScreenIndex = screenIndex;
            return true;
        }

        public bool TryGetNextScreen(ScreenPosition pos, int start, out int screenIndex)
        {
            int step = pos == ScreenPosition.NearLeft ? -1 : 1;
            screenIndex = start + step;
            return Screens.ContainsKey(screenIndex);
        }

        public bool TryGetNextScreen(ScreenPosition pos, out int screenIndex)
        {
            return TryGetNextScreen(pos, PrimaryScreenIndex, out screenIndex);
        }

        /// <summary>
        /// This machine's screens from left to right.
        /// </summary>
        public void ReloadScreens()
        {
            var screens = Screen.AllScreens.OrderBy(s => s.Bounds.X).ToList();
            Screens = screens.Select((s, i) => new { s, i }).ToDictionary(x => x.i, x => x.s);
        }

        public void SyncScreen(int rtasktype, string rtaskid, ScreenInfo[] rscreens)
        {
            ProcessSyncScreen(PrimaryScreenIndex, 0, rtasktype, rtaskid, rscreens);
        }

        public void ProcessSyncScreen(int rprimaryscreenindex, int rtype, int rtasktype, string rtaskid, ScreenInfo[] rscreens)
        {
            PrimaryScreenIndex = rprimaryscreenindex;
            GlobalScreensInfo = (rscreens ?? new ScreenInfo[0])
                .Select(s => new LocalAllScreenInfo { rscreenindex = s.rscreenindex, rstudentid = s.rstudentid, rstudentname = s.rstudentname, Page = GetPage(PreviewType.ScreenView, s.rscreenindex, false) })
                .ToList();
        }

        public void ClearSyncScreenInfo()
        {
            GlobalScreensInfo = new List<LocalAllScreenInfo>();
        }

        public void Statis()
        {
        }

        internal void Shown(PreviewPage page)
        {
            Current = page;
        }
    }
}
