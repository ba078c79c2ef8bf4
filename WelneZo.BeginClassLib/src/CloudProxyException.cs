/*
 * Exception raised by the cloud query code, carrying its own Message property and an optional
 * CloudErrorCode.
 */
using System;
namespace WelneZo
{
    /// <summary>
    /// 查询接口处理异常
    /// </summary>
    public class CloudProxyException : Exception
    {
        public String Message { get; set; }

        /// <summary>
        /// Set only by the constructors that take one; otherwise it keeps the enum's default value.
        /// </summary>
        public CloudErrorCode CloudErrorCode { get; set; }

        public CloudProxyException(string message, Exception innerException)
            : base(message, innerException)
        {
            this.Message = message;
        }

        public CloudProxyException(string message)
            : base(message)
        {
            this.Message = message;
        }

        public CloudProxyException(string message, CloudErrorCode cloudErrorCode)
            : base(message)
        {
            this.Message = message;
            this.CloudErrorCode = cloudErrorCode;
        }

        public CloudProxyException(string message, Exception innerException, CloudErrorCode cloudErrorCode)
            : base(message, innerException)
        {
            this.Message = message;
            this.CloudErrorCode = cloudErrorCode;
        }

        /// <summary>
        /// json错误构造函数
        /// </summary>
        /// <param name="json"></param>
        /// <param name="presp"></param>
        public CloudProxyException(string json, presp presp)
            : base(presp.pbserrmsg, new Exception(json))
        {
            // The base call also receives pbserrmsg and wraps the raw reply JSON as
            // InnerException, so the full reply stays reachable; presp must be non-null, because
            // it is read in the base call.
            this.Message = presp.pbserrmsg;
        }
    }
}
