using System.Web;

namespace ExamStatisServer.Utility
{
    /// <summary>
    /// 读取页面请求的参数（查询串或表单）
    /// </summary>
    public static class CustomResponse
    {
        /// <summary>
        /// 返回当前请求中名为 key 的值，没有时返回 null
        /// </summary>
        public static string GetResponse(string key)
        {
            return HttpContext.Current.Request[key];
        }
    }
}
