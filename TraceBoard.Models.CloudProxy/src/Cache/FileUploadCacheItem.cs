/*
 * Runs a cached file upload as a two-step exchange with the cloud file handler: it sends the
 * request data, and only after a validation-succeeded reply does it upload the data's stream. Any
 * other reply at either step ends the run with an error report carrying the numeric return type
 * and its description or message. Every path ends in a completion or error report, and exceptions
 * become error reports instead of being thrown.
 */
using System;
using System.Globalization;

namespace TraceBoard.Models.CloudProxy.Cache
{
    /// <summary>
    /// Marked serializable because CacheManager writes items to disk with BinaryFormatter; the
    /// request data held in the field is serialized along with it.
    /// </summary>
    [Serializable]
    internal class FileUploadCacheItem : CachedMessage
    {
        private IFileRequestData _fileUploadRequestData;

        public FileUploadCacheItem(IFileRequestData requestData)
            : base(CachedMessageType.FileUpload)
        {
            this._fileUploadRequestData = requestData;
        }

        public override void Execute()
        {
            try
            {
                // A fresh proxy is created for each execution, and the using block disposes it on
                // early returns too.
                using (IFileRequest fileUploaderProxy = CloudProxyUtility.Instance.CreateFileRequest(ConfigurationManager.CloudFileRequestHandler, WelneZo.AppConfigAgent.CloudSocketPort))
                {
                    FileUploadRequestReturn validateSettingInfo = fileUploaderProxy.SendRequest(this._fileUploadRequestData);

                    if (validateSettingInfo.ReturnType != UploadFileReturnType.ValidationSucceed)
                    {
                        string descErrorMessage = string.Format(CultureInfo.InvariantCulture, "{0}({1}) {2}", (int)validateSettingInfo.ReturnType, validateSettingInfo.FileDescription, "Starting to upload file failed.");
                        Execute_ErrorToPacket(new CloudMessageErrorEventArgs(descErrorMessage, CloudErrorCode.HeaderCloudValidationError));
                        return;
                    }

                    // Reached only after the request validated; the stream comes from the stored
                    // request data.
                    FileStreamUploadReturn fileUploadInfo = fileUploaderProxy.Upload(this._fileUploadRequestData.GetStream());

                    if (fileUploadInfo.ReturnType != UploadFileReturnType.UploadSucceed)
                    {
                        string descErrorMessage = string.Format(CultureInfo.InvariantCulture, "{0}({1}) {2}", (int)fileUploadInfo.ReturnType, fileUploadInfo.Message, "Uploading file failed.");
                        Execute_ErrorToPacket(new CloudMessageErrorEventArgs(descErrorMessage, CloudErrorCode.UploadCloudExecutingError));
                        return;
                    }

                    Execute_CompletedToPacket();
                }

            }
            catch (CloudProxyException ex)
            {
                // A CloudProxyException keeps its own error code; any other exception is reported
                // as Unknown.
                Execute_ErrorToPacket(new CloudMessageErrorEventArgs(ex.Message, ex.CloudErrorCode));
            }
            catch (Exception ex)
            {
                Execute_ErrorToPacket(new CloudMessageErrorEventArgs(ex.Message, CloudErrorCode.Unknown));
            }

        }
    }
}
