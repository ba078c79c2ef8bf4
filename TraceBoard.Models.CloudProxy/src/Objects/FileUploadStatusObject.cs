using TraceBoard.Models.CloudProxy.Enums;
using System.ComponentModel.DataAnnotations;

namespace TraceBoard.Models.CloudProxy.Objects
{
    public class FileUploadStatusObject
    {
        [Required]
        public CloudResourceType rfiletype { get; set; }
        /// <summary>
        /// 文件名
        /// </summary>
        [Required]
        public string rfilename { get; set; }
        /// <summary>
        /// 文件类型
        /// </summary>
        [Required]
        public string rfilext { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        [Required]
        public long rfilesize { get; set; }
        /// <summary>
        /// 文件创建时间
        /// </summary>
        [Required]
        public long rcreatetime { get; set; }
        /// <summary>
        /// 文件修改时间
        /// </summary>
        [Required]
        public long rmodifytime { get; set; }
        /// <summary>
        /// 课程ID
        /// </summary>
        [Required]
        public string rlessonid { get; set; }
        /// <summary>
        /// 班级ID
        /// </summary>
        public string rbk1 { get; set; }
        /// <summary>
        /// UUID
        /// </summary>
        public string rbk2 { get; set; }
        /// <summary>
        /// 组信息
        /// </summary>
        public string rbk3 { get; set; }
        /// <summary>
        /// 其他
        /// </summary>
        public string rbk4 { get; set; }
    }
}
