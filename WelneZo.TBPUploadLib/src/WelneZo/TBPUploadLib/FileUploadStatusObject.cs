using System.ComponentModel.DataAnnotations;

namespace WelneZo.TBPUploadLib
{
    /// <summary>
    /// 文件上传状态对象.
    /// </summary>
    public class FileUploadStatusObject
    {
        /// <summary>
        /// 远程文件类型.
        /// </summary>
        [Required]
        public CloudResourceType rfiletype { get; set; }
        /// <summary>
        /// 文件名称.
        /// </summary>
        [Required]
        public string rfilename { get; set; }
        /// <summary>
        /// 文件扩展名(必须小写,并且包含点符号,例 .zip).
        /// </summary>
        [Required]
        public string rfilext { get; set; }
        /// <summary>
        /// 文件的总大小.
        /// </summary>
        [Required]
        public long rfilesize { get; set; }
        /// <summary>
        /// 文件的创建时间(C#格式时间).
        /// </summary>
        [Required]
        public long rcreatetime { get; set; }
        /// <summary>
        /// 文件最后修改的时间(C#格式时间).
        /// </summary>
        [Required]
        public long rmodifytime { get; set; }
        /// <summary>
        /// 课件ID.
        /// </summary>
        [Required]
        public string rlessonid { get; set; }
        /// <summary>
        /// 备用字符串1.
        /// </summary>
        public string rbk1 { get; set; }
        /// <summary>
        /// 备用字符串2.
        /// </summary>
        public string rbk2 { get; set; }
        /// <summary>
        /// 备用字符串3.
        /// </summary>
        public string rbk3 { get; set; }
        /// <summary>
        /// 备用字符串4.
        /// </summary>
        public string rbk4 { get; set; }
    }
}
