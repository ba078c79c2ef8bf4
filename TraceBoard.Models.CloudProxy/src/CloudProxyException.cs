/*
 * Exception type for cloud proxy failures that carries a CloudErrorCode alongside its message;
 * every constructor passes the message to the base Exception and also stores it in a separate
 * field exposed through a hiding Message property.
 */
namespace TraceBoard.Models.CloudProxy
{
    using System;

    public class CloudProxyException:Exception
    {
        private string _message;
        private CloudErrorCode _cloudErrorCode;
        /// <summary>
        /// Hides Exception.Message, so code holding the object as Exception reads the base message;
        /// setting this property later changes only this class's copy.
        /// </summary>
        public new string Message
        {
            get { return this._message; }
            set { this._message = value; }
        }
        public CloudErrorCode CloudErrorCode
        {
            get { return this._cloudErrorCode; }
            set { this._cloudErrorCode = value; }
        }
        
        /// <summary>
        /// CloudErrorCode stays at the enum's default value here and in the next constructor.
        /// </summary>
        public CloudProxyException(string message, Exception innerException):base(message, innerException)
        {
            this.Message = message;
        }

        public CloudProxyException(string message) : base(message)
        {
            this.Message = message;
        }
        public CloudProxyException(string message, CloudErrorCode cloudErrorCode):base(message)
        {
            this.Message = message;
            this.CloudErrorCode = cloudErrorCode;
        }
        public CloudProxyException(string message, Exception innerException, CloudErrorCode cloudErrorCode) : base(message, innerException)
        {
            this.Message = message;
            this.CloudErrorCode = cloudErrorCode;
        }

        /// <summary>
        /// 云端返回失败时的构造函数：错误信息取自应答，原始Json作为内部异常保留
        /// </summary>
        public CloudProxyException(string json, Objects.presp presp) : base(presp.pbserrmsg, new Exception(json))
        {
            this.Message = presp.pbserrmsg;
            this.CloudErrorCode = CloudErrorCode.FailureResult;
        }
    }
}
