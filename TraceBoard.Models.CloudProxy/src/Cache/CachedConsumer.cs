using System;
using System.Globalization;
using TraceBoard.Models.Activities;
using TraceBoard.Models.CloudProxy.Helper;

namespace TraceBoard.Models.CloudProxy.Cache
{
    /// <summary>
    /// 把待上传的请求写入上传缓存，由缓存在后台逐个上传
    /// </summary>
    public class CachedConsumer
    {
        private readonly CacheManager _cacheManager;

        /// <summary>
        /// 上传进度
        /// </summary>
        public event EventHandler<EventProgressDataArg> OnProgressUpdating;

        /// <param name="serverPort">缓存目录以此命名</param>
        /// <param name="fileWatcher">执行上传的任务控制</param>
        public CachedConsumer(int serverPort, FileCacheWatcher fileWatcher)
        {
            _cacheManager = new CacheManager(serverPort.ToString(CultureInfo.InvariantCulture), fileWatcher.Scheduler);
            _cacheManager.ProgressCache += (sender, e) =>
            {
                if (OnProgressUpdating != null)
                    OnProgressUpdating(this, e);
            };
        }

        /// <summary>
        /// 加入上传缓存
        /// </summary>
        public void Enqueue(CachedMessageType messageType, object data)
        {
            _cacheManager.AddMessage(messageType, data);
        }
    }
}
