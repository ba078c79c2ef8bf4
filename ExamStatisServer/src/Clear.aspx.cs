/*
 * Logs a clear-data entry, then calls Clear on Common.Instance; the handler writes no response
 * body.
 */
using System.Web;
using System.Web.UI;
using ExamStatisServer.Utility;

namespace ExamStatisServer
{
    public class Clear : Page, IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            LogerHelper.WriteLog("清除数据");
            Common.Instance.Clear();
        }
        public bool IsReusable { get { return false; } }
    }
}
