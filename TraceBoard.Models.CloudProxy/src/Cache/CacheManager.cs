/*
 * Persists cloud work items as binary-serialized files in a hidden folder under the user app data
 * path, and feeds them through a bounded in-memory queue. AddMessage writes each message to an
 * "i<id>.idle" file and enqueues it when the queue holds fewer than LIMIT_SIZE items; otherwise it
 * writes a "c<id>.cached" file for later. A background uploader loop dequeues messages and runs
 * each Execute on the supplied scheduler. When the counted messages fall below half the limit, it
 * wakes a loader loop, which renames cached files to idle and enqueues them until the queue
 * exceeds the limit. Total, completed and failed counts are reported through the ProgressCache
 * event.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Threading.Tasks;
using TraceBoard.Models.Activities;

namespace TraceBoard.Models.CloudProxy.Cache
{
    internal class CacheManager
    {
        #region private field
        /// <summary>
        /// Scheduler on which each dequeued message's Execute runs, as supplied to the constructor.
        /// </summary>
        TaskScheduler errorScheduler;

        /// <summary>
        /// thread-safe in-memory queue of message
        /// </summary>
        private ConcurrentQueue<ICachedMessage> _queueMessages;

        /// <summary>
        /// Task for UploadTask
        /// </summary>
        private Task _uploaderTask;

        /// <summary>
        /// Task for LoaderTask
        /// </summary>
        private Task _loaderTask;

        /// <summary>
        /// cache folder name
        /// </summary>
        private string _cachedFolder = string.Empty;

        /// <summary>
        /// Common limit size for inmemory queue, and cached files exist
        /// </summary>
        private readonly int LIMIT_SIZE = 5;

        /// <summary>
        /// current count of messages in the in-memory queue
        /// </summary>
        private int _currentCacheCount;
        /// <summary>
        /// Total Cache Count
        /// </summary>
        private int _totalCacheCount;

        /// <summary>
        /// Completed Cache Count
        /// </summary>
        private int _completedCacheCount;

        /// <summary>
        /// Failed Cache Count
        /// </summary>
        private int _failedCacheCount;

        /// <summary>
        /// Gate for LoaderTask: UploadTask sets it when fewer than LIMIT_SIZE / 2 messages are
        /// counted, and LoaderTask resets it once the queue grows past LIMIT_SIZE.
        /// </summary>
        private ManualResetEventSlim _loaderWaitHandle;

        static CacheManager _instance = null;

        #endregion

        #region public property

        /// <summary>
        /// Holds the most recently constructed CacheManager; it stays null until a constructor has
        /// started both loops.
        /// </summary>
        public static CacheManager Instance
        {
            get { return _instance; }
            private set { _instance = value; }
        }

        /// <summary>
        /// Raised with a fresh snapshot of the three counters whenever one of them changes, on the
        /// thread that changed it; from AddMessage it is raised while the instance lock is held.
        /// </summary>
        public event EventHandler<EventProgressDataArg> ProgressCache;


        #endregion

        #region private method

        /// <summary>
        /// The order of steps matters: the queue and wait handle must exist before
        /// LoadCachedMessages refills the queue from idle files, and both loops start only
        /// afterwards. cahedFile is a folder name placed under
        /// ConfigurationManager.UserAppDataPath.
        /// </summary>
        public CacheManager(string cahedFile, TaskScheduler taskScheduler)
        {
            _cachedFolder = string.Empty;

            LIMIT_SIZE = 5;

            _loaderWaitHandle = new ManualResetEventSlim();

            errorScheduler = taskScheduler;

            _queueMessages = new ConcurrentQueue<ICachedMessage>();

            _cachedFolder = Path.Combine(ConfigurationManager.UserAppDataPath, cahedFile);

            LoadCachedMessages(this._cachedFolder);

            

            // Both loops are infinite and take no cancellation token.
            this._uploaderTask = Task.Factory.StartNew(UploadTask);

            this._loaderTask = Task.Factory.StartNew(LoaderTask);

            Instance = this;

        }


        /// <summary>
        /// Polls the queue, sleeping 500 ms whenever it is empty. Each dequeued message is started
        /// as its own task on errorScheduler, so this loop never waits for an Execute to finish.
        /// </summary>
        private void UploadTask()
        {
            while (true)
            {
                ICachedMessage message = null;
                bool isDequeue = _queueMessages.TryDequeue(out message);

                // LIMIT_SIZE / 2 is integer division, so with 5 the loader is woken once the count
                // is 0 or 1. The check runs on every pass, whether or not a message was dequeued.
                if (_currentCacheCount < LIMIT_SIZE / 2)
                {
                    _loaderWaitHandle.Set();
                }

                if (isDequeue == true)
                {
                    // The count drops as soon as a message leaves the queue, before its Execute
                    // has run.
                    Interlocked.Decrement(ref _currentCacheCount);

                    Task.Factory.StartNew(() =>
                    {
                        if (message != null)
                        {
                            message.Execute();
                        }


                    }, CancellationToken.None, TaskCreationOptions.None, errorScheduler);


                }
                else
                {
                    Thread.Sleep(500);
                }
            }


        }


        /// <summary>
        /// Blocks on the wait handle, then moves pending "*.cached" files into the queue, sleeping
        /// one second between scans.
        /// </summary>
        private void LoaderTask()
        {
            while (true)
            {

                // wait until the low watermark has been reached.
                _loaderWaitHandle.Wait();

                // for each file tagged with the cached extension 
                foreach (string file in Directory.EnumerateFiles(this._cachedFolder, "*.cached", SearchOption.TopDirectoryOnly))
                {
                    // With LIMIT_SIZE 5, the scan stops at the first file seen while 6 or more are
                    // queued. Resetting the handle then parks the loop until UploadTask sets it
                    // again. If the files run out first, the handle stays set and the folder is
                    // rescanned every second.
                    if (_queueMessages.Count > LIMIT_SIZE)
                    {
                        _loaderWaitHandle.Reset();
                        break;
                    }

                    // The file is decoded before the rename because the new name needs the message
                    // Id. The rename to "i<id>.idle" keeps it from being loaded twice and lets
                    // LoadCachedMessages restore it after a restart.
                    var message = DecodeMessageFromFile(file);

                    File.Move(file, Path.Combine(this._cachedFolder, string.Format(CultureInfo.InvariantCulture, "i{0}.idle", message.Id)));

                    _queueMessages.Enqueue(message);

                    Interlocked.Increment(ref _currentCacheCount);
                }

                Thread.Sleep(1000);
            }

        }

        /// <summary>
        /// Creates the cache folder as hidden when it is missing, then enqueues every "i*.idle"
        /// file without checking LIMIT_SIZE. "c*.cached" files are left for LoaderTask.
        /// </summary>
        private void LoadCachedMessages(string cahedFolderPath)
        {

            if (!Directory.Exists(cahedFolderPath))
            {
                var dInfoFolder = Directory.CreateDirectory(cahedFolderPath);
                dInfoFolder.Attributes = FileAttributes.Hidden;
            }


            foreach (string file in Directory.EnumerateFiles(cahedFolderPath, "i*.idle", SearchOption.TopDirectoryOnly))
            {
                var message = DecodeMessageFromFile(file);

                this._queueMessages.Enqueue(message);

                Interlocked.Increment(ref _currentCacheCount);
            }

        }

        #endregion

        #region public methods

        /// <summary>
        /// The lock serializes AddMessage callers, so the count check and enqueue act together
        /// among them; LoaderTask enqueues outside this lock. Total is raised and reported before
        /// the message is stored. For example, with 5 messages queued, a sixth is written to
        /// "c&lt;id&gt;.cached" and not queued.
        /// </summary>
        public void AddMessage(ICachedMessage message)
        {
            lock (this)
            {
                Interlocked.Increment(ref _totalCacheCount);

                if (ProgressCache != null)
                {
                    ProgressCache(this,
                        new EventProgressDataArg()
                        {
                            Total = _totalCacheCount,
                            Failed = _failedCacheCount,
                            Completed = _completedCacheCount
                        });
                }

                // This checks the queue's own Count, not _currentCacheCount.
                if (this._queueMessages.Count < LIMIT_SIZE)
                {
                    // enque the work item, immediate processing
                    this.WriteMessageToFile(message, Path.Combine(this._cachedFolder, string.Format(CultureInfo.InvariantCulture, "i{0}.idle", message.Id)));
                    // The file is written before enqueueing so the message survives a restart as
                    // an idle file until RemoveMessageFile deletes it.
                    this._queueMessages.Enqueue(message);

                    Interlocked.Increment(ref _currentCacheCount);
                }
                else
                {
                    // write the message to work files for delayed processing
                    this.WriteMessageToFile(message, Path.Combine(this._cachedFolder, string.Format(CultureInfo.InvariantCulture, "c{0}.cached", message.Id)));
                }
            }
        }

        /// <summary>
        /// Adds one to the completed count and reports the new totals.
        /// </summary>
        public void OnCompleted(CloudMessageErrorEventArgs arg)
        {
            Interlocked.Increment(ref _completedCacheCount);

            if (ProgressCache != null)
            {
                ProgressCache(this,
                    new EventProgressDataArg()
                    {
                        Total = _totalCacheCount,
                        Failed = _failedCacheCount,
                        Completed = _completedCacheCount
                    });
            }
        }

        /// <summary>
        /// Adds one to the failed count and reports the new totals.
        /// </summary>
        public void OnError()
        {
            Interlocked.Increment(ref _failedCacheCount);

            if (ProgressCache != null)
            {
                ProgressCache(this,
                    new EventProgressDataArg()
                    {
                        Total = _totalCacheCount,
                        Failed = _failedCacheCount,
                        Completed = _completedCacheCount
                    });
            }
        }

        /// <summary>
        /// Same counting and reporting as the public OnCompleted, in event-handler form.
        /// </summary>
        private void OnCompleted(object sender, EventArgs e)
        {
            Interlocked.Increment(ref _completedCacheCount);

            if (ProgressCache != null)
            {
                ProgressCache(this,
                    new EventProgressDataArg()
                    {
                        Total = _totalCacheCount,
                        Failed = _failedCacheCount,
                        Completed = _completedCacheCount
                    });
            }
        }

        /// <summary>
        /// Same counting and reporting as OnError, in event-handler form.
        /// </summary>
        private void OnGetError(object sender, CloudMessageErrorEventArgs e)
        {
            Interlocked.Increment(ref _failedCacheCount);

            if (ProgressCache != null)
            {
                ProgressCache(this,
                    new EventProgressDataArg()
                    {
                        Total = _totalCacheCount,
                        Failed = _failedCacheCount,
                        Completed = _completedCacheCount
                    });
            }
        }

        /// <summary>
        /// Wraps raw data in the cache item matching the kind. data must implement the interface
        /// that kind expects, or the cast throws InvalidCastException; any other kind throws
        /// InvalidOperationException.
        /// </summary>
        public void AddMessage(CachedMessageType messageType, Object data)
        {
            switch (messageType)
            {
                case CachedMessageType.FileUpload:
                    AddMessage(new FileUploadCacheItem((IFileRequestData)data));
                    break;
                case CachedMessageType.JsonUpdate:
                    AddMessage(new JsonUpdateCacheItem((IJsonRequestData)data));
                    break;
                default:
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Messages cannot be cached for processing. Not yet implemented {0}. ", messageType));
            }
        }

        /// <summary>
        /// Deletes only the idle file for this id; a "c&lt;id&gt;.cached" file for the same id is
        /// left in place.
        /// </summary>
        public void RemoveMessageFile(string id)
        {
            File.Delete(Path.Combine(this._cachedFolder, string.Format(CultureInfo.InvariantCulture, "i{0}.idle", id)));
        }

        /// <summary>
        /// Serializes the whole message graph with BinaryFormatter, so each message type and its
        /// payload must be serializable. File.Create overwrites an existing file with the same
        /// name.
        /// </summary>
        private void WriteMessageToFile(ICachedMessage message, string fileName)
        {
            using (FileStream fileStream = File.Create(fileName))
            {
                var binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(fileStream, message);
                fileStream.Close();
            }
        }

        /// <summary>
        /// Reads back what WriteMessageToFile wrote. FileMode.Open throws if the file is gone, and
        /// the cast throws if the file holds another type.
        /// </summary>
        private ICachedMessage DecodeMessageFromFile(string fileName)
        {
            using (FileStream tempFileStream = File.Open(fileName, FileMode.Open))
            {
                var binaryFormatter = new BinaryFormatter();
                return (ICachedMessage)binaryFormatter.Deserialize(tempFileStream);
            }
        }

        #endregion

    }
}
