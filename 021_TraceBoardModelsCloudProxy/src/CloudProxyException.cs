namespace TraceBoard.Models.CloudProxy
{
    using System;

    public class CloudProxyException:Exception
    {
        private string _message;
        private CloudErrorCode _cloudErrorCode;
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
        
        public CloudProxyException(string message, Exception innerException):base()
        {
            this.Message = message;
        }

        public CloudProxyException(string message) : base()
        {
            this.Message = message;
        }
        public CloudProxyException(string message, CloudErrorCode cloudErrorCode):base()
        {
            this.Message = message;
            this.CloudErrorCode = cloudErrorCode;
        }
        public CloudProxyException(string message, Exception innerException, CloudErrorCode cloudErrorCode) : base()
        {
            this.Message = message;
            this.CloudErrorCode = cloudErrorCode;
        }
    }
}
