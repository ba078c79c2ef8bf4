using System;

namespace ELTAREL.IPC
{
    /// <summary>
    /// 进程间连接
    /// </summary>
    public interface IInterProcessConnection : IDisposable
    {
        /// <summary>
        /// 连接到对方
        /// </summary>
        void Connect();

        /// <summary>
        /// 发送一条消息
        /// </summary>
        void Write(string text);

        /// <summary>
        /// 关闭连接
        /// </summary>
        void Close();
    }
}
