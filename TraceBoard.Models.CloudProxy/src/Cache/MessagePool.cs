/*
 * Keeps cloud upload messages as binary-serialized files in the lesson's "files" folder and sends
 * them from an in-memory queue. Each file name is a status prefix plus the message id: P- for
 * pending, B- for blocked, W- for waiting and E- for error; a successful send moves the file to
 * "complete" with a C- prefix. Start loads the P- files into the queue and then runs three loops.
 * A sender dequeues messages and runs them on the supplied scheduler. A reader renames B-, W- and
 * E- files back to P- and requeues them. A watcher waits until the cloud is reachable. Three
 * ManualResetEventSlim gates link the loops, and shared counters decide when the whole lesson
 * counts as complete.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using TRACEBoard.Logger;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Objects.Cloud;
namespace TraceBoard.Models.CloudProxy.Cache
{
    public class MessagePool
    {
 
        #region Public
        /// <summary>
        /// message pool 
        /// </summary>
        public MessagePool Current { get; private set; }

        /// <summary>数据进度上传
        /// 
        /// </summary>
        public event EventHandler<EventProgressDataArg> OnProgressUpdating;

        /// <summary>
        /// 缓存根目录
        /// </summary>
        public string CachRootDir { get { return _cacheDir; } }
        /// <summary>
        /// 缓存当前课堂目录
        /// </summary>
        public string CachLessionDir { get { return _cacheLessionDir; } set { _cacheLessionDir = value; } }
        /// <summary>
        /// 缓存当前课堂的数据文件目录
        /// </summary>
        public string CachFileDir { get { return Path.Combine(_cacheLessionDir, "files"); } }
        /// <summary>
        /// 缓存当前课堂已完成数据文件目录
        /// </summary>
        public string CachCompleteDir { get { return Path.Combine(_cacheLessionDir, "complete"); } }

        /// <summary>
        /// Null until BackgroundCloudWatching first finds the cloud reachable and gets a sid. It is
        /// passed to SetLessionStatus when the lesson completes.
        /// </summary>
        public string ClientSid { get; private set; }

        /// <summary>
        /// Stamped onto every message read back from disk, and sent with the lesson completion
        /// status and the final progress event.
        /// </summary>
        public string LessionID { get; set; }
        /// <summary>
        /// 构造结构体
        /// </summary>
        /// <param name="lessionDir">课堂路径</param>
        /// <param name="lessionID">云端课堂ID</param>
        /// <param name="messagePoolSize">消息数据包内存队列</param>
        /// <param name="scheduler">任务控制器</param>
        public MessagePool(string lessionDir, string lessionID, int messagePoolSize, TaskScheduler scheduler)
        {
            // The lesson folder must already contain a "files" subfolder; InitQuque enumerates it
            // during Start, and Directory.EnumerateFiles throws if it does not exist.
            _cacheLessionDir = lessionDir;
            LessionID = lessionID;
            // All three gates start closed. The reader stays parked until the sender sees the
            // queue below half capacity.
            readSync = new ManualResetEventSlim(false);
            // Opened by InitQuque when it loads messages, by the reader when the queue is
            // non-empty, or by the watcher once the network is up. It is closed when the queue
            // runs dry or a network error occurs.
            executingSync = new ManualResetEventSlim(false);
            // Opened at the end of Start and again by FireErrorEvent after a network-type failure.
            netwatchingSync = new ManualResetEventSlim(false);
            // Capacity for refills. The reader only enqueues while the count is below it, and the
            // sender reopens reading when the count drops below half; with a size of 10, reading
            // resumes once 4 or fewer are queued.
            _maxMessageQueueSize = messagePoolSize;
            _scheduler = scheduler;

            _queue = new ConcurrentQueue<ICachedMessage>();
            Current = this;
        }
        /// <summary>
        /// 启动执行后台任务和网络监控
        /// </summary>
        public void Start()
        {
            //读取缓存
            InitQuque();
            //发送数据
            backgroundPoolSchedulerTask = Task.Factory.StartNew(BackgroundRunning,
                                               CancellationToken.None,
                                               TaskCreationOptions.LongRunning, _perThreadTaskScheduler);

            // Runs on the default scheduler, unlike the sender and watcher. It blocks on readSync,
            // so nothing is read until the sender opens that gate.
            backgroundReadMessageTask = Task.Factory.StartNew(BackgroundReading);
            backgroundCloudWatchTask = Task.Factory.StartNew(BackgroundCloudWatching,
                                                  CancellationToken.None, TaskCreationOptions.LongRunning,
                                                  _perThreadTaskScheduler);
            // The watcher is released last. Once the cloud answers, it opens executingSync, so
            // sending can start even if InitQuque left that gate closed.
            netwatchingSync.Set();
        }

        /// <summary>
        /// Overwrites the file named by Config.Instance.LessionFileW in the lesson folder with the
        /// three values, each followed by ';'. For example ("42","Math","Fractions") gives
        /// "42;Math;Fractions;", encoded with Encoding.Default.
        /// </summary>
        public void EndClassWriteLessionInfo(string lessionid, string coursename, string pointname)
        {
            var filepath = Path.Combine(_cacheLessionDir, Config.Instance.LessionFileW);

            using (var fs = File.Create(filepath))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(lessionid + ";");
                sb.Append(coursename + ";");
                sb.Append(pointname + ";");
                var content = Encoding.Default.GetBytes(sb.ToString());
                fs.Write(content, 0, content.Length);
                fs.Flush();
                fs.Close();
            }
         
        }

        /// <summary>
        /// 后台缓存文件持续发送线程
        /// </summary>
        private void BackgroundRunning()
        {
            // Polls once a second and takes at most one message per pass, so dispatch is limited
            // to one message per second whatever the scheduler allows.
            while (true)
            {
                // Parks here while sending is paused, either because the queue was found empty or
                // because FireErrorEvent stopped it after a network failure.
                executingSync.Wait();
                ICachedMessage message; bool ret = false;
                ret = _queue.TryDequeue(out message);
                if (ret)
                {
                    #region 发送数据
                    // The count drops at dequeue, not when execution ends. In-flight messages
                    // therefore free capacity for the reader straight away.
                    Interlocked.Decrement(ref _messageCountInQueue);
                    Logger.Instance.Debug("CloudMessagePool.Take:{0}", message.Id);
                    // Execution is handed to the caller's scheduler so this loop does not wait for
                    // the upload. Only a CloudProxyException is turned into an error record via
                    // FireErrorEvent.
                    Task.Factory.StartNew(() =>
                    {
                        if (message != null)
                        {
                            try
                            {
                                message.Execute();
                                // Runs only if Execute returned normally; it moves the P- file to
                                // the complete folder and advances the completion count.
                                FireSucceedEvent(new CloudMessageEventArgs { Message = message });
                            }
                            catch (CloudProxyException ex)
                            {
                                FireErrorEvent(new CloudMessageEventArgs { Message = message, Error = ex.Message, ErrorCode = ex.CloudErrorCode });
                            }
                        }
                    },
                    CancellationToken.None, TaskCreationOptions.None, _scheduler);
                    #endregion
                }
                else
                {
                    // An empty dequeue closes the sender's own gate. The reader or the watcher
                    // must set it again before the next attempt.
                    executingSync.Reset();
                }
                //从阻塞队列恢复发送队列
                if (!readSync.IsSet && this._messageCountInQueue < (_maxMessageQueueSize / 2))
                {
                    // readSync is only reset by FireErrorEvent. Once set here, the reader keeps
                    // cycling until the next network-type failure.
                    readSync.Set();
                }
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// 文件读取缓存线程
        /// </summary>
        private void BackgroundReading()
        {
            while (true)
            {
                // The whole refill pass runs under lock(this), the same lock ClearError takes
                // before it adjusts the counters.
                readSync.Wait();

                lock (this)
                {
                    //to execute from blocked status
                    foreach (ICachedMessage message in GetMessages(MessageStatus.Blocked))
                    {
                        // Refill stops once the count reaches capacity. Files not taken in this
                        // pass stay on disk and are offered again on a later pass.
                        if (_messageCountInQueue < _maxMessageQueueSize && !_queue.Contains(message))
                        {
                            _queue.Enqueue(message);
                            Logger.Instance.Debug("CloudMessagePool.Back:{0}", message.Id);
                            try
                            {
                                // File.Move throws if the target exists. When a P- file for this
                                // id already exists, the B- copy is deleted instead, so only one
                                // file per id remains.
                                var prefile = Path.Combine(CachFileDir, string.Format("{0}{1}", "P-", message.Id));
                                if (!File.Exists(prefile))
                                {
                                    File.Move(Path.Combine(CachFileDir, string.Format("{0}{1}", "B-", message.Id)),
                                        Path.Combine(CachFileDir, string.Format("{0}{1}", "P-", message.Id)));
                                }
                                else
                                {
                                    File.Delete(Path.Combine(CachFileDir, string.Format("{0}{1}", "B-", message.Id)));
                                }


                            }
                            catch (Exception e)
                            {
                                Logger.Instance.Error(e.Message);
                            }
                            Interlocked.Increment(ref _messageCountInQueue);
                            // A blocked message leaving the B- state lowers the blocked count that
                            // FireErrorEvent raised.
                            Interlocked.Decrement(ref _messageBlockedCount);
                        }

                    }
                    //to retry execute
                    foreach (ICachedMessage message in GetMessages(MessageStatus.Waiting))
                    {
                        // Waiting (W-) files get the same capacity and duplicate check as blocked
                        // ones. No W- files are written in this class, so this pass only finds
                        // ones placed by other code.
                        if (_messageCountInQueue < _maxMessageQueueSize &&
                            !_queue.Contains(message))
                        {
                            _queue.Enqueue(message);

                            Logger.Instance.Debug("CloudMessagePool.Back:{0}", message.Id);
                            try
                            {
                                var prefile = Path.Combine(CachFileDir, string.Format("{0}{1}", "P-", message.Id));
                                if (!File.Exists(prefile))
                                {
                                    File.Move(Path.Combine(CachFileDir, string.Format("{0}{1}", "W-", message.Id)),
                                        Path.Combine(CachFileDir, string.Format("{0}{1}", "P-", message.Id)));
                                }
                                else
                                {
                                    File.Delete(Path.Combine(CachFileDir, string.Format("{0}{1}", "W-", message.Id)));
                                }
                            }
                            catch (Exception e)
                            {
                                Logger.Instance.Error(e.Message);
                            }

                            Interlocked.Increment(ref _messageCountInQueue);
                        }
                    }
                    // The pause is taken while lock(this) is still held, so ClearError's counter
                    // update can wait this long. Error files are only retried after it.
                    Thread.Sleep(5000);
                    // Error files are retried as well and renamed to P-. The error count is not
                    // lowered here; ClearError is the only place that resets it.
                    foreach (ICachedMessage message in GetMessages(MessageStatus.Error))
                    {

                        if (_messageCountInQueue < _maxMessageQueueSize && !_queue.Contains(message))
                        {
                            _queue.Enqueue(message);
                            Logger.Instance.Debug("CloudMessagePool.Back:{0}", message.Id);
                            try
                            {
                                var prefile = Path.Combine(CachFileDir, string.Format("{0}{1}", "P-", message.Id));
                                if (!File.Exists(prefile))
                                {
                                    File.Move(Path.Combine(CachFileDir, string.Format("{0}{1}", "E-", message.Id)),
                                        Path.Combine(CachFileDir, string.Format("{0}{1}", "P-", message.Id)));
                                }
                                else
                                {//强制删除
                                    File.Delete(Path.Combine(CachFileDir, string.Format("{0}{1}", "E-", message.Id)));
                                }
                            }
                            catch (Exception e)
                            {
                                Logger.Instance.Error(e.Message);
                            }
                            Interlocked.Increment(ref _messageCountInQueue);
                          
                        }
                    }
                }


                // Wakes the sender only when something was actually queued. This uses the queue's
                // own Count, not the interlocked counter.
                if (!executingSync.IsSet && _queue.Count> 0)
                {
                    executingSync.Set();
                }

                Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// 云端网络监控
        /// </summary>
        private void BackgroundCloudWatching()
        {
            while (true)
            {
                netwatchingSync.Wait();

                // Polls every 10 seconds while its gate is open. It does nothing until the cloud
                // answers.
                if (CloudProxyUtility.Instance.IsCloudAvaliable())//net
                {
                    string sid;
                    // The sid is fetched only while none is held, so later reconnections keep the
                    // first sid.
                    if (string.IsNullOrEmpty(ClientSid) && CloudProxyUtility.Instance.GetCloudSid(out sid))
                    {
                        ClientSid = sid;
                    }
                    // On reachability it reopens sending and closes its own gate; only a later
                    // network failure in FireErrorEvent opens it again. Reading stays closed until
                    // the sender sees the queue below half capacity.
                    executingSync.Set();
                    netwatchingSync.Reset();
                }
               
                Thread.Sleep(10*1000);
            }
        }

        /// <summary>
        /// 初试化消息队列
        /// </summary>
        private void InitQuque()
        {
            //预加载检索缓存文件
            IEnumerable<string> pFiles = Directory.EnumerateFiles(CachFileDir, "P-*", SearchOption.TopDirectoryOnly);
            IEnumerable<string> bFiles = Directory.EnumerateFiles(CachFileDir, "B-*", SearchOption.TopDirectoryOnly);
            IEnumerable<string> eFiles = Directory.EnumerateFiles(CachFileDir, "E-*", SearchOption.TopDirectoryOnly);
            IEnumerable<string> wFiles = Directory.EnumerateFiles(CachFileDir, "W-*", SearchOption.TopDirectoryOnly);
            // The total counts files of all four prefixes at start-up. FireSucceedEvent compares
            // this total with the completed count to decide when the lesson is done.
            _messageTotalCount = pFiles.Count() + bFiles.Count() + eFiles.Count() + wFiles.Count();
            // With no cached files at all, the lesson is marked complete at once and the sender
            // gate is left closed.
            if (_messageTotalCount == 0)
            {
                WriteCompleteFlag();
                //写入课堂完成标示
                return;
            }
            // Only P- files are loaded here. B-, W- and E- files wait for the reader loop.
            foreach (string fileName in pFiles)
            {
                bool isOk = true;
                try
                {
                    // A file that fails to deserialize is renamed from P- to E- below. If an E-
                    // file for that id already exists, the P- file is deleted instead.
                    ICachedMessage message = Deserialize(fileName);
                    message.LessionID = LessionID;
                    Logger.Instance.Debug("CloudMessagePool.Back:{0}", message.Id);
                    _queue.Enqueue(message);
                    Interlocked.Increment(ref _messageCountInQueue);
                    isOk = true;
                }
                catch (Exception e)
                {
                    isOk = false;
                    Logger.Instance.Debug("CloudMessagePool::InitQuque - {0}", e);
                }
                //出错的文件删除
                if (!isOk)
                {
                    try
                    {
                        // The name loses any extension, and every "P-" in it becomes "E-", so
                        // "P-abc" becomes "E-abc".
                        string epath = Path.Combine(CachFileDir,
                            Path.GetFileNameWithoutExtension(fileName).Replace("P-", "E-"));
                        if (!File.Exists(epath))
                        {
                            File.Move(fileName,
                                Path.Combine(CachFileDir, Path.GetFileNameWithoutExtension(fileName).Replace("P-", "E-")));
                        }
                        else
                        {
                            File.Delete(fileName);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.Error(e.Message);
                    }
                }
            }

            // Sending starts immediately only if something was queued. Otherwise the watcher opens
            // the gate later.
            if (!executingSync.IsSet && _messageCountInQueue > 0)
            {
                executingSync.Set();
            }
        }

        /// <summary>
        /// 后台缓存文件任务控制器
        /// </summary>
        private TaskScheduler _scheduler;

        /// <summary>
        /// 线程安全的消息队列 message queue
        /// </summary>
        private ConcurrentQueue<ICachedMessage> _queue;

        /// <summary>
        /// 后台缓存文件持续发送线程 background running message thread
        /// </summary>
        private Task backgroundPoolSchedulerTask;
        /// <summary>
        /// 爬文件阻塞持续读取任务 backround reading cached files task
        /// </summary>
        private Task backgroundReadMessageTask;
        /// <summary>
        /// 持续监控网络任务 backround reading network watcher
        /// </summary>
        private Task backgroundCloudWatchTask;
        /// <summary>
        /// 缓存根目录
        /// </summary>
        private string _cacheDir = string.Empty;
        /// <summary>
        /// 当前课堂目录
        /// </summary>
        private string _cacheLessionDir = string.Empty;
        //双重锁 double lock object
        private object _errorSync = new object();
        /// <summary>
        ///消息队列管理器 message queue manager
        /// </summary>
        private ThreadPerTaskScheduler _perThreadTaskScheduler = new ThreadPerTaskScheduler();
        /// <summary>
        /// 消息队列深度 返点消息数目 message poos count 
        /// </summary>
        private int _messageCountInQueue;
        /// <summary>
        /// 消息总数 count for message total
        /// </summary>
        private int _messageTotalCount;
        /// <summary>
        /// 完成数  count for complete count
        /// </summary>
        private int _messageCompletedCount;
        /// <summary>
        /// 错误数 count for error count
        /// </summary>
        private int _messageErrorCount;
        /// <summary>
        /// 阻塞数 count for blocked count
        /// </summary>
        private int _messageBlockedCount;
        /// <summary>
        /// 消息队列容量 message queue out bounds limit count
        /// </summary>
        private readonly int _maxMessageQueueSize = 1;
        /// <summary>
        /// 文件夹名称 for cached flie directory 
        /// </summary>
        private readonly string folderName = "files";
        /// <summary>
        /// 错误文件夹名称 for error cached flie directory
        /// </summary>
        private readonly string folderNameToErrors = "errors";
        /// <summary>
        /// 完成失败文件夹名称 for complete cached flie directory 
        /// </summary>
        private readonly string folderNameToComplete = "complete";

        /// <summary>
        /// 读线程控制开关 read event
        /// </summary>
        private ManualResetEventSlim readSync;
        /// <summary>
        /// 执行线程控制开关 execute event
        /// </summary>
        private ManualResetEventSlim executingSync;

        /// <summary>
        /// 网络监控线程控制开关 network watching event
        /// </summary>
        private ManualResetEventSlim netwatchingSync;
        #endregion

        #region intenal
        /// <summary>
        /// 将消息加入消息队列 push a message into the pool data
        /// </summary>
        /// <param name="message">message object</param>
        /// <param name="messageType">MessageType</param>
        public void PutMessage(ICachedMessage message, CachedMessageType messageType)
        {
            // Only persists the message as a P- file, and File.Create overwrites any file with the
            // same id. The in-memory queue is fed from P- files by InitQuque, which runs in Start.
            Serialize(message, Path.Combine(CachFileDir, string.Format("{0}{1}", "P-", message.Id)));
        }


        public void FireErrorEvent(CloudMessageEventArgs e)
        {
            // Both failure paths end under _errorSync. FireSucceedEvent's counter update and
            // ClearError take the same lock, so file moves and counts do not interleave.
            Logger.Instance.Info("MessagePool::FireErrorEvent {0}({1})-失败, Error-{2}",e.Message.Name,e.Message.Id,e.Error);
           bool lockToken = false;
            try
            {
                Monitor.Enter(_errorSync = _errorSync, ref lockToken);
                // Network-type failures are retried. UploadRetryTimes is serialized with the
                // message, so the count survives reloads. From 0, the first two failures (1, 2)
                // write a B- file and the third (3) writes an E- file.
                if (e.ErrorCode == CloudErrorCode.NetworkUnavaliable || e.ErrorCode == CloudErrorCode.HttpRetryFailed)//网络状况
                {
                   
                    File.Delete(Path.Combine(CachFileDir,
                        string.Format("{0}{1}", "P-", e.Message.Id)));
                    e.Message.UploadRetryTimes++;
                    if (e.Message.UploadRetryTimes < 3)
                    {
                        // Blocked messages come back through the reader's B- pass and are renamed
                        // to P- there.
                        Serialize(e.Message, Path.Combine(CachFileDir, string.Format("{0}{1}", "B-", e.Message.Id)));
                        Interlocked.Increment(ref _messageBlockedCount);
                    }
                    else
                    {
                        File.Delete(Path.Combine(CachFileDir,
                        string.Format("{0}{1}", "P-", e.Message.Id)));
                        // The error text and the failure time are stored on the message before it
                        // is written as E-, so they can be read back later.
                        e.Message.Text = e.Error;
                        e.Message.CreateTime = DateTime.Now;
                        Serialize(e.Message, Path.Combine(CachFileDir, string.Format("{0}{1}", "E-", e.Message.Id)));
                    }
                    
                    // A network failure pauses sending and reading and hands control to the
                    // watcher. The watcher reopens sending once the cloud is reachable again.
                    executingSync.Reset();
                    readSync.Reset();
                    netwatchingSync.Set();
                }
                else
                {
                    // Any other error code goes straight to an E- file and raises the error count.
                    // The reader may still retry it later.
                    File.Delete(Path.Combine(CachFileDir,
                        string.Format("{0}{1}", "P-", e.Message.Id)));
                    e.Message.Text = e.Error;
                    e.Message.CreateTime = DateTime.Now;
                    Serialize(e.Message, Path.Combine(CachFileDir, string.Format("{0}{1}", "E-", e.Message.Id)));
                    Interlocked.Increment(ref _messageErrorCount);
                }
            }
            finally
            {
                if (lockToken) Monitor.Exit(_errorSync);
            }
            //event fire
            if (this.OnProgressUpdating != null)
            {
                // Progress is raised after the lock is released. It runs on the thread that
                // executed the message, which comes from the caller's scheduler.
                OnProgressUpdating(this, new EventProgressDataArg
                {
                    Total = _messageTotalCount,
                    Failed = _messageErrorCount,
                    Blocked = _messageBlockedCount,
                    Completed = _messageCompletedCount
                });
            }
        }
        public void FireSucceedEvent(CloudMessageEventArgs e)
        {
            Logger.Instance.Info("MessagePool::FireSucceedEvent {0}({1})-成功", e.Message.Name, e.Message.Id);
            // The P- file becomes "C-" plus the id in the complete folder. If that name is already
            // taken, the P- file is simply deleted.
            string sourceFile = Path.Combine(CachFileDir, string.Format("{0}{1}", "P-", e.Message.Id));
            //转移至完成目录
            try
            {
                string destFile = Path.Combine(CachCompleteDir,
                    Path.GetFileNameWithoutExtension(sourceFile).Replace("P-", "C-"));
                if (!File.Exists(destFile))
                {
                    File.Move(sourceFile, Path.Combine(CachCompleteDir,
                      Path.GetFileNameWithoutExtension(sourceFile).Replace("P-", "C-")));
                }
                else
                {
                    File.Delete(Path.Combine(CachFileDir,
                        string.Format("{0}{1}", "P-", e.Message.Id)));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex.Message);
            }
            // The counter and the completion check are done together under the lock. Only one
            // thread can then see completed equal the total.
            lock (_errorSync)
            {
            Interlocked.Increment(ref _messageCompletedCount);

            // With a start-up total of 3, the third success completes the lesson. It reports the
            // Completed status if Config allows, writes the flag, then zeroes all counters.
            if (_messageTotalCount == _messageCompletedCount)
            {
                //上报完成课堂属性标志
                if (Config.Instance.EnableUploadCompleted)
                {
                    ClassroomFacade.Instance.Cloud.SetLessionStatus(ClientSid, LessionID,
                        LessionStatusType.Completed);
                }
                // Runs before the counters are zeroed, so the progress event it raises still
                // carries the final counts.
                WriteCompleteFlag();
                _messageTotalCount = 0;
                _messageCompletedCount = 0;
                _messageErrorCount = 0;
                _messageBlockedCount = 0;
            }
            }
        }
        private void WriteCompleteFlag()
        {
            // A fixed "P-lession.txt" in the lesson folder is renamed to "C-" plus
            // Config.Instance.LessionFile. If that target exists, the P- file is deleted. Errors,
            // such as a missing source file, are only logged.
            string perPath = _cacheLessionDir + "\\" + "P-lession.txt";
            try
            {
                string comPath = Path.Combine(_cacheLessionDir,
                    string.Format("{0}{1}", "C-", Config.Instance.LessionFile));
                if (!File.Exists(comPath))
                {
                    File.Move(perPath, Path.Combine(_cacheLessionDir,
                                        string.Format("{0}{1}", "C-", Config.Instance.LessionFile)));
                }
                else
                {
                    File.Delete(perPath);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex.Message);
            }
            
            // Unlike the progress event in FireErrorEvent, this one also carries LessionID.
            if (this.OnProgressUpdating != null)
            {
                OnProgressUpdating(this, new EventProgressDataArg
                {
                    Total = _messageTotalCount,
                    Failed = _messageErrorCount,
                    Blocked = _messageBlockedCount,
                    Completed = _messageCompletedCount,
                    LessionID = LessionID
                });
            }
        }

        /// <summary>
        /// Wraps raw data in the message class that matches the type. A data object that lacks the
        /// expected interface causes an InvalidCastException, and an unknown type causes an
        /// InvalidOperationException.
        /// </summary>
        public void PutObject(string name, CachedMessageType messageType, object data)
        {
            ICachedMessage message;
            switch (messageType)
            {
                case CachedMessageType.FileUpload:
                    message = new CloudFileMessage(name, (IFileRequestData)
                        data);
                    break;
                case CachedMessageType.JsonUpdate:
                    message = new CloudJsonUpdateMessage(name, (IJsonRequestData)
                         data);
                    break;
                default:
                    throw new InvalidOperationException(string.Format("Push: invalid message type:{0}", messageType));
            }
            PutMessage(message, messageType);
        }
        #region serialize & Desserialize
        /// <summary>
        /// BinaryFormatter needs the concrete message class and its fields to be serializable.
        /// File.Create overwrites an existing file at the path.
        /// </summary>
        private void Serialize(ICachedMessage message, string filePath)
        {
 
            using (FileStream fs = File.Create(filePath))
            {
                BinaryFormatter bf = new BinaryFormatter();
                //将对象序列化输出到指定的文件 
                bf.Serialize(fs, message);
                //关闭文件 
                fs.Close();
            }
        }


        /// <summary>
        /// File.Open with only FileMode.Open asks for read/write access with no sharing, so it
        /// fails if another handle is open. Callers catch and log this.
        /// </summary>
        private ICachedMessage Deserialize(string filePath)
        {
   
            using (FileStream fs = File.Open(filePath, FileMode.Open))
            {
                BinaryFormatter bf = new BinaryFormatter();
                // 从文件反序列化 
                var message = (ICachedMessage)bf.Deserialize(fs);
                return message;
            }
        }
        #endregion

        #region relay on file system
        /// <summary>
        /// A lazy iterator: files are listed and read only as the caller iterates, which in
        /// BackgroundReading happens under lock(this). Unreadable files are logged and skipped, and
        /// stay on disk.
        /// </summary>
        internal IEnumerable<ICachedMessage> GetMessages(MessageStatus status)
        {
            var statusPrefix = GetMessageStatusPrefix(status);
            var dir = CachFileDir;
            if (status == MessageStatus.Error)
            {
                dir = CachFileDir;
            }
            IEnumerable<string> files = Directory.EnumerateFiles(dir, string.Format("{0}*", statusPrefix),
                SearchOption.TopDirectoryOnly);
            foreach (var fileName in files)
            {
                ICachedMessage message;
                try
                {
                    message = Deserialize(fileName);
                }
                catch (Exception e)
                {
                    Logger.Instance.Error(e.Message);
                    continue;
                }
                // Each message read from disk is given the pool's current lesson id, as in
                // InitQuque.
                message.LessionID = LessionID;
                yield return message;
            }
        }

        /// <summary>
        /// Deletes every E- file, then removes the error count from the total. This keeps the
        /// completion check reachable: with a total of 10 and 2 errors, the total becomes 8, so 8
        /// successes complete the lesson.
        /// </summary>
        internal void ClearError()
        {
            bool lockToken = false;
            try
            {
                Monitor.Enter(_errorSync = _errorSync, ref lockToken);
                //清空错误缓存
                Regex re = new Regex("E-(.*)");
                string uid = string.Empty;
                var errors = Directory.EnumerateFiles(CachFileDir, "E-*");
                foreach (var f in errors)
                {
                    uid = re.Match(f).Groups[1].Value;
                    File.Delete(f);
                    Logger.Instance.Debug("ClearError:delete file : {0}", f);
                }
                //清空数据完成错误计数
                lock (this)
                {
                    if (_messageTotalCount != 0)
                        Interlocked.Exchange(ref _messageTotalCount, _messageTotalCount - _messageErrorCount);
                    Interlocked.Exchange(ref _messageErrorCount, 0);
                }
            }
            finally
            {
                if (lockToken) Monitor.Exit(_errorSync);
            }
        }

 
        #endregion

        /// <summary>
        /// Maps a status to its file-name prefix. Any other MessageStatus value throws.
        /// </summary>
        private string GetMessageStatusPrefix(MessageStatus status)
        {
            string statusPrefix = string.Empty;
            switch (status)
            {
                case MessageStatus.Blocked:
                    statusPrefix = "B-";
                    break;
                case MessageStatus.Error:
                    statusPrefix = "E-";
                    break;
                case MessageStatus.Waiting:
                    statusPrefix = "W-";
                    break;
                case MessageStatus.Processing:
                    statusPrefix = "P-";
                    break;
                default:
                    throw new InvalidOperationException(string.Format("invalid MessageStatus: {0}", status));
            }
            return statusPrefix;
        }
        #endregion
    }
}
