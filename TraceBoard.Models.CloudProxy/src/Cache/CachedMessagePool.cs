namespace TraceBoard.Models.CloudProxy.Cache
{
    /// <summary>
    /// 缓存消息执行结果的去处：当前的缓存管理器
    /// </summary>
    internal class CachedMessagePool
    {
        private static readonly CachedMessagePool instance = new CachedMessagePool();

        public static CachedMessagePool Instance()
        {
            return instance;
        }

        public void OnMessageError(CloudMessageErrorEventArgs e)
        {
            CacheManager.Instance.OnError();
        }

        public void OnFree()
        {
            CacheManager.Instance.OnCompleted(null);
        }
    }
}
