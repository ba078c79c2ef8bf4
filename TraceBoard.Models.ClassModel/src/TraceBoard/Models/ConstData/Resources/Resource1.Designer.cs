using System.Globalization;
using System.Resources;

namespace TraceBoard.Models.ConstData.Resources
{
    /// <summary>
    /// 课堂模型的资源：任务展示页的 HTML 模板（&lt;!--QuesViewContent--&gt; 处放入内容）
    /// </summary>
    internal class Resource1
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("TraceBoard.Models.ConstData.Resources.Resource1", typeof(Resource1).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ReviewTemplate
        {
            get { return ResourceManager.GetString("ReviewTemplate", Culture); }
        }
    }
}
