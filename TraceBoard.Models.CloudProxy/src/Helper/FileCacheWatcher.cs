using System.Threading.Tasks;
using TraceBoard.Models.CloudProxy.Cache;

namespace TraceBoard.Models.CloudProxy.Helper
{
    /// <summary>
    /// 上传缓存的执行控制：同时上传的消息不超过给定数目
    /// </summary>
    public class FileCacheWatcher
    {
        public FileCacheWatcher(int maxConcurrentUploads)
        {
            Scheduler = new LimitedConcurrencyLevelTaskScheduler(maxConcurrentUploads);
        }

        internal TaskScheduler Scheduler { get; private set; }
    }
}
