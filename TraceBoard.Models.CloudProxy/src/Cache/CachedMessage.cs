/*
 * Base class for queued cloud messages. Each instance gets a fresh GUID string as its id, its
 * message type and a local creation time when it is built. Subclasses implement Execute and finish
 * through the two protected helpers. On success, the helper deletes the cache file keyed by Id and
 * tells the pool it is free. On failure, the helper passes the error arguments to the pool.
 */
using System;

namespace TraceBoard.Models.CloudProxy.Cache
{
    /// <summary>
    /// 缓存消息类
    /// </summary>
    [Serializable]
    abstract class CachedMessage : ICachedMessage
    {
        public CachedMessage(CachedMessageType o)
        {
            Id = Guid.NewGuid().ToString();
            MessageType = o;
            CreateTime = DateTime.Now;
        }
        /// <summary>
        /// Id can be set from outside, which replaces the GUID from the constructor. The completion
        /// helper uses whatever value it holds as the key of the cache file to delete.
        /// </summary>
        public string Id { get; set; }
        public CachedMessageType MessageType { get; private set; }
        /// <summary>
        /// 消息名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 最近一次执行的错误信息
        /// </summary>
        public string Text { get; set; }
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 网络不通时已重试的次数
        /// </summary>
        public int UploadRetryTimes { get; set; }
        /// <summary>
        /// 所属课堂的云端ID
        /// </summary>
        public string LessionID { get; set; }
        /// <summary>
        /// 执行
        /// </summary>
        public abstract void Execute();

        //执行完成：删除缓存文件，报告完成
        protected void Execute_CompletedToPacket()
        {
            // The cached copy keyed by Id is removed before OnFree runs, so the pool is told it is
            // free only after the file is gone.
            CacheManager.Instance.RemoveMessageFile(Id);
            OnFree();
        }
        //执行失败：报告错误
        protected void Execute_ErrorToPacket(CloudMessageErrorEventArgs e)
        {
            OnMessageError(e);
        }

        //触发错误事件
        public void OnMessageError(CloudMessageErrorEventArgs e)
        {
            // The error is not handled here. It goes to the pool returned by
            // CachedMessagePool.Instance(), which is also where OnFree reports.
            CachedMessagePool.Instance().OnMessageError(e);
        }
        //触发空闲事件
        public void OnFree()
        {
            CachedMessagePool.Instance().OnFree();
        }
    }
}
