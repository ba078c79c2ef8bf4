/*
 * Declares a cached message with a fixed Id and Name, plus settable text, creation time and upload
 * retry count, that is run through Execute. MessageStatus lists the processing states.
 * IFileResponse is a disposable response that can unzip to a folder or save its content as JSON or
 * a file.
 */
using System;


namespace TraceBoard.Models.Objects.Cloud
{
    public interface ICachedMessage
    {
        string Id { get; }

        string Name { get; }

        string Text { get; set; }

        DateTime CreateTime { get; set; }

        int UploadRetryTimes { get; set; }

        void Execute();
    }

    public enum MessageStatus
    {
        Error,
        Success,
        Blocked,
        Waiting,
        Processing
    }

    public interface IFileResponse : IDisposable
    {
        /// <summary>
        /// 解压缩zip文件
        /// </summary>
        /// <param name="targetDir">解压缩到的指定路径</param>
        /// <returns>解压缩zip文件</returns>
        string Unzip(string targetDir);

        void SaveJsonAs(string fileNamePath);

        void SaveFileAs(string filePath);
    }
}
