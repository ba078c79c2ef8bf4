using System;

namespace TraceBoard.Models.CloudProxy.Cache
{
    /// <summary>
    /// 消息池中的 Json 更新消息：经 HTTP 发给学习中心，失败时抛出 CloudProxyException
    /// </summary>
    [Serializable]
    internal class CloudJsonUpdateMessage : CachedMessage
    {
        private readonly IJsonRequestData _requestData;

        public CloudJsonUpdateMessage(string name, IJsonRequestData requestData)
            : base(CachedMessageType.JsonUpdate)
        {
            Name = name;
            _requestData = requestData;
        }

        public override void Execute()
        {
            try
            {
                CloudProxyUtility.Instance.UpdateData(_requestData);
            }
            catch (CloudProxyException ex) when (ex.CloudErrorCode == CloudErrorCode.ConnectionError)
            {
                throw new CloudProxyException(ex.Message, ex, CloudErrorCode.HttpRetryFailed);
            }
        }
    }
}
