using System.ComponentModel.DataAnnotations;
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.Objects
{
    public class FileUploadStatusObject
    {
        /// <summary>
        /// 资源类型
        /// </summary>
        [Required]
        public CloudResourceType rfiletype { get; set; }
        
        /// <summary>
        /// 资源文件名
        /// </summary>
        [Required]
        public string rfilename { get; set; }
        
        /// <summary>
        /// 文件扩展名
        /// </summary>
        [Required]
        public string rfilext { get; set; }

        /// <summary>
        /// 文件大小（字节）
        /// </summary>
        [Required]
        public long rfilesize { get; set; }

        /// <summary>
        /// 文件创建时间（本地时间构成的时间戳）
        /// </summary>
        [Required]
        public long rcreatetime { get; set; }

        /// <summary>
        /// 文件修改时间（本地时间构成的时间戳）
        /// </summary>
        [Required]
        public long rmodifytime { get; set; }

        /// <summary>
        /// 课次唯一标识
        /// </summary>
        [Required]
        public string rlessonid { get; set; }

        /// <summary>
        /// 预留字段 1（可为空）
        /// </summary>
        public string rbk1 { get; set; }

        /// <summary>
        /// 预留字段 2（可为空）
        /// </summary>
        public string rbk2 { get; set; }

        /// <summary>
        /// 预留字段 3（可为空）
        /// </summary>
        public string rbk3 { get; set; }

        /// <summary>
        /// 预留字段 4（可为空）
        /// </summary>
        public string rbk4 { get; set; }
    }


    public class FileUploadStatusReturnObject
    {
        /// <summary>
        /// 返回文件的累加大小
        /// </summary>
        public long psize { get; set; }

        /// <summary>
        /// 文件状态
        /// </summary>
        public int pfilestat { get; set; }

        /// <summary>
        /// 文件已上传完成后，返回文件的URL
        /// </summary>
        public string pbk1 { get; set; }
    }
}
