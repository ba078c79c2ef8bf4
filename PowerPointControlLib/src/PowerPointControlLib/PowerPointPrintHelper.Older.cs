/*
 * Turns a presentation into one bitmap per slide in a directory read from the registry. The
 * constructor starts the host application through COM, finds its process and sets up the output
 * paths; PrintOut then either prints through the TRACEPrint printer or exports each slide itself.
 * FileSystemWatchers on the output directory fill listPrintOut and raise
 * SlidePrintOutProgressChanged on a new background thread for each page. currentIndex, totalCount
 * and listPrintOut are reset at the start of each PrintOut and shared with the watcher handlers.
 * Dispose quits the host and releases the COM object once no presentations are open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using PowerPointControlLib;
using Microsoft.Office.Core;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Threading;
using TRACEBoard.Logger;

namespace PowerPointControlLib
{
    /// <summary>
    /// PowerPoint文档打印助手
    /// </summary>
    public class PowerPointPrintHelper
    {
        /// <summary>
        /// Multicast delegate behind SlidePrintOutProgressChanged; handlers are called with the
        /// sender, a 1-based page number, totalCount and the page's file path.
        /// </summary>
        private SlidePrintOutProgressEventHandler m_PrintOutProgressEvent;
        /// <summary>
        /// Output directory from GetPrintInfo; paths are built by appending file names directly, so
        /// it must end with a separator.
        /// </summary>
        private string m_szBmpSourcePath;
        private int m_nOfficePageCount;
        /// <summary>
        /// Single file the printer path rewrites for every page; the PowerPointWPS watcher renames
        /// it to a numbered page file each time it changes.
        /// </summary>
        private string m_tempZeroPath;
        /// <summary>
        /// Created on the first PrintOut that takes the PowerPointWPS branch and reused afterwards;
        /// it watches only m_tempZeroPath.
        /// </summary>
        private FileSystemWatcher m_fileSystemWatcherWPS;
        /// <summary>
        /// Created on the first PrintOut that takes the default branch and reused afterwards; it
        /// watches every TRACEPrint_Page*.bmp in the output directory.
        /// </summary>
        private FileSystemWatcher m_fileSystemWatcherOffice;
        private string _PPTFilePath;
        private Microsoft.Office.Interop.PowerPoint.Application _PowerPointApplication;
        private int _ProcessID;
        private PPTHostTypes _PPTHostType;
        private bool _IsPrintPrior;
        private bool _IsInitialized;

        /// <summary>
        /// 获取PPT缩略图
        /// </summary>
        /// <param name="srcPntFile">PPT路径</param>
        /// <returns>缩略图图像</returns>
        public static Image Thumbnail(string srcPntFile)
        {
            int i = 0;
            while (i < 3)
            {
                PowerPointPrintHelper ppIndex = null;
                try
                {
                    // Each attempt builds a new helper, so a failed start or print is retried from
                    // scratch.
                    ppIndex = new PowerPointPrintHelper(srcPntFile);
                    // Printing only slide 1 gives totalCount 1; if no page file appears,
                    // PrintOutFiles[0] throws and the attempt counts as a failure.
                    ppIndex.PrintOut(1, 1);
                    string outputfile = ppIndex.PrintOutFiles[0];

                    Image image = null;
                    Bitmap iBitmap = null;
                    using (FileStream indexFileStream = new FileStream(outputfile, FileMode.Open))
                    {
                        image = Image.FromStream(indexFileStream);
                        // Copying into a new Bitmap inside the using block frees the returned
                        // image from the file stream, which Image.FromStream needs open for the
                        // image's lifetime.
                        iBitmap = new Bitmap(image);
                        image.Dispose();
                    }

                    return iBitmap;
                }
                catch (Exception ex)
                {
                    TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace, "TBK2JPG.PowerPointPrintHelper public static System.Drawing.Image Thumbnail(string srcPntFile)", "35", false, false);
                }
                finally
                {
                    if (ppIndex != null)
                    {
                        try
                        {
                            ppIndex.Dispose();
                        }
                        catch (Exception ex)
                        {
                            TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace, "TBK2JPG.PowerPointPrintHelper public static System.Drawing.Image Thumbnail(string srcPntFile)", "35", false, false);
                        }
                    }
                    i++;
                }
            }
            // Reached only when all three attempts threw.
            return null;

        }

        /// <summary>
        /// 打印进度改变事件
        /// </summary>
        public event SlidePrintOutProgressEventHandler SlidePrintOutProgressChanged
        {
            // Subscriptions go through Delegate.Combine and Delegate.Remove on
            // m_PrintOutProgressEvent, which the watcher handlers read when reporting a page.
            add { m_PrintOutProgressEvent = (SlidePrintOutProgressEventHandler)Delegate.Combine(m_PrintOutProgressEvent, value); }
            remove { m_PrintOutProgressEvent = (SlidePrintOutProgressEventHandler)Delegate.Remove(m_PrintOutProgressEvent, value); }
        }

        #region 外部属性
        /// <summary>
        /// PPT文件路径
        /// </summary>
        public string PPTFilePath
        {
            get { return _PPTFilePath; }
            private set { _PPTFilePath = value; }
        }

        /// <summary>
        /// PPT进程
        /// </summary>
        public Microsoft.Office.Interop.PowerPoint.Application PowerPointApplication
        {
            get { return _PowerPointApplication; }
            private set { _PowerPointApplication = value; }
        }

        /// <summary>
        /// PPT进程ID
        /// </summary>
        public int ProcessID
        {
            get { return _ProcessID; }
            private set { _ProcessID = value; }
        }

        /// <summary>
        /// PowerPoint进程类型
        /// </summary>
        public PPTHostTypes PPTHostType
        {
            get { return _PPTHostType; }
            private set { _PPTHostType = value; }
        }

        /// <summary>
        /// 优先使用接口打印（当PPTHostType等于Unkowns时有效）
        /// </summary>
        public bool IsPrintPrior
        {
            get { return _IsPrintPrior; }
            set { _IsPrintPrior = value; }
        }

        /// <summary>
        /// 打印环境是否初始化成功
        /// </summary>
        public bool IsInitialized
        {
            get { return _IsInitialized; }
            private set { _IsInitialized = value; }
        }


        /// <summary>
        /// 打印后的文件
        /// </summary>
        public string[] PrintOutFiles
        {
            get
            {
                // Returns a copy, in the order the watcher handlers added the files.
                lock (listPrintOut)
                {
                    return listPrintOut.ToArray();
                }
            }
        }

        #endregion


        /// <summary>
        /// Page files found during the current PrintOut; cleared at its start.
        /// </summary>
        private List<string> listPrintOut = new List<string>();

        /// <summary>
        /// Incremented by each PrintOut; the delayed watcher shutdown applies only to the latest call.
        /// </summary>
        private int m_printOutGeneration = 0;

        /// <summary>
        /// Zero-based count of pages handled so far; the watchers add one when reporting, so the
        /// first page is reported as 1.
        /// </summary>
        private int currentIndex = 0;

        /// <summary>
        /// Number of pages PrintOut expects, passed unchanged to every progress handler.
        /// </summary>
        private int totalCount = 0;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pptFilePath">PPT文件路径</param>
        /// <returns>PPT文件打印操作对象</returns>
        public PowerPointPrintHelper(string pptFilePath)
        {
            // IsPrintPrior starts as true, so a host of type Unknown prints through TRACEPrint
            // unless a caller turns this off.
            IsPrintPrior = true;
            _PPTFilePath = pptFilePath;
            int i = 0;
            // Up to three attempts to create the COM object; IsInitialized becomes true only on
            // success, and every other public method checks it or a null application.
            while (i < 3)
            {
                try
                {

                    PowerPointApplication = (Microsoft.Office.Interop.PowerPoint.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B")));
                    IsInitialized = true;
                    break;
                }
                catch (Exception ex)
                {
                    TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace, "public PowerPointPrintHelper(string pptFilePath)", "35", false, false);
                }
                finally
                { i++; }
            }
            if (IsInitialized)
            {
                int pptPID = 0;
                // The window handle from the application's HWND gives the id of the process that
                // owns it, which is used to identify the host type.
                WinAPI.GetWindowThreadProcessId(new IntPtr(PowerPointApplication.HWND), out pptPID);
                ProcessID = pptPID;

                Process hostProcess = Process.GetProcessById(ProcessID);
                if (hostProcess != null)
                {
                    try
                    {
                        // A process named WPP (in any case) sets PPTHostType to PowerPointWPS; any
                        // other name keeps the default value.
                        switch (hostProcess.ProcessName.ToUpper())
                        {
                            case "WPP":
                                PPTHostType = PPTHostTypes.PowerPointWPS;
                                break;
                            default:
                                break;
                        }
                    }
                    catch
                    {
                    }
                }

                // With the registry fallback, m_szBmpSourcePath is C:\Windows\TEMP\ and the next
                // line gives C:\Windows\TEMP\TRACEPrint_Page0.bmp.
                m_szBmpSourcePath = GetPrintInfo(out m_nOfficePageCount);
                m_tempZeroPath = string.Format("{0}TRACEPrint_Page0.bmp", m_szBmpSourcePath); //稻壳使用的临时文件
            }
        }

        /// <summary>
        /// PPT打印输出
        /// </summary>
        /// <param name="from">起始幻灯片</param>
        /// <param name="to">截止幻灯片</param>
        /// <returns>打印状态</returns>
        public bool PrintOut(int from = -1, int to = -1)
        {
            bool isOk = false;
            int generation = Interlocked.Increment(ref m_printOutGeneration);
            if (IsInitialized)
            {
                // Resets the state shared with the watcher handlers so numbering and the file list
                // start fresh on each call.
                totalCount = 0;
                currentIndex = 0;
                lock (listPrintOut)
                {
                    listPrintOut.Clear();
                }

                // Old page files are removed so the watchers and PrintOutFiles see only this run's
                // output; a file that cannot be deleted is left in place.
                string[] printoutFilePath = Directory
                    .GetFiles(m_szBmpSourcePath, "TRACEPrint_Page*.bmp");
                if (printoutFilePath != null && printoutFilePath.Length > 0)
                {
                    foreach (string file in printoutFilePath)
                    {
                        try
                        {
                            File.Delete(file);
                        }
                        catch
                        {
                        }
                    }
                }

                Microsoft.Office.Interop.PowerPoint.Presentation presentation = null;
                try
                {
                    presentation = PowerPointApplication.Presentations.Open(
                        PPTFilePath,
                        MsoTriState.msoFalse, //非只读
                        MsoTriState.msoFalse, //非无标题
                        MsoTriState.msoFalse  //不显示窗口
                        );

                    if (presentation != null)
                    {
                        // Range example with 5 slides: from 2, to 10 becomes to 5 and totalCount
                        // 4; from 3, to 1 becomes to 3 and totalCount 1; the defaults -1, -1 keep
                        // totalCount at 5.
                        int count = presentation.Slides.Count;

                        if (from <= 0 && to > 0)
                        {
                            from = 1;
                        }

                        if (to > count)
                        {
                            to = count;
                        }

                        if (to < from)
                        {
                            to = from;
                        }
                        if (from <= 0 && to <= 0)
                        {
                            totalCount = count;
                        }
                        else
                        {
                            totalCount = to - from + 1;
                        }

                        // The watcher is turned on before printing or exporting starts, so the
                        // first page file is not missed.
                        switch (PPTHostType)
                        {
                            case PPTHostTypes.PowerPointWPS:
                                if (m_fileSystemWatcherWPS == null)
                                {
                                    m_fileSystemWatcherWPS = new FileSystemWatcher();
                                    m_fileSystemWatcherWPS.Path = Path.GetDirectoryName(m_tempZeroPath);
                                    m_fileSystemWatcherWPS.Filter = Path.GetFileName(m_tempZeroPath);
                                    m_fileSystemWatcherWPS.Changed += new FileSystemEventHandler(m_fileSystemWatcherWPS_Changed);
                                    // Broad notify flags make Changed fire for almost any update
                                    // to the file, so a single page may raise several events.
                                    m_fileSystemWatcherWPS.NotifyFilter = NotifyFilters.LastAccess  //最近更新时间
                                       | NotifyFilters.LastWrite  //最后写入的时间
                                       | NotifyFilters.FileName   //文件名
                                       | NotifyFilters.DirectoryName//文件夹名
                                       | NotifyFilters.Attributes
                                       | NotifyFilters.Size
                                       | NotifyFilters.CreationTime
                                       | NotifyFilters.Security;
                                }
                                m_fileSystemWatcherWPS.EnableRaisingEvents = true;
                                break;
                            default:
                                if (m_fileSystemWatcherOffice == null)
                                {
                                    m_fileSystemWatcherOffice = new FileSystemWatcher();
                                    m_fileSystemWatcherOffice.Path = Path.GetDirectoryName(m_tempZeroPath);
                                    m_fileSystemWatcherOffice.Filter = "TRACEPrint_Page*.bmp";
                                    m_fileSystemWatcherOffice.Changed += new FileSystemEventHandler(m_fileSystemWatcherOffice_Changed);
                                    m_fileSystemWatcherOffice.NotifyFilter = NotifyFilters.LastAccess  //最近更新时间
                                        | NotifyFilters.LastWrite  //最后写入的时间
                                        | NotifyFilters.FileName   //文件名
                                        | NotifyFilters.DirectoryName//文件夹名
                                        | NotifyFilters.Attributes
                                        | NotifyFilters.Size
                                        | NotifyFilters.CreationTime
                                        | NotifyFilters.Security;
                                }
                                m_fileSystemWatcherOffice.EnableRaisingEvents = true;
                                break;
                        }





                        // Takes the printer path for PowerPointWPS, and for Unknown when
                        // IsPrintPrior is set; any other host type exports the slides directly.
                        if (PPTHostType == PPTHostTypes.PowerPointWPS || (PPTHostType == PPTHostTypes.Unknown && IsPrintPrior))
                        {
                            string fileName = string.Empty;
                            //以下为WPS输出处理

                            presentation.PrintOptions.PrintInBackground = MsoTriState.msoFalse; //不使用后台打印
                            presentation.PrintOptions.OutputType = Microsoft.Office.Interop.PowerPoint
                                .PpPrintOutputType.ppPrintOutputSlides; //输出为幻灯片
                            presentation.PrintOptions.ActivePrinter = "TRACEPrint"; //选择输出打印机为TraceVirtualPrint



                            #region WPS输出等待机制

                            // The named manual-reset event starts unsignalled and is created
                            // before PrintOut, so a signal raised while printing is still waiting
                            // when WaitForSingleObject runs.
                            IntPtr evtCompleted = WinAPI.CreateEvent(IntPtr.Zero, true, false, "Global\\TRACE_VIRTUALPRINT");
                            try
                            {
                                presentation.PrintOut(from, to, fileName, 1, MsoTriState.msoFalse);
                                isOk = true;

                                // Blocks this thread for up to 800000 ms; page files keep arriving
                                // through the watcher meanwhile, and the result is already true
                                // whether the wait ends by signal or by timeout.
                                WinAPI.WaitForSingleObject(evtCompleted, 800000); //默认等待800秒执行完成
                            }
                            finally
                            {
                                WinAPI.CloseHandle(evtCompleted);
                            }
                            #endregion
                            //以上为WPS打印处理
                        }
                        else
                        {
                            //以下为微软PowerPoint输出处理
                            int i = 0;
                            foreach (Microsoft.Office
                                .Interop.PowerPoint.Slide slide in presentation.Slides)
                            {
                                if (!(from <= 0 && to <= 0) && (slide.SlideIndex < from || slide.SlideIndex > to))
                                {
                                    continue;
                                }
                                // Names count from zero: the first exported slide becomes
                                // TRACEPrint_Page_0.bmp, the second TRACEPrint_Page_1.bmp, which
                                // the Office watcher filter matches.
                                string outputBitPath = string
                                    .Format("{0}TRACEPrint_Page_{1}.bmp", m_szBmpSourcePath, i++);

                                // The export filter name comes from the extension without its dot,
                                // here bmp, and every slide is written at 1024 by 768.
                                slide.Export(outputBitPath, Path.GetExtension(outputBitPath)
                                    .Trim(new char[] { '.' }), 1024, 768);
                                m_fileSystemWatcherOffice_Changed(m_fileSystemWatcherOffice, new FileSystemEventArgs(WatcherChangeTypes.Changed, Path.GetDirectoryName(outputBitPath), Path.GetFileName(outputBitPath)));
                            }

                            // Marking the presentation as saved lets the Close in the finally
                            // block run without prompting to save changes.
                            if (presentation.Saved != MsoTriState.msoTrue)
                            {
                                presentation.Saved = MsoTriState.msoTrue;
                            }
                            isOk = true;
                        }
                    }
                }
                catch (Exception)
                {

                }
                finally
                {
                    if (presentation != null)
                    {
                        try
                        {
                            presentation.Close();
                        }
                        catch
                        {
                            ;
                        }
                    }
                }
            }
            // Runs whether or not printing happened; the one-second delay lets late watcher events
            // for the last pages arrive before both watchers are switched off, unless a later
            // PrintOut has started.
            Thread thr = new Thread(() =>
            {
                Thread.Sleep(1000);
                if (generation != m_printOutGeneration)
                {
                    return;
                }
                if (m_fileSystemWatcherWPS != null)
                {
                    m_fileSystemWatcherWPS.EnableRaisingEvents = false;
                }
                if (m_fileSystemWatcherOffice != null)
                {
                    m_fileSystemWatcherOffice.EnableRaisingEvents = false;
                }
            }
            );
            thr.IsBackground = true;
            thr.Start();
            return isOk;
        }

        private void m_fileSystemWatcherWPS_Changed(object sender, FileSystemEventArgs e)
        {
            // Each change of the single output file is treated as one new page, which is moved to
            // the next numbered name so the printer can write the following page.
            if (File.Exists(m_tempZeroPath))
            {
                string lsTempPath = string.Format("{0}TRACEPrint_Page_{1}.bmp", m_szBmpSourcePath, currentIndex);
                int tryTimes = 0;
                // The move can fail while the file is still being written or is locked, so it is
                // retried up to 30 times with no pause between tries.
                while (tryTimes < 30)
                {
                    try
                    {
                        if (File.Exists(lsTempPath))
                        {
                            File.Delete(lsTempPath);
                        }
                        File.Move(m_tempZeroPath, lsTempPath);

                        lock (listPrintOut)
                        {
                            listPrintOut.Add(lsTempPath);
                        }

                        // Copies of the 1-based number and the path are taken now so the progress
                        // thread reports these values even after currentIndex moves on.
                        int lsCurrentIndex = currentIndex+1;
                        Thread thr = new Thread(() =>
                        {
                            try
                            {
                                if (m_PrintOutProgressEvent != null)
                                {
                                    m_PrintOutProgressEvent(this, lsCurrentIndex, totalCount, lsTempPath);
                                }
                            }
                            catch
                            {
                            }
                        }
                        );
                        thr.IsBackground = true;
                        thr.Start();
                        currentIndex++;
                        break;
                    }
                    catch
                    {
                        tryTimes++;
                    }
                }
                // After 30 failed tries the index still advances, so that page number is skipped
                // and the next page does not reuse its name.
                if (tryTimes == 30)
                {
                    currentIndex++;
                }
            }
        }

        private void m_fileSystemWatcherOffice_Changed(object sender, FileSystemEventArgs e)
        {
            // Changed can fire several times for one file, so a path is counted and reported only
            // the first time it appears.
            lock (listPrintOut)
            if (!listPrintOut.Contains(e.FullPath))
            {
                listPrintOut.Add(e.FullPath);
                // Progress numbers follow the order in which files are first seen, starting at 1.
                int lsCurrentIndex = currentIndex+1;
                Thread thr = new Thread(() =>
                {
                    try
                    {
                        if (m_PrintOutProgressEvent != null)
                        {
                            m_PrintOutProgressEvent(this, lsCurrentIndex, totalCount, e.FullPath);
                        }
                    }
                    catch
                    {
                    }
                }
                );
                thr.IsBackground = true;
                thr.Start();
                currentIndex++;
            }
        }


        /// <summary>
        /// 释放资源
        /// </summary>
        /// <returns>无返回值</returns>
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
                int pptP = PowerPointApplication.Presentations.Count;
                // The host is quit and its process ended only when it has no open presentations;
                // the COM reference is released in either case.
                if (pptP == 0)
                {
                    try
                    {
                        try
                        {
                            PowerPointApplication.Quit();
                        }
                        catch (Exception ex)
                        {
                            TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace, " public void Dispose()", "227", false, false);
                        }
                    }
                    finally
                    {
                        // Runs even when Quit throws, so the process is ended either way.
                        KillPPTProcess();
                    }


                }

                try
                {
                    //强制释放COM组件
                    try
                    {
                        Marshal.ReleaseComObject(PowerPointApplication);
                    }
                    catch (Exception ex)
                    {
                        TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace, " public void Dispose()", "240", false, false);
                    }
                }
                finally
                {
                    // Set to null even if the release fails, so a second Dispose call does
                    // nothing.
                    PowerPointApplication = null;
                }
            }
        }

        /// <summary>
        /// 获取打印输出目录
        /// </summary>
        /// <returns>打印输出的目录路径</returns>
        public string GetPrintInfo(out int pageCount)
        {
            string szPrintPath = string.Empty;
            // CreateSubKey opens the key under HKEY_CURRENT_USER, creating it if it is missing.
            RegistryKey localKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\\TRACEBoard");
            if (localKey == null)
            {
                pageCount = 0;
                return string.Empty;
            }
            else
            {
                object nodePrintPath = localKey.GetValue("TRACEPrintPath");
                object nodePageCount = localKey.GetValue("TRACEPrintPageCount");
                localKey.Close();

                // A missing path value falls back to C:\Windows\TEMP\; a missing page count falls
                // back to 1, and a stored count must be a DWORD for the int cast to work.
                szPrintPath = (nodePrintPath != null) ? (string)nodePrintPath : @"C:\Windows\TEMP\";
                pageCount = (nodePageCount != null) ? (int)nodePageCount : 1;
                return szPrintPath;
            }
        }

        /// <summary>
        /// 强制关闭PowerPoint进程
        /// </summary>
        public void KillPPTProcess()
        {
            // Does nothing for PowerPointWPS; for any other host type it ends every process named
            // POWERPNT, not only the one in ProcessID.
            if (PPTHostType == PPTHostTypes.PowerPointWPS)
            {
            }
            else
            {
                EndProcess("POWERPNT");
            }
        }

        private void EndProcess(string proTitle) //备选函数
        {
            Process[] myproc = System.Diagnostics.Process.GetProcesses();
            for (int n = 0; n < myproc.Length; n++)
            {
                Process temp = myproc[n];
                // ProcessName has no extension and Equals compares case-sensitively, so only an
                // exact name match is killed.
                using (temp)
                if (temp.ProcessName.Equals(proTitle))
                {
                    temp.Kill();
                }
            }
        }
    }
}
