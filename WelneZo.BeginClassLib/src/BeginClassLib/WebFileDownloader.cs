/*
 * Downloads a web file over HTTP on a background thread into a side file named SavePath plus
 * ".singdown", and records progress (bytes written, total size, URL, creation ticks) in a binary
 * ".singdown.config" file so a later run can resume with a Range request. Start launches the
 * download thread and a notice thread; the notice thread polls shared fields (the config entity's
 * DownedSize and the speed helper) and raises throttled progress and speed events. Stop aborts
 * both threads, releases the HTTP and file handles and resets the status to Default so Start can
 * run again. On success the side file is moved to SavePath and the config file is deleted.
 * DownSaveConfigEntity keeps the config file open for the whole task, and
 * DownSpeedStatisticsHelper buckets byte counts per second to produce a five-second average.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Net;
using System.Threading;
using System.ComponentModel;


namespace WelneZo.BeginClassLib
{

    /// <summary>
    /// 网页断点续传，下载器
    /// </summary>
    public class WebFileDownloader
    {
        #region [ -- 事件定义区 -- ]

        /// <summary>
        /// 下载完成后通知
        /// </summary>
        public event AsyncCompletedEventHandler DownloadFileCompleted;

        /// <summary>
        /// 定义下载进度改变后的通知
        /// </summary>
        public event BeginClassLib.DownloadProgressChangedExEventHandler DownloadProgressChanged;

        /// <summary>
        /// 数值增加后通知事件，目前用在网速采样通知
        /// </summary>
        public event LongValueIncrementEventHandler DownloadSpeedValueChanged;

        #endregion

        #region [ -- 公有属性定义参数 -- ]

        /// <summary>
        /// 获取网络文件路径
        /// </summary>
        public string WebUrl { get; private set; }

        /// <summary>
        /// 获取本地下载文件存储位置
        /// </summary>
        public string SavePath { get; private set; }

        /// <summary>
        /// 断点续传文件路径
        /// </summary>
        private string pathSaveDown { get { return String.Format("{0}.singdown", this.SavePath); } }

        /// <summary>
        /// 断点续传配置文件路径
        /// </summary>
        private string pathSaveConfig { get { return String.Format("{0}.singdown.config", this.SavePath); } }

        /// <summary>
        /// 获取当前下载器的状态
        /// </summary>
        public DownloadStatus DownStatus { get; private set; } 

        #endregion

        #region [ -- 私有变量 -- ]

        /// <summary>
        /// 断点续传文件
        /// </summary>
        private FileStream streamSaveDown = null;

        /// <summary>
        /// 下载进度实体对象
        /// </summary>
        private DownSaveConfigEntity downSaveConfig = null;

        /// <summary>
        /// 任务下载线程对象
        /// </summary>
        private Thread threadTaskDownload = null;

        /// <summary>
        /// 通知改变进度线程对象
        /// </summary>
        private Thread threadChangeNotice = null;

        /// <summary>
        /// Http请求对象
        /// </summary>
        private HttpWebRequest httpWebRequest = null;

        /// <summary>
        /// Http响应对象
        /// </summary>
        private HttpWebResponse httpWebResponse = null;

        /// <summary>
        /// 下载速度统计
        /// </summary>
        private DownSpeedStatisticsHelper downSpeedSHelper = new DownSpeedStatisticsHelper();

        /// <summary>
        /// 最后一个异常
        /// </summary>
        private Exception lastException = null;

        /// <summary>
        /// 最后一次通知进度的数值
        /// </summary>
        private long lastProgressNoticeValue = -1;

        /// <summary>
        /// 最后一次通知进度的时间
        /// </summary>
        private DateTime lastProgressNoticeTime = DateTime.MinValue;

        /// <summary>
        /// 最后一次通知速度数值
        /// </summary>
        private DateTime lastSpeedValueNoticeTime = DateTime.MinValue;

        #endregion

        #region [ -- 构造函数 -- ]

        /// <summary>
        /// 构造函数
        /// 参数一：网络文件路径
        /// 参数二：文件保存到本地的路径
        /// </summary>
        /// <param name="webUrl">网络文件路径</param>
        /// <param name="savePath">文件保存到本地的路径</param>
        public WebFileDownloader(string webUrl, string savePath)
        {
            // Both arguments are only checked for null or empty here; a malformed URL surfaces
            // later, inside the download thread, as an Error status.
            if (String.IsNullOrEmpty(webUrl))
            {
                throw new Exception("第一个参数 webUrl 不允许为空。");
            }

            if (String.IsNullOrEmpty(savePath))
            {
                throw new Exception("第二个参数 savePath 不允许为空。");
            }

            this.WebUrl = webUrl;
            this.SavePath = savePath;
        }

        /// <summary>
        /// 构造函数
        /// 参数一：本地断点续传文件
        /// </summary>
        /// <param name="singDownFile">本地断点续传文件</param>
        public WebFileDownloader(string singDownFile)
        {
            if (String.IsNullOrEmpty(singDownFile))
            {
                throw new Exception("第一个参数 singDownFile 不允许为空。");
            }

            if (!singDownFile.EndsWith(".singdown"))
            {
                throw new Exception("不是有效的断点续传文件。");
            }

            if (!File.Exists(singDownFile))
            {
                throw new Exception(String.Format("文件 [{0}] 不存在。", singDownFile));
            }

            // Strips the ".singdown" extension to recover the target path, e.g.
            // "D:\dl\a.zip.singdown" gives "D:\dl\a.zip". WebUrl stays null; TaskDownloadMethod
            // fills it from the config file.
            this.SavePath = Path.Combine(Path.GetDirectoryName(singDownFile), Path.GetFileNameWithoutExtension(singDownFile));
        }

        #endregion
     
        #region [ -- 公开方法定义 -- ]

        /// <summary>
        /// 开始下载文件
        /// </summary>
        public void Start()
        {
            // Start proceeds only while the status is Default, which Stop sets; calling Start
            // again while a task is running returns without effect.
            if (this.DownStatus != BeginClassLib.DownloadStatus.Default) { return; }

            // The status moves off Default before the threads start, so a second Start call made
            // meanwhile returns at the check above.
            this.DownStatus = BeginClassLib.DownloadStatus.Analyzing;
            this.threadTaskDownload = new Thread(new ThreadStart(this.TaskDownloadMethod)) { IsBackground = true };
            this.threadTaskDownload.Start();

            // The notice thread reads downSaveConfig and the speed helper without locks while the
            // download thread updates them.
            this.threadChangeNotice = new Thread(new ThreadStart(ChangeNoticeMethod)) { IsBackground = true };
            this.threadChangeNotice.Start();
        }

        /// <summary>
        /// 停止并释放资源
        /// </summary>
        public void Stop()
        {
            // Abort failures are ignored, and the field is cleared either way so a later Start
            // builds fresh threads.
            try { if (this.threadTaskDownload != null) { this.threadTaskDownload.Abort(); } }
            catch { } this.threadTaskDownload = null;

            try { if (this.threadChangeNotice != null) { this.threadChangeNotice.Abort(); } }
            catch { } this.threadChangeNotice = null;


            // Only handles are released; the side file and config file stay on disk, so the next
            // Start resumes from the recorded position.
            this.DisposeThreadResourse();


            // Raised with Cancelled = true and a UserState of 200 for a completed task, otherwise
            // the numeric status value. If the download thread had already finished, handlers get
            // this event in addition to the one that thread raised.
            try { if (this.DownloadFileCompleted != null) { this.DownloadFileCompleted(this, new AsyncCompletedEventArgs(null, true, (
                this.DownStatus == BeginClassLib.DownloadStatus.Completed ? 200 : (int)this.DownStatus
                ))); } } catch { }

            this.downSaveConfig = null;
            // Resetting to Default is what lets the Start call in ReStart get past its status
            // check.
            this.DownStatus = BeginClassLib.DownloadStatus.Default;
        }

        /// <summary>
        /// 重新开始任务
        /// </summary>
        public void ReStart()
        {
            // Stop must come first: it clears the threads and resets the status that Start checks.
            this.Stop();
            this.Start();
        }

        #endregion

        #region [ -- 私有方法定义 -- ]

        #region [ == Download相关方法 == ]

        /// <summary>
        /// 下载任务方法
        /// </summary>
        private void TaskDownloadMethod()
        {
            try
            {
                // The entity either loads a non-empty config file or creates an empty one; its
                // constructor swallows failures and leaves IsCreated false. In that case nothing
                // below runs, the status stays Analyzing, and the completion event still fires
                // with a UserState of 0.
                this.downSaveConfig = new DownSaveConfigEntity(this.pathSaveConfig);

                if (this.downSaveConfig.IsCreated)
                {
                    // WebUrl is null only when built from a ".singdown" file, so the URL stored in
                    // the config is used.
                    if (String.IsNullOrEmpty(this.WebUrl))
                    {
                        this.WebUrl = this.downSaveConfig.WebFileUrl;
                    }

                    // An existing side file is reopened for resume; without one, any recorded
                    // progress has no bytes behind it, so DownedSize is reset to 0 and a new side
                    // file is created.
                    if (File.Exists(this.pathSaveDown))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(this.pathSaveDown));
                        this.streamSaveDown = new FileStream(this.pathSaveDown, FileMode.Open);
                    }
                    else
                    {
                        downSaveConfig.DownedSize = 0;
                        Directory.CreateDirectory(Path.GetDirectoryName(this.pathSaveDown));
                        this.streamSaveDown = new FileStream(this.pathSaveDown, FileMode.Create);
                    }

                    // Only the request is built here; the branches below decide whether a Range
                    // header is added before GetResponse.
                    this.httpWebRequest = GetHttpWebRequest();

                    #region [ -- 读取远端配置信息，并修正进度 -- ]

                    // An empty URL in the config means the config was just created. The URL is
                    // recorded, the whole file is requested, and ContentLength becomes the total
                    // only when positive. If GetResponse fails, the error is only logged, the
                    // config is never written (so the next run treats it as new), and
                    // httpWebResponse stays null; reading it later throws, which ends the task as
                    // Abort.
                    if (String.IsNullOrEmpty(this.downSaveConfig.WebFileUrl))
                    {
                        this.downSaveConfig.WebFileUrl = this.WebUrl;

                        try
                        {
                            this.httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                            if (this.httpWebResponse.ContentLength > 0)
                            {
                                this.downSaveConfig.ToteSize = this.httpWebResponse.ContentLength;
                            }
                            this.downSaveConfig.SaveToLocal();
                        }
                        catch (Exception ex)
                        {
                            TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.ToString(), "WebFileDownloader.TaskDownloadMethod", "277");
                        }
                    }
                    else
                    {
                        // A request is made only when the total is unknown or not yet reached; a
                        // finished record (e.g. 1000 of 1000) skips the network and is marked done
                        // below.
                        if (this.downSaveConfig.ToteSize <= 0 || (this.downSaveConfig.DownedSize != this.downSaveConfig.ToteSize))
                        {                        
                            if (this.downSaveConfig.DownedSize > 0)
                            {
                                // AddRange(long) sends "Range: bytes=N-". With 400 of 1000 bytes
                                // recorded, it asks for bytes from 400 onward and expects a
                                // ContentLength of 600.
                                this.httpWebRequest.AddRange(this.downSaveConfig.DownedSize);
                            }

                            try
                            {
                                this.httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                                if (this.downSaveConfig.ToteSize > 0 && this.httpWebResponse.ContentLength > 0)
                                {
                                    // A length mismatch (e.g. the server ignores the range and
                                    // sends all 1000 bytes, giving 1000 + 400 ≠ 1000) restarts
                                    // from zero with a fresh request that has no range, and
                                    // records the new total. When the total is unknown, the ranged
                                    // response is accepted as it is.
                                    if (this.httpWebResponse.ContentLength + this.downSaveConfig.DownedSize != this.downSaveConfig.ToteSize)
                                    {
                                        this.downSaveConfig.DownedSize = 0;
                                        this.httpWebRequest = GetHttpWebRequest();
                                        this.httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                                        if (this.httpWebResponse.ContentLength > 0)
                                        {
                                            this.downSaveConfig.ToteSize = this.httpWebResponse.ContentLength;
                                        }

                                        this.downSaveConfig.SaveToLocal();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.ToString(), "WebFileDownloader.TaskDownloadMethod", "311");
                            }
                        }
                    }

                    // Pre-sizes the side file to the known total; with an unknown total its length
                    // is left unchanged.
                    if (this.downSaveConfig.ToteSize > 0)
                    {
                        this.streamSaveDown.SetLength(this.downSaveConfig.ToteSize);
                    }
                    // Writing continues at the recorded position; after a restart to zero, new
                    // data overwrites the old bytes from the start.
                    this.streamSaveDown.Position = this.downSaveConfig.DownedSize;

                    #endregion

                    // null means data still has to be read, true means success, and false means
                    // failure.
                    bool? isDownOk = null;

                    if (this.downSaveConfig.ToteSize > 0 && this.downSaveConfig.DownedSize == this.downSaveConfig.ToteSize)
                    {
                        isDownOk = true;
                    }

                    #region [ -- 启动下载 -- ]

                    if (isDownOk == null)
                    {
                        // Starts as success; only a read IOException, an exception outside the
                        // read, or a short stream with a known total changes it.
                        isDownOk = true;
                        try
                        {
                            this.DownStatus = BeginClassLib.DownloadStatus.Downloading;

                            Stream httpStreamRead = this.httpWebResponse.GetResponseStream();
                            // Each Read waits up to 15 seconds. A read that throws leaves length
                            // at -1, which ends the loop in the final else branch: an IOException
                            // marks failure, and any other exception is only logged.
                            httpStreamRead.ReadTimeout = 15000;
                            int maxReadLength = 0;
                            int timeOutCheckTimes = 0;
                            while (true) 
                            {
                                int length = -1;
                                // A new 16 KB buffer is allocated for each read.
                                Byte[] streamBuffer = new Byte[1024 * 16];
                                try
                                {
                                    length = httpStreamRead.Read(streamBuffer, 0, streamBuffer.Length);
                                }
                                catch (IOException ex)
                                {
                                    isDownOk = false;
                                    TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.ToString(), "WebFileDownloader.TaskDownloadMethod", "355");
                                }
                                catch (Exception ex)
                                {
                                    TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.ToString(), "WebFileDownloader.TaskDownloadMethod", "359");
                                }

                                if (length > 0)
                                {
                                    // The data is flushed before the config records the new
                                    // position, so the recorded DownedSize does not run ahead of
                                    // what was written to the side file.
                                    this.streamSaveDown.Write(streamBuffer, 0, length);
                                    this.streamSaveDown.Flush();
                                    // Taken from the file position, which started at the old
                                    // DownedSize; e.g. resuming at 400 and reading 16384 bytes
                                    // records 16784.
                                    this.downSaveConfig.DownedSize = this.streamSaveDown.Position;
                                    this.downSaveConfig.SaveToLocal();
                                    this.downSaveConfig.Flush();
                                    // Feeds the per-second buckets that GetAvgSpeedValue averages.
                                    downSpeedSHelper.Add(length);
                                    maxReadLength += length;
                                    timeOutCheckTimes = 0;
                                }
                                else if (length == 0)
                                {
                                    // A zero-length read counts as the end only once the known
                                    // total has been written.
                                    if (this.downSaveConfig.ToteSize > 0 && this.streamSaveDown.Position == this.downSaveConfig.ToteSize)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        // Post-increment: zero reads with counter values 0 through
                                        // 25 each sleep 35 ms (about 0.9 s in all), and the 27th
                                        // consecutive zero read gives up. Any successful read
                                        // resets the counter.
                                        if ((timeOutCheckTimes++) > 25)
                                        {
                                            // A stream that ends short of the known size is a
                                            // broken download, to be resumed, not a finished one.
                                            isDownOk = this.downSaveConfig.ToteSize <= 0;
                                            break;
                                        }

                                        Thread.Sleep(35);
                                    }
                                }
                                else
                                {
                                    // Reached only when length is still -1 because Read threw.
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Catches failures outside the read call, such as a null response or a
                            // write error, and keeps the exception for the completion event.
                            isDownOk = false;
                            this.lastException = ex;
                            TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.ToString(), "WebFileDownloader.TaskDownloadMethod", "399");
                        }
                    }

                    #endregion

                    // Handles are closed before File.Move, which needs the side file closed.
                    this.DisposeThreadResourse();

                    // Equivalent to isDownOk == true.
                    if (isDownOk != null && isDownOk == true)
                    {
                        // Completed is set before the config file is deleted, so a failed delete
                        // does not turn a finished download into Error. If Move throws (for
                        // example, when SavePath already exists), the status becomes Error and the
                        // side file and config remain.
                        try { File.Move(this.pathSaveDown, this.SavePath); this.DownStatus = BeginClassLib.DownloadStatus.Completed; File.Delete(this.pathSaveConfig); }
                        catch (Exception ex) { if (this.DownStatus != BeginClassLib.DownloadStatus.Completed) { this.lastException = ex; this.DownStatus = BeginClassLib.DownloadStatus.Error; } }
                    }
                    else
                    {
                        // Abort leaves the side file and config in place, so a later Start
                        // resumes.
                        this.DownStatus = BeginClassLib.DownloadStatus.Abort;
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers steps outside the inner try blocks, such as opening the side file or
                // building a request from a malformed URL.
                this.lastException = ex;
                this.DownStatus = BeginClassLib.DownloadStatus.Error;

                this.DisposeThreadResourse();

                TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.ToString(), "WebFileDownloader.TaskDownloadMethod", "425");
            }

            #region [ -- 回收线程资源 -- ]

            // The notice thread is stopped first, so the notices below are the last ones raised
            // for this task.
            try { if (this.threadChangeNotice != null) { this.threadChangeNotice.Abort(); this.threadChangeNotice = null; } }
            catch { }

            #endregion

            #region [ -- 最后一次通知状态 -- ]

            // This final progress notice bypasses the 200 ms throttle so handlers see the end
            // state.
            try { if (this.DownloadProgressChanged != null && this.downSaveConfig != null) { this.lastProgressNoticeTime = DateTime.Now; this.ProgressChangeNotice(); } }
            catch { }

            try { if (this.DownloadSpeedValueChanged != null && this.downSpeedSHelper != null && this.downSaveConfig.DownedSize > 0) { this.DownloadSpeedValueChanged(this.downSpeedSHelper.GetAvgSpeedValue()); } }
            catch { }

            try
            {
                if (this.DownloadFileCompleted != null)
                {
                    // Unlike Stop, Cancelled is false and UserState is 200 or 0; Error carries the
                    // last recorded exception, if any.
                    this.DownloadFileCompleted(this, new AsyncCompletedEventArgs(this.lastException, false, (this.DownStatus == BeginClassLib.DownloadStatus.Completed ? 200 : 0)));
                }
            }
            catch { }

            // A null config makes the notice checks and Stop's cleanup skip the entity.
            this.downSaveConfig = null;

            #endregion
        }        

        /// <summary>
        /// 释放线程占用的资源
        /// </summary>
        private void DisposeThreadResourse()
        {
            // Safe to call repeatedly; Stop, the success path and the error path all call it, and
            // each handle is nulled after closing.
            try { if (this.httpWebResponse != null) { this.httpWebResponse.Close(); } } catch { }
            this.httpWebRequest = null;
            this.httpWebResponse = null;

            // 关闭 断点续传文件 文件流
            try { if (this.streamSaveDown != null) { this.streamSaveDown.Close(); this.streamSaveDown.Dispose(); } } catch { }
            this.streamSaveDown = null;

            // 释放掉断点续传配置文件的文件句柄资源
            if (this.downSaveConfig != null) { this.downSaveConfig.Close(); }
        }



        /// <summary>
        /// Polls every 50 ms until aborted. A progress event fires when DownedSize has changed and
        /// more than 200 ms have passed since the last one; a speed event fires at most once per
        /// second after any bytes are recorded. Events are raised on this background thread, and
        /// handler exceptions, including those from a null config, are swallowed.
        /// </summary>
        private void ChangeNoticeMethod()
        {
            while (true)
            {
                try
                {
                    if (this.DownloadProgressChanged != null) // 进度改变通知
                    {
                        if (this.downSaveConfig != null && this.downSaveConfig.DownedSize != this.lastProgressNoticeValue && this.lastProgressNoticeTime.AddMilliseconds(200) < DateTime.Now)
                        {
                            this.lastProgressNoticeTime = DateTime.Now;
                            this.lastProgressNoticeValue = this.downSaveConfig.DownedSize;
                            this.ProgressChangeNotice();
                        }
                    }
                }
                catch { }

                try
                {
                    if (this.DownloadSpeedValueChanged != null && this.downSpeedSHelper != null && this.downSaveConfig.DownedSize > 0 && this.lastSpeedValueNoticeTime.AddMilliseconds(1000) < DateTime.Now) // 网速数值改变通知
                    {
                        this.lastSpeedValueNoticeTime = DateTime.Now;
                        this.DownloadSpeedValueChanged(this.downSpeedSHelper.GetAvgSpeedValue());
                    }
                }
                catch { }

                Thread.Sleep(50);
            }
        }


        /// <summary>
        /// Builds the event arguments from the current config values; any exception, including one
        /// from a handler, is swallowed.
        /// </summary>
        private void ProgressChangeNotice()
        {
            try
            {
                DownloadProgressChangedExEventArgs args = new DownloadProgressChangedExEventArgs();
                args.BytesReceived = this.downSaveConfig.DownedSize;
                args.TotalBytesToReceive = this.downSaveConfig.ToteSize;

                if (this.downSaveConfig.ToteSize > 0)
                {
                    // The value is a fraction from 0 to 1, rounded to three decimals, not a 0–100
                    // figure: 400 of 1000 gives 0.4, and 1 of 3 gives 0.333.
                    args.ProgressPercentage = Math.Round((this.downSaveConfig.DownedSize * 1.00 / this.downSaveConfig.ToteSize), 3);
                }
                else
                {
                    // -1 signals an unknown total.
                    args.ProgressPercentage = -1;
                }

                this.DownloadProgressChanged(this, args);

            }
            catch { }
        }


        /// <summary>
        /// 获取远端文件信息请求
        /// </summary>
        /// <returns></returns>
        private HttpWebRequest GetHttpWebRequest()
        {
            // A fresh request is built on each call because an HttpWebRequest cannot be sent again
            // after GetResponse; WebRequest.Create throws on a null or malformed URL.
            HttpWebRequest hwRequest = (HttpWebRequest)WebRequest.Create(this.WebUrl);
            hwRequest.Method = "GET";
            // Setting the proxy to null bypasses the system proxy settings.
            hwRequest.Proxy = null;
            return hwRequest;
        }

        #endregion
    
        #endregion
    }


    #region [ 下载进度持久化实体对象 ]

    /// <summary>
    /// 下载进度持久化实体对象
    /// </summary>
    public class DownSaveConfigEntity
    {
        #region [ -- 属性定义 -- ]

        /// <summary>
        /// 已下载数值
        /// </summary>
        public long DownedSize { get; set; }

        /// <summary>
        /// 总计数值
        /// </summary>
        public long ToteSize { get; set; }

        /// <summary>
        /// 网络文件路径
        /// </summary>
        public string WebFileUrl { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public long CreateTime { get; set; }

        /// <summary>
        /// 是否创建
        /// </summary>
        public bool IsCreated { get; private set; }

        #endregion

        #region [ -- 私有变量 -- ]

        /// <summary>
        /// Path of the config file this entity reads and rewrites.
        /// </summary>
        private string _LocalSavePath = null;

        /// <summary>
        /// 文件流
        /// </summary>
        private FileStream  streamSaveConfig = null;

        /// <summary>
        /// 写入实例
        /// </summary>
        private BinaryWriter bWriterSaveConfig = null;

        #endregion

        #region [ -- 方法定义 -- ]

        /// <summary>
        /// File layout is Int64 DownedSize, Int64 ToteSize, a length-prefixed UTF-8 URL, then Int64
        /// CreateTime ticks. The stream stays open for the entity's lifetime; the reader and writer
        /// share it, and only Close releases it.
        /// </summary>
        public DownSaveConfigEntity(string localFilePath)
        {
            _LocalSavePath = localFilePath;

            try
            {
                // 上次未记录任何进度(如首次请求失败)的空文件，按新建处理
                if (File.Exists(_LocalSavePath) && new FileInfo(_LocalSavePath).Length > 0)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(this._LocalSavePath));
                    // The reader is never disposed, so the stream stays open for the writer
                    // created below.
                    this.streamSaveConfig = new FileStream(_LocalSavePath, FileMode.Open);
                    BinaryReader bReader = new BinaryReader(streamSaveConfig, Encoding.UTF8);
                    this.DownedSize = bReader.ReadInt64();
                    this.ToteSize = bReader.ReadInt64();
                    this.WebFileUrl = bReader.ReadString();
                    this.CreateTime = bReader.ReadInt64();
                    this.bWriterSaveConfig = new BinaryWriter(streamSaveConfig, Encoding.UTF8);
                    this.IsCreated = true;
                }
                else
                {
                    this.CreateTime = DateTime.Now.Ticks;
                    Directory.CreateDirectory(Path.GetDirectoryName(this._LocalSavePath));
                    // FileMode.Create truncates the file; a new record starts with zero sizes and
                    // a null URL, and the file stays empty until SaveToLocal runs.
                    this.streamSaveConfig = new FileStream(_LocalSavePath, FileMode.Create);
                    this.bWriterSaveConfig = new BinaryWriter(streamSaveConfig, Encoding.UTF8);
                    this.IsCreated = true;
                }
            }
            catch { }
        }


        /// <summary>
        /// 保存记录到文件
        /// </summary>
        public void SaveToLocal()
        {
            // Rewrites the record from position 0 without truncating the file; the URL does not
            // change during a task, so each write has the same length and fully covers the
            // previous one. Callers set WebFileUrl first, since BinaryWriter throws on a null
            // string.
            if (this.bWriterSaveConfig != null)
            {
                this.bWriterSaveConfig.BaseStream.Position = 0;
                this.bWriterSaveConfig.Write(this.DownedSize);
                this.bWriterSaveConfig.Write(this.ToteSize);
                this.bWriterSaveConfig.Write(this.WebFileUrl);
                this.bWriterSaveConfig.Write(this.CreateTime);
            }
        }

        /// <summary>
        /// 冲出缓存到文件
        /// </summary>
        public void Flush()
        {
            // BinaryWriter.Flush also flushes the underlying FileStream to the operating system.
            if (this.bWriterSaveConfig != null)
            {
                this.bWriterSaveConfig.Flush();
            }
        }

        /// <summary>
        /// 释放掉资源，结束文件流
        /// </summary>
        public void Close()
        {
            // After Close the writer is null, so SaveToLocal and Flush become no-ops.
            try { if (this.streamSaveConfig != null) { this.streamSaveConfig.Close(); this.streamSaveConfig.Dispose(); } }
            catch { }
            this.streamSaveConfig = null;
            this.bWriterSaveConfig = null;
        }
        #endregion
    }

    #endregion

    #region [ 下载速度统计类 ]

    /// <summary>
    /// 下载速度统计
    /// </summary>
    public class DownSpeedStatisticsHelper
    {
        /// <summary>
        /// 添加下载速度值
        /// </summary>
        public void Add(long speedValue)
        {
            // The key is the current time to the second, taken on the caller's thread, so bytes
            // are counted in the second they arrived rather than when the worker thread runs.
            string lsTimeKey = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // Each call starts its own thread, which updates the dictionary under a lock on it.
            Thread myThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    lock (this.dicSpeedValues)
                    {
                        if (this.dicSpeedValues.ContainsKey(lsTimeKey))
                        {
                            this.dicSpeedValues[lsTimeKey] += speedValue;
                        }
                        else
                        {
                            this.dicSpeedValues[lsTimeKey] = speedValue;
                        }

                        // At most once every five seconds, keys whose time, as converted by
                        // ToDateTimeEx, is more than five seconds old are removed.
                        if (this.lastClearTime.AddSeconds(5) < DateTime.Now)
                        {
                            this.lastClearTime = DateTime.Now; List<string> keys = this.dicSpeedValues.Keys.ToList();
                            foreach (var key in keys)
                            {
                                DateTime timeTmp = key.ToDateTimeEx();
                                if (timeTmp.AddSeconds(5) < DateTime.Now)
                                {
                                    this.dicSpeedValues.Remove(key);
                                }
                            }
                        }
                    }
                }
                catch { }
            }));

            myThread.Start();
        }

        /// <summary>
        /// 获取平均网速
        /// </summary>
        /// <returns></returns>
        public long GetAvgSpeedValue()
        {
            // Sums the buckets from the last five seconds and divides by 5 to give bytes per
            // second: buckets of 100000, 200000 and 50000 give 350000 / 5 = 70000. The divisor is
            // fixed, so the first seconds of a download read low.
            long valueResult = 0;

            lock (this.dicSpeedValues)
            {
                long valueTotalTmp = 0;
                List<string> keys = this.dicSpeedValues.Keys.ToList();
                foreach (var key in keys)
                {
                    DateTime timeTmp = key.ToDateTimeEx();
                    if (timeTmp.AddSeconds(5) >= DateTime.Now)
                    {
                        valueTotalTmp += this.dicSpeedValues[key];
                    }
                }

                // Integer division drops any remainder.
                valueResult = valueTotalTmp / 5;
            }

            return valueResult;
        }

        #region [ -- 私有变量定义 -- ]

        /// <summary>
        /// 数值变量列表
        /// </summary>
        private Dictionary<String, long> dicSpeedValues = new Dictionary<string, long>();

        /// <summary>
        /// 最后清理时间
        /// </summary>
        private DateTime lastClearTime = DateTime.Now;

        #endregion
    }

    #endregion


    /// <summary>
    /// A plain data holder that does not derive from EventArgs; ProgressChangeNotice fills it
    /// before each progress event.
    /// </summary>
    public class DownloadProgressChangedExEventArgs
    {
        /// <summary>
        /// 已下载大小
        /// </summary>
        public long BytesReceived { get; set; }

        /// <summary>
        /// 总计需下载大小
        /// </summary>
        public long TotalBytesToReceive { get; set; }

        /// <summary>
        /// 进度百分比
        /// </summary>
        public double ProgressPercentage { get; set; }

    }
}
