/*
 * Carries the cloud's answer about a partly uploaded file along with client-side flags for error
 * count, cancelling and upload mode; every member is a plain settable value and the class has no
 * logic.
 */
namespace WelneZo.TBPUploadLib
{
    public delegate void ObjectMsgHandel(object sender);
    /// <summary>
    /// 文件状态对象.
    /// </summary>
    public class FileUploadStatusReturnObject
    {
        /// <summary>
        /// A public delegate field rather than an event, so any holder can replace or invoke it; it
        /// is null until assigned.
        /// </summary>
        public ObjectMsgHandel NoticeMsgEvent;
        /// <summary>
        /// 云端获取的指定文件类型、名称及ID已上传部分大小.
        /// </summary>
        public long psize { get; set; }
        /// <summary>
        /// 云端获取的指定文件类型、名称及ID已上传部分状态.
        /// </summary>
        public int pfilestat { get; set; }
        /// <summary>
        /// 备用1.
        /// </summary>
        public string pbk1 { get; set; }
        /// <summary>
        /// 错误次数
        /// </summary>
        public int errorCount { get; set; }
        /// <summary>
        /// 是否启用Socket文件上传命令.
        /// </summary>
        public bool isEnableXuir { get; set; }
        /// <summary>
        /// 是否取消文件的上传.
        /// </summary>
        public bool isCancel { get; set; }
    }
}
