/*
 * Website entry holding a name, a URL and a pwebid string.
 */
namespace TraceBoard.Models.Objects
{
    public class ClassWebsites
    {
        /// <summary>
        /// 网站名称
        /// </summary>
        public string pwebsitename { get; set; }
        /// <summary>
        /// 网址Url
        /// </summary>
        public string pwebsiteurl { get; set; }
        public string pwebid { get; set; }
    }
}
