/*
 * HTTP handler that returns the "ver" app setting as a JSON object with a ver field, logging the
 * request and the reply.
 */
using ExamStatisServer.Request.RequestData;
using ExamStatisServer.Utility;
using Newtonsoft.Json;
using System.Configuration;
using System.Web;
using System.Web.UI;

namespace ExamStatisServer {
    public class verHandler : Page, IHttpHandler {
        public void ProcessRequest(HttpContext context) {
            LogerHelper.WriteLog("获取版本号");

            context.Response.ContentType = "text/plain;charset=utf-8";
            // A missing setting gives null here, which Json.NET writes as "ver":null.
            string ver = ConfigurationManager.AppSettings["ver"];
            StatisticeVersion data = new StatisticeVersion();
            data.ver = ver;
            context.Response.Write(JsonConvert.SerializeObject(data));
            LogerHelper.WriteLog(string.Format("返回版本号-{0}",  JsonConvert.SerializeObject(data)));
        }

        public bool IsReusable {
            get {
                // False tells ASP.NET not to reuse this instance for later requests.
                return false;
            }
        }
    }
}
