using System;
using System.Globalization;
using System.IO;

namespace TraceBoard.Models.CloudProxy.Cache
{
    /// <summary>
    /// 消息池中的文件上传消息：经 TCP 上传到学习中心，失败时抛出 CloudProxyException
    /// </summary>
    [Serializable]
    internal class CloudFileMessage : CachedMessage
    {
        private readonly IFileRequestData _requestData;

        public CloudFileMessage(string name, IFileRequestData requestData)
            : base(CachedMessageType.FileUpload)
        {
            Name = name;
            _requestData = requestData;
        }

        public override void Execute()
        {
            try
            {
                using (IFileRequest fileUploaderProxy = CloudProxyUtility.Instance.CreateFileRequest(ConfigurationManager.CloudFileRequestHandler, WelneZo.AppConfigAgent.CloudSocketPort))
                {
                    FileUploadRequestReturn validateSettingInfo = fileUploaderProxy.SendRequest(_requestData);
                    if (validateSettingInfo.ReturnType != UploadFileReturnType.ValidationSucceed)
                    {
                        throw new CloudProxyException(string.Format(CultureInfo.InvariantCulture, "{0}({1}) {2}", (int)validateSettingInfo.ReturnType, validateSettingInfo.FileDescription, "Starting to upload file failed."), CloudErrorCode.HeaderCloudValidationError);
                    }

                    FileStreamUploadReturn fileUploadInfo = fileUploaderProxy.Upload(_requestData.GetStream());
                    if (fileUploadInfo.ReturnType != UploadFileReturnType.UploadSucceed)
                    {
                        throw new CloudProxyException(string.Format(CultureInfo.InvariantCulture, "{0}({1}) {2}", (int)fileUploadInfo.ReturnType, fileUploadInfo.Message, "Uploading file failed."), CloudErrorCode.UploadCloudExecutingError);
                    }
                }
            }
            catch (CloudProxyException ex) when (ex.CloudErrorCode == CloudErrorCode.ConnectionError || ex.CloudErrorCode == CloudErrorCode.SocketError || ex.CloudErrorCode == CloudErrorCode.IOError)
            {
                throw new CloudProxyException(ex.Message, ex, CloudErrorCode.NetworkUnavaliable);
            }
            finally
            {
                Stream stream = _requestData.GetStream();
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
    }
}
