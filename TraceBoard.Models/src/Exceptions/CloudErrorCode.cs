using System;

namespace TraceBoard.Models.Exceptions
{
    [Serializable]
    public enum CloudErrorCode
    {
        /// <summary>
        /// 正常 
        /// </summary>
        None = 0,

        /// <summary>
        /// 连接错误
        /// </summary>
        ConnectionError = 1,

        /// <summary>
        /// 无效请求错误
        /// </summary>
        InvalidRequestError = 2,

        /// <summary>
        /// 云端签名验证错误
        /// </summary>
        HeaderCloudValidationError = 3,

        /// <summary>
        /// uploadCloud执行出错
        /// </summary>
        UploadCloudExecutingError = 4,

        /// <summary>
        /// 接口返回失败
        /// </summary>
        FailureResult = 5,

        /// <summary>
        /// 接口返回为null（比如执行uploadCloud时路径不存在）
        /// </summary>
        EmptyJsonReturn = 6,

        /// <summary>
        /// sid为空
        /// </summary>
        EmptySid = 7,

        /// <summary>
        /// 其他错误！
        /// </summary>
        Unknown = 999
    }
}
