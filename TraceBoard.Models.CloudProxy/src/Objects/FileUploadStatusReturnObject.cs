using TraceBoard.Models.CloudProxy.Enums;
using System.ComponentModel.DataAnnotations;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class FileUploadStatusReturnObject
    {
        //文件大小
        public long psize { get; set; }
        /// <summary>
        /// 文件状态0:新增1：修改2：删除
        /// </summary>
        public int pfilestat { get; set; }
        /// <summary>
        /// 班级ID
        /// </summary>
        public string pbk1 { get; set; }
        /// <summary>
        /// 班级上传需用的提交错误数
        /// </summary>
        public int errorCount { get; set; }
        /// <summary>
        /// 是否启用多次上传 0  不启用  1启用
        /// </summary>
        public bool isEnableXuir { get; set; }
        /// <summary>
        /// 是否取消
        /// </summary>
        public  bool isCancel { get; set; }

        /// <summary>
        /// 弹出小气泡消息
        /// </summary>
        public ObjectMsgHandel NoticeMsgEvent;
    }
}
