using System.Collections.Generic;

namespace TraceBoard.Models.CloudProxy.Objects
{
    /// <summary>
    /// 作业包信息
    /// </summary>
    public class ResourcePackInfo
    {
        public ResourcePackInfo()
        {
            this.parray = new List<ResourceFileInfo>();
        }

        /// <summary>
        /// id
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 作业包名字
        /// </summary>
        public string desc { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 页数 如【1，3，5】【1-3】【1-3，5】
        /// </summary>
        public string pagenum { get; set; }

        /// <summary>
        /// 资源数据
        /// </summary>
        public List<ResourceFileInfo> parray { get; set; }
    }

    /// <summary>
    /// 资源信息
    /// </summary>
    public class ResourceFileInfo
    {
        /// <summary>
        /// id
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 资源名
        /// </summary>
        public string desc { get; set; }

        /// <summary>
        /// 资源名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string type { get; set; }
    }
}
