/*
 * Drives a PowerPoint-compatible COM host to turn a presentation's slides into BMP page files and
 * reports each page as it appears. The host's process ID is found from its window handle, and the
 * process name decides the host type. That type picks the route in PrintOut: the WPS host prints
 * to a virtual printer that keeps rewriting one fixed file, and other hosts export each slide
 * directly. FileSystemWatcher handlers collect the finished pages into a shared list and raise
 * SlidePrintOutProgressChanged on background threads, and a timer thread switches the watchers off
 * three seconds after PrintOut returns. Static members hold host details shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Office.Interop.PowerPoint;
using System.Runtime.InteropServices;
using System.IO;
using PowerPointControlLib.Comms;

namespace PowerPointControlLib
{
    /// <summary>
    /// PowerPoint 辅助 程序
    /// </summary>
    public class PowerPointPrintHelper
    {
        /// <summary>
        /// Holds the message of the most recent exception caught in PrintOut; it is shared by all
        /// instances and is not reset when a later call succeeds.
        /// </summary>
        public static string ErrInfo = "";
        /// <summary>
        /// 是否初始化过PPT宿主，与属性IsUseInitialized不同的地方在于前析为设值，理解后者为调用方使用
        /// </summary>
        public static bool IsUseInitialized { get; set; }
        /// <summary>
        /// Set by both InitializPPTHost and the constructor, so it reflects whichever of them ran
        /// last; it changes only when the host process is named WPP.
        /// </summary>
        public static PPTHostTypes PPTUseHostType { get; private set; }

        public static string PPTHostVersion { get; private set; }

        /// <summary>
        /// Takes the text before the first dot of PPTHostVersion, so "16.0.1234" gives 16; an empty
        /// version or a non-numeric first part gives 0.
        /// </summary>
        public static int PPTHostMainVersion
        {
            get
            {
                int rValue = 0;
                if (string.IsNullOrEmpty(PPTHostVersion) == false)
                {
                    string[] lsInfo = PPTHostVersion.Split('.');
                    if (lsInfo != null && lsInfo.Length > 0)
                    {
                        int.TryParse(lsInfo[0], out rValue);
                    }
                }
                return rValue;
            }
        }
        /// <summary>
        /// Probes the host once per process and records its type and version without keeping it. It
        /// creates the Application up to three times, finds the owning process through the main
        /// window handle, and reads the version from the executable's file version info. If that
        /// read throws, the version comes from AnyBitsProcessConsoleManager instead. At the end the
        /// Application is quit only when it has no open presentations, so a host that already holds
        /// open presentations keeps running.
        /// </summary>
        public static void InitializPPTHost()
        {
            if (IsUseInitialized == false)
            {
                Microsoft.Office.Interop.PowerPoint.Application app = null;

                //新建PowerPointApplication的COM对象
                for (int loopi = 0; loopi < 3; loopi++) //尝试3次获取应用实例
                {
                    try
                    {
                        app = new Microsoft.Office.Interop.PowerPoint.Application();
                    }
                    catch (Exception ex)
                    {
                        // A failed creation goes straight to the next of the three attempts; if
                        // all fail, app stays null and nothing is recorded.
                        continue;
                    }
                    break;
                }

                if (app != null)
                {
                    int lsProcessID = 0;
                    WinAPI.GetWindowThreadProcessId(new IntPtr(app.HWND), out lsProcessID);
                    int ProcessID = lsProcessID;

                    Process process = Process.GetProcessById(ProcessID);
                    if (process != null)
                    {
                        try
                        {
                            switch (process.ProcessName.ToUpper())
                            {
                                case "WPP":
                                    {
                                        PPTUseHostType = PPTHostTypes.PowerPointWPS;
                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }
                        }
                        catch
                        {

                        }
                        // Marks whether the version came from the module info; only when that read
                        // threw is the fallback lookup tried.
                        bool lsNetFrom = false;
                        try
                        {
                            PPTHostVersion = process.MainModule.FileVersionInfo.FileVersion;
                            lsNetFrom = true;
                        }
                        catch
                        { 
                            
                        }
                        if (lsNetFrom == false)
                        {
                                string lsMsg = AnyBitsProcessConsoleManager.GetProcessInfo(ProcessID);
                                if (string.IsNullOrEmpty(lsMsg) == false)
                                {
                                    PPTHostVersion = lsMsg;
                                }
                        }
                        // Set only when a process object was obtained, so a later call repeats the
                        // probe if this one did not get that far.
                        IsUseInitialized = true;
                    }

                    try
                    {
                        // Reading Presentations.Count can itself throw on a dead host, so the quit
                        // logic sits inside an outer try that ignores such failures.
                        int q = app.Presentations.Count;
                        if (q == 0)
                        {
                            try
                            {
                                app.Quit();
                            }
                            catch (Exception err)
                            {
                                FenmeNo.Logger.TestLog.WriteLogAndRow(err.Message + err.Source + err.StackTrace, "static void InitializPPTHost()");
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
        private static PowerPointPrintHelper ShareInstance = null;
        /// <summary>
        /// Returns one shared helper and builds a new one when none exists or when the current one
        /// never initialised or has been disposed, since Dispose clears IsInitialized.
        /// </summary>
        public static PowerPointPrintHelper GetShareInstance()
        {
            if (ShareInstance == null || (ShareInstance != null && ShareInstance.IsInitialized==false))
            {
                ShareInstance = new PowerPointPrintHelper();
            }
            return ShareInstance;
        }
        /// <summary>
        /// 获取PPT缩略图（第一页），三次都失败时返回null
        /// </summary>
        /// <param name="srcPntFile">PPT路径</param>
        /// <returns>缩略图图像</returns>
        public static System.Drawing.Image Thumbnail(string srcPntFile)
        {
            for (int loopi = 0; loopi < 3; loopi++) //尝试3次
            {
                try
                {
                    PowerPointPrintHelper ppIndex = new PowerPointPrintHelper();
                    ppIndex.PrintOut(srcPntFile, 1, 1);
                    //页面文件由文件监控登记，最多等待2秒
                    for (int loopj = 0; loopj < 200 && ppIndex.PrintOutFiles.Length == 0; loopj++)
                    {
                        Thread.Sleep(10);
                    }
                    using (FileStream indexFileStream = new FileStream(ppIndex.PrintOutFiles[0], FileMode.Open, FileAccess.Read))
                    using (System.Drawing.Image image = System.Drawing.Image.FromStream(indexFileStream))
                    {
                        return new System.Drawing.Bitmap(image);
                    }
                }
                catch (Exception ex)
                {
                    FenmeNo.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace, "public static System.Drawing.Image Thumbnail(string srcPntFile)");
                }
            }
            return null;
        }
        /// <summary>
        /// Raised from background threads with the 1-based page number, the total for the run and
        /// the page file path; handlers must not assume the UI thread.
        /// </summary>
        public event SlidePrintOutProgressEventHandler SlidePrintOutProgressChanged;
        /// <summary>
        /// Office寄主对象
        /// </summary>
        public Microsoft.Office.Interop.PowerPoint.Application PowerPointApplication { get; private set; }
        /// <summary>
        /// 寄主码
        /// </summary>
        public int ProcessID { get; private set; }
        /// <summary>
        /// 寄主类型
        /// </summary>
        public PPTHostTypes PPTHostType { get; private set; }
        /// <summary>
        /// 初始化标识
        /// </summary>
        public bool IsInitialized { get; private set; }
        /// <summary>
        /// Output folder for the page bitmaps, read from the registry by GetPrintInfo; it is joined
        /// directly to file names, so it must end with a path separator.
        /// </summary>
        private string m_szBmpSourcePath;//800x600
        private int m_nOfficePageCount;
        /// <summary>
        /// The single fixed file that the WPS route watches; each printed page overwrites it.
        /// </summary>
        private string m_tempZeroPath = "";
        /// <summary>
        /// 构造函数
        /// </summary>
        public PowerPointPrintHelper()
        {
            IsPrintPrior = true;
            //新建PowerPointApplication的COM对象
            for (int loopi = 0; loopi < 3; loopi++) //尝试3次获取应用实例
            {
                try
                {
                    PowerPointApplication = new Microsoft.Office.Interop.PowerPoint.Application();

                    int lsProcessID = 0;
                    WinAPI.GetWindowThreadProcessId(new IntPtr(PowerPointApplication.HWND), out lsProcessID);
                    ProcessID = lsProcessID;

                    IsInitialized = true;
                }
                catch (Exception ex)
                {
                    FenmeNo.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace, "public PowerPointPrintHelper(string pptFilePath)");
                    Thread.Sleep(100);
                    continue;
                }
                break;
            }

            if (IsInitialized)
            {
                IsUseInitialized = true;
                Process process = Process.GetProcessById(ProcessID);
                if (process != null)
                {
                    try
                    {
                        switch (process.ProcessName.ToUpper())
                        {
                            case "WPP":
                                {
                                    PPTHostType = PPTHostTypes.PowerPointWPS;
                                    break;
                                }
                            default:
                                {
                                    break;
                                }
                        }
                    }
                    catch
                    {
                    }
                    PPTUseHostType = PPTHostType;
                }
                m_szBmpSourcePath = GetPrintInfo(out m_nOfficePageCount);
                m_tempZeroPath = string.Format("{0}TRACEPrint_Page0.bmp", m_szBmpSourcePath);
            }
        }
        /// <summary>
        /// Reset by each PrintOut call to true only for the WPS host type, and that value decides
        /// which output route the call takes.
        /// </summary>
        public bool IsPrintPrior { get; set; }
        private List<string> listPrintOut = new List<string> { };
        private System.IO.FileSystemWatcher m_fileSystemWatcherWPS = null;
        private System.IO.FileSystemWatcher m_fileSystemWatcherOffice = null;
        /// <summary>
        /// Background thread that turns the watchers off three seconds after a PrintOut call; a new
        /// call aborts any pending one so the watchers are not switched off in the middle of the
        /// new run.
        /// </summary>
        private Thread threadAutoSetRaisingEnable = null;
        /// <summary>
        /// Returns a copy taken under the list lock, so callers can enumerate it while handlers
        /// keep adding.
        /// </summary>
        public string[] PrintOutFiles { get { lock (listPrintOut) { return listPrintOut.ToArray(); } } }
        /// <summary>
        /// Prints or exports the slides from..to (1-based, inclusive) and returns true once output
        /// was started without an exception. Values of zero or less mean "not given". The method
        /// returns after the host finishes the print call or the exports. Page files may still be
        /// reported afterwards, until the watchers are switched off.
        /// </summary>
        public bool PrintOut(string pptFilePath, int from = -1, int to = -1)
        {
            bool result = false;
            IsPrintPrior = PPTHostType == PPTHostTypes.PowerPointWPS;
            if (threadAutoSetRaisingEnable != null)
            {
                try
                {
                    threadAutoSetRaisingEnable.Abort();
                    threadAutoSetRaisingEnable = null;
                }
                catch (Exception e)
                {
                }
            }
            if (IsInitialized)
            {
                // Counters and the page list are per call; progress events report their numbers
                // against totalCount.
                totalCount = 0;
                currentIndex = 0;
                lock (listPrintOut)
                {
                    listPrintOut.Clear();
                }
                try
                {
                    // Leftover page bitmaps from an earlier run are deleted so they are not
                    // reported again; a file that cannot be deleted is skipped without stopping
                    // the run.
                    var lsBmp = Directory.GetFiles(m_szBmpSourcePath, "TRACEPrint_Page*.bmp", SearchOption.TopDirectoryOnly);
                    if (lsBmp != null && lsBmp.Length > 0)
                    {
                        foreach (string file in lsBmp)
                        {
                            try
                            {
                                System.IO.File.Delete(file);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    FenmeNo.Logger.TestLog.WriteLogAndRow(e.ToString(), "bool PrintOut(string pptFilePath, int from = -1, int to = -1)");
                }
                Microsoft.Office.Interop.PowerPoint.Presentation pptPresentation = null;
                try
                {
                    //打开PPT文件
                    pptPresentation = PowerPointApplication.Presentations.Open(pptFilePath, Microsoft.Office.Core.MsoTriState.msoCTrue, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse);
                    if (pptPresentation != null)
                    {
                        int lsAllPageCount = pptPresentation.Slides.Count;

                        // Normalises the range against the slide count. With 3 slides,
                        // from=-1,to=5 becomes 1..3 (total 3); from=2,to=1 becomes 2..2 (total 1);
                        // from=2,to=-1 also becomes 2..2. Only when both stay at zero or below are
                        // all slides counted.
                        if (from <= 0 && to > 0)
                        {
                            from = 1;
                        }

                        if (to > lsAllPageCount)
                        {
                            to = lsAllPageCount;
                        }

                        if (to < from)
                        {
                            to = from;
                        }

                        if (from <= 0 && to <= 0)
                        {
                            totalCount = lsAllPageCount;
                        }
                        else
                        {
                            totalCount = to - from + 1;
                        }
                        switch (PPTHostType)
                        {
                            case PPTHostTypes.PowerPointWPS:
                                {
                                    // The watchers are created once per instance and reused. The
                                    // WPS watcher follows only the fixed Page0 file, while the
                                    // Office watcher matches every TRACEPrint_Page*.bmp in the
                                    // same folder, including the exported files below.
                                    if (m_fileSystemWatcherWPS == null)
                                    {
                                        m_fileSystemWatcherWPS = new System.IO.FileSystemWatcher();
                                        m_fileSystemWatcherWPS.Path = System.IO.Path.GetDirectoryName(m_tempZeroPath);
                                        m_fileSystemWatcherWPS.Filter = System.IO.Path.GetFileName(m_tempZeroPath);
                                        m_fileSystemWatcherWPS.Changed += new System.IO.FileSystemEventHandler(m_fileSystemWatcherWPS_Changed);
                                        m_fileSystemWatcherWPS.NotifyFilter = System.IO.NotifyFilters.FileName | System.IO.NotifyFilters.DirectoryName | System.IO.NotifyFilters.Attributes | System.IO.NotifyFilters.Size | System.IO.NotifyFilters.LastWrite | System.IO.NotifyFilters.LastAccess | System.IO.NotifyFilters.CreationTime | System.IO.NotifyFilters.Security; // 指定文件改变事件
                                    }
                                    m_fileSystemWatcherWPS.EnableRaisingEvents = true;//开启启用
                                    break;
                                }
                            default:
                                {
                                    if (m_fileSystemWatcherOffice == null)
                                    {
                                        m_fileSystemWatcherOffice = new System.IO.FileSystemWatcher();
                                        m_fileSystemWatcherOffice.Path = System.IO.Path.GetDirectoryName(m_tempZeroPath);
                                        m_fileSystemWatcherOffice.Filter = "TRACEPrint_Page*.bmp";
                                        m_fileSystemWatcherOffice.Changed += new System.IO.FileSystemEventHandler(m_fileSystemWatcherOffice_Changed);
                                        m_fileSystemWatcherOffice.NotifyFilter = System.IO.NotifyFilters.FileName | System.IO.NotifyFilters.DirectoryName | System.IO.NotifyFilters.Attributes | System.IO.NotifyFilters.Size | System.IO.NotifyFilters.LastWrite | System.IO.NotifyFilters.LastAccess | System.IO.NotifyFilters.CreationTime | System.IO.NotifyFilters.Security; // 指定文件改变事件
                                    }
                                    m_fileSystemWatcherOffice.EnableRaisingEvents = true;//开启启用
                                    break;
                                }
                        }
                        // Because IsPrintPrior was just set from the host type, this branch runs
                        // for the WPS host and the export branch runs for every other host.
                        if (PPTHostType == PPTHostTypes.PowerPointWPS || (PPTHostType == PPTHostTypes.PowerPointOffice && IsPrintPrior))
                        {
                            string lsPrtScrit = string.Empty;
                            // Foreground printing keeps the PrintOut call synchronous, and the
                            // output is one page per slide sent to the printer named TRACEPrint.
                            pptPresentation.PrintOptions.PrintInBackground = Microsoft.Office.Core.MsoTriState.msoFalse;
                            pptPresentation.PrintOptions.OutputType = PpPrintOutputType.ppPrintOutputSlides;

                            pptPresentation.PrintOptions.ActivePrinter = "TRACEPrint";
                            // Creates or opens a machine-wide, manual-reset event that starts
                            // unsignalled; the thread waits on it after printing.
                            IntPtr lsHandle = WinAPI.CreateEvent(IntPtr.Zero, true, false, "Global\\TRACE_VIRTUALPRINT");

                            try
                            {
                                // The arguments are the range, an empty print-to-file name, one
                                // copy and no collation.
                                pptPresentation.PrintOut(from, to, lsPrtScrit, 1, Microsoft.Office.Core.MsoTriState.msoFalse);
                                // result is set before the wait, so a wait that times out after
                                // 800,000 ms (about 13 minutes) still counts as success.
                                result = true;

                                WinAPI.WaitForSingleObject(lsHandle, 800000);
                            }
                            finally
                            {
                                WinAPI.CloseHandle(lsHandle);
                            }
                        }
                        else
                        {
                            // Exports each selected slide at 1024x768 to TRACEPrint_Page_0.bmp,
                            // _1.bmp and so on, numbered consecutively from 0 whatever the slide
                            // numbers are. The format name comes from the file extension ("bmp"),
                            // and these names match the Office watcher's filter.
                            int loopBmpIndex = 0;
                            for (int loopSlideIndex = 0; loopSlideIndex < pptPresentation.Slides.Count; loopSlideIndex++)
                            {
                                if (from <= 0 || to <= 0 || (loopSlideIndex + 1 >= from && loopSlideIndex + 1 <= to))
                                {
                                    string lsTempBmpFilePath = string.Format("{0}TRACEPrint_Page_{1}.bmp", m_szBmpSourcePath, loopBmpIndex++);
                                    pptPresentation.Slides[loopSlideIndex + 1].Export(lsTempBmpFilePath, System.IO.Path.GetExtension(lsTempBmpFilePath).Trim('.'), 1024, 768);
                                    Thread.Sleep(50);
                                }
                            }

                            // Marks the presentation as saved so closing it does not prompt; the
                            // assignment is retried up to three times, 200 ms apart.
                            for (int loopSaveI = 0; loopSaveI < 3; loopSaveI++)
                            {
                                try
                                {
                                    if (pptPresentation.Saved != Microsoft.Office.Core.MsoTriState.msoTrue)
                                    {
                                        //WPS 保存时总会提示是否进行保存操作
                                        pptPresentation.Saved = Microsoft.Office.Core.MsoTriState.msoTrue;
                                    }
                                    break;
                                }
                                catch
                                { 
                                Thread.Sleep(200);
                                }
                            }

                            result = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    PowerPointPrintHelper.ErrInfo = e.Message;
                    FenmeNo.Logger.TestLog.WriteLogAndRow(e.ToString(), "bool PrintOut(string pptFilePath, int from = -1, int to = -1)");
                }
                finally
                {
                    // The presentation is always closed, even after a failure; any error from
                    // Close is ignored.
                    if (pptPresentation != null)
                    {
                        try
                        {
                            pptPresentation.Close();
                        }
                        catch { }
                    }
                }
            }
            // The thread is started even when the helper is not initialised; page events arriving
            // within three seconds of return are still handled.
            threadAutoSetRaisingEnable = new Thread(delegate()//开启线程
            {
                Thread.Sleep(3000);//3秒
                if (m_fileSystemWatcherWPS != null)
                    m_fileSystemWatcherWPS.EnableRaisingEvents = false;
                if (m_fileSystemWatcherOffice != null)
                    m_fileSystemWatcherOffice.EnableRaisingEvents = false;

                threadAutoSetRaisingEnable = null;
            })
            { IsBackground = true };
            threadAutoSetRaisingEnable.Start();
            return result;
        }

        /// <summary>
        /// currentIndex counts the pages reported in this run and gives the suffix for WPS copies;
        /// both counters are reset by each PrintOut call.
        /// </summary>
        private int currentIndex = 0;
        private int totalCount = 0;
        /// <summary>
        /// Handles every change to the fixed Page0 file during a WPS print. Each page write can
        /// raise several Changed events, so a key built from creation and last-write ticks skips a
        /// write already taken. The file is read into memory and copied on a background thread to
        /// VirtualPrinter\TRACEPrint_Page_{n}.bmp under the program data folder, so the next page
        /// can overwrite Page0. The path is listed, and progress is reported as n+1 of totalCount.
        /// </summary>
        void m_fileSystemWatcherWPS_Changed(object sender, System.IO.FileSystemEventArgs e)
        {
            FenmeNo.Logger.TestLog.WriteLogAndRow(string.Format("文件监控：{0}", currentIndex), "void m_fileSystemWatcherWPS_Changed(object sender, FileSystemEventArgs e)");
            if (System.IO.File.Exists(m_tempZeroPath))
            {
                int lsFailedTries = 0;
                // Up to three attempts are made 2 ms apart, for example while the printer still
                // holds the file. lsFailedTries matches the number of failed attempts, because a
                // break skips the loop increment.
                for (int lsTry = 0; lsTry < 3; lsFailedTries++, lsTry++)
                {
                    try
                    {
                        System.IO.FileInfo fileInfo = new System.IO.FileInfo(m_tempZeroPath);
                        string lsMaxKey = string.Format("{0}-{1}", fileInfo.CreationTime.Ticks, fileInfo.LastWriteTime.Ticks);
                        if (dicFileKey.Contains(lsMaxKey))
                        {
                            return;
                        }
                        byte[] lsBuffers = null;
                        using (System.IO.FileStream lsFileStream = new System.IO.FileStream(m_tempZeroPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                        {
                            lsBuffers = new byte[lsFileStream.Length];
                            lsFileStream.Read(lsBuffers, 0, lsBuffers.Length);
                        }
                        dicFileKey.Add(lsMaxKey);
                        string lsTempPath = string.Format("{0}VirtualPrinter\\TRACEPrint_Page_{1}.bmp", PowerPointControlLib.Globals.AppCommProgramDataWork, currentIndex);
                        lock (listPrintOut)
                        {
                            listPrintOut.Add(lsTempPath);
                        }
                        // Captured before currentIndex is incremented, so the first page gives
                        // file _0.bmp and reports page 1.
                        int lsCurrentIndex = currentIndex + 1;
                        Thread threadEv = new Thread(delegate()
                        {
                            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(lsTempPath));
                            if (lsBuffers != null)
                            {
                                try
                                {
                                    if (System.IO.File.Exists(lsTempPath))
                                        System.IO.File.Delete(lsTempPath);
                                }
                                catch
                                {
                                }
                                try
                                {
                                    using (System.IO.FileStream lsFileStream = new System.IO.FileStream(lsTempPath, System.IO.FileMode.Create))
                                    {
                                        lsFileStream.Write(lsBuffers, 0, lsBuffers.Length);
                                    }
                                }
                                catch
                                {
                                }
                            }
                            try
                            {
                                if (SlidePrintOutProgressChanged != null)
                                {
                                    SlidePrintOutProgressChanged(this, lsCurrentIndex, totalCount, lsTempPath);
                                }
                            }
                            catch
                            {

                            }
                        })
                        {
                            IsBackground = true
                        };
                        threadEv.Start();
                        currentIndex++;
                    }
                    catch (Exception err)
                    {
                        System.Threading.Thread.Sleep(2);
                        continue;
                    }
                    break;
                }
                // When all three attempts failed, the index still advances, so that page number is
                // skipped and later pages keep their own numbers.
                if (lsFailedTries == 3)
                {
                    FenmeNo.Logger.TestLog.WriteLogAndRow(string.Format("文件监控：{0}, lsLoopi=3", currentIndex), "void m_fileSystemWatcherWPS_Changed(object sender, FileSystemEventArgs e)");
                    currentIndex++;
                }
            }
        }
        /// <summary>
        /// Registers each new page file from the Office route once, keyed by its full path;
        /// repeated Changed events for the same file are ignored. The 1-based number follows the
        /// order in which files are first seen, and the event is raised on a background thread so
        /// the watcher is not held up.
        /// </summary>
        void m_fileSystemWatcherOffice_Changed(object sender, System.IO.FileSystemEventArgs e)
        {
            lock (listPrintOut)
            {
                if (listPrintOut.Contains(e.FullPath) == false)
                {
                    listPrintOut.Add(e.FullPath);
                    int lsCurrentIndex = currentIndex + 1;
                    System.Threading.Thread threadEv = new System.Threading.Thread(delegate()
                    {
                        try
                        {
                            if (SlidePrintOutProgressChanged != null)
                            {
                                SlidePrintOutProgressChanged(this, lsCurrentIndex, totalCount, e.FullPath);
                            }
                        }
                        catch
                        {
                        }
                    })
                    {
                        IsBackground = true
                    };
                    threadEv.Start();
                    currentIndex++;
                }
            }
        }

        /// <summary>
        /// Keys of Page0 writes already copied; it lives as long as the instance and is not cleared
        /// between runs.
        /// </summary>
        List<string> dicFileKey = new List<string>();
        /// <summary>
        /// 清理工作
        /// </summary>
        public void Dispose()
        {
            if (m_fileSystemWatcherWPS != null)
            {
                m_fileSystemWatcherWPS.Dispose();
                m_fileSystemWatcherWPS = null;
            }
            if (m_fileSystemWatcherOffice != null)
            {
                m_fileSystemWatcherOffice.Dispose();
                m_fileSystemWatcherOffice = null;
            }
            if (PowerPointApplication != null)
            {
                int q = this.PowerPointApplication.Presentations.Count;
                if (q == 0)
                {
                    try
                    {
                        this.PowerPointApplication.Quit();
                    }
                    catch (Exception err)
                    {
                        FenmeNo.Logger.TestLog.WriteLogAndRow(err.Message + err.Source + err.StackTrace, " public void Dispose()");
                    }
                }

                try
                {
                    Marshal.ReleaseComObject(this.PowerPointApplication);
                }
                catch (Exception err)
                {
                    FenmeNo.Logger.TestLog.WriteLogAndRow(err.Message + err.Source + err.StackTrace, " public void Dispose()");
                }
                finally
                {
                    this.PowerPointApplication = null;
                }
                IsInitialized = false;
            }

        }
        /// <summary>
        /// Reads the output folder and page count from the current user's registry, creating the
        /// key if it is missing. If a value is missing, the cast of a null to int throws, and like
        /// any other exception here this falls back to the Windows Temp folder with a trailing
        /// separator and a count of 1.
        /// </summary>
        public string GetPrintInfo(out int pageCount)
        {
            string lsBmpPath = string.Empty;
            try
            {
                using (Microsoft.Win32.RegistryKey rkp = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\\\FenmeNo"))
                {
                    if (rkp == null)
                    {
                        pageCount = 0;
                        return string.Empty;
                    }
                    else
                    {
                        object valueBmp = rkp.GetValue("TRACEPrintPath");
                        object valuePageCount = rkp.GetValue("TRACEPrintPageCount");
                        lsBmpPath = (string)valueBmp;
                        pageCount = (int)valuePageCount;
                    }
                }
            }
            catch
            {
                lsBmpPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), @"Temp\");
                pageCount = 1;
            }
            return lsBmpPath;
        }
        /// <summary>
        /// Does nothing for the WPS host; otherwise it ends processes named POWERPNT.
        /// </summary>
        public void KillPPTProcess()
        {
            if (PPTHostType == PPTHostTypes.PowerPointWPS)
            {
                return;
            }
            EndProcess("POWERPNT");
        }
        /// <summary>
        /// Kills every running process whose name exactly matches proTitle (case-sensitive), not
        /// only the one this helper started, and disposes each Process object it enumerates.
        /// </summary>
        private void EndProcess(string proTitle)
        {
            foreach (Process p in Process.GetProcesses())
            {
                using (p)
                if (p.ProcessName.Equals(proTitle))
                {
                    p.Kill();
                }
            }
        }
    }
}
