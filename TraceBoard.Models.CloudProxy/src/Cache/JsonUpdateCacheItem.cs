/*
 * Runs a cached JSON update through CloudProxyUtility.Instance.UpdateData and reports completion
 * on success. On failure it logs the exception message, source and stack trace, then reports an
 * error using the CloudProxyException code, or Unknown for other exceptions.
 */
using System;

namespace TraceBoard.Models.CloudProxy.Cache
{
    /// <summary>
    /// Must stay serializable, along with its request data, because CacheManager stores items with
    /// BinaryFormatter.
    /// </summary>
    [Serializable]
    internal class JsonUpdateCacheItem : CachedMessage
    {
        public IJsonRequestData _requestData;

        public JsonUpdateCacheItem(IJsonRequestData requestData)
            : base(CachedMessageType.JsonUpdate)
        {
            this._requestData = requestData;
        }
        public override void Execute()
        {
            try
            {
                CloudProxyUtility.Instance.UpdateData(this._requestData);

                Execute_CompletedToPacket();
            }
            catch (CloudProxyException ex)
            {
                // The two log calls differ only in their tag, which separates known cloud errors
                // from unknown ones.
                TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace, "Cloud", "CloudUpdateOne/UpdateCloud", false, false);

                Execute_ErrorToPacket(new CloudMessageErrorEventArgs(ex.Message, ex.CloudErrorCode));
            }
            catch (Exception ex)
            {
                TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace, "Cloud", "CloudUpdateOne/UpdateCloudUnknownError", false, false);

                Execute_ErrorToPacket(new CloudMessageErrorEventArgs(ex.Message, CloudErrorCode.Unknown));
            }
        }
    }
}
