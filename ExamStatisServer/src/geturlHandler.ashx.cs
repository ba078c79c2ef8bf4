/*
 * Answers a request for a statistics page address. It stores the lessonid and paperid request
 * values in Config.Instance, where chart pages such as ProcessChartToPad read them. It then parses
 * the request body as JSON into StatisticsUrlRequest and writes back a plain-text URL built from
 * the server's local address, the configured port, the page type and the platform. The Config
 * values are set before the body is examined, so they change even when no request can be parsed.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using ExamStatisServer.Request;
using ExamStatisServer.Utility;
using Newtonsoft.Json;
using System.Web.UI;
using System.IO;
using ExamStatisServer.Request.RequestData;

namespace ExamStatisServer
{
    /// <summary>
    /// geturlHandler 的摘要说明
    /// </summary>
    public class geturlHandler : Page, IHttpHandler
    {
        /// <summary>
        /// ashx处理器
        /// </summary>
        /// <param name="context"></param>
        public void ProcessRequest(HttpContext context)
        {
            string lessionid = context.Request["lessonid"];
            string paperid = context.Request["paperid"];
            string questionid = context.Request["questionid"];
            // These are process-wide, not per client: the values from the latest call apply to
            // every later chart load.
            Config.Instance.CurrentLessionId = lessionid;
            Config.Instance.CurrentPaperId = paperid;

            LogerHelper.WriteLog(string.Format("geturl接口调用,Get传值:lessonid={0},paperid={1},questionid={2}", lessionid, paperid, questionid));

            string json = PostInput(context.Request);

            LogerHelper.WriteLog(string.Format("geturl接口调用,Post传值:Json={0}", json));
            var url_request = JsonConvert.DeserializeObject<StatisticsUrlRequest>(json);
            // An empty body deserializes to null, so the method returns without writing anything
            // and the response stays empty.
            if (url_request == null)
                return;
            // Local_Addr is the server address the request arrived on, so the returned URL points
            // at the interface the client already reached.
            string ipAddr = context.Request.ServerVariables.Get("Local_Addr").ToString();
            string url = string.Empty;

            if (url_request.pagetype == StatisticsServicePageType.StatusChart)
            {
                url = string.Format("http://{0}:{1}/StatisPage/StatusChart.aspx", ipAddr, Config.Instance.ServerPort);
            }
            else if (url_request.pagetype == StatisticsServicePageType.PaperAccuracyChart)
            {
                // Exact, case-sensitive match on "windows"; any other platform, including null,
                // gets the ToPad page. Only the two accuracy charts receive width and height in
                // the query string.
                if (url_request.platform == "windows")
                {
                    url = string.Format("http://{0}:{1}/StatisPage/PaperAccuracyChart.aspx?width={2}&height={3}", ipAddr, Config.Instance.ServerPort, url_request.width,url_request.height);
                }
                else
                {
                    url = string.Format("http://{0}:{1}/StatisPage/PaperAccuracyChartToPad.aspx?width={2}&height={3}", ipAddr, Config.Instance.ServerPort, url_request.width, url_request.height);
                }
            }
            else if (url_request.pagetype == StatisticsServicePageType.QuestionAccuracyChart)
            {
                if (url_request.platform == "windows")
                {
                    url = string.Format("http://{0}:{1}/StatisPage/QuestionAccuracyChart.aspx?width={2}&height={3}", ipAddr, Config.Instance.ServerPort, url_request.width, url_request.height);
                }
                else
                {
                    url = string.Format("http://{0}:{1}/StatisPage/QuestionAccuracyChartToPad.aspx?width={2}&height={3}", ipAddr, Config.Instance.ServerPort, url_request.width, url_request.height);
                }
            }
            else if (url_request.pagetype == StatisticsServicePageType.ScoreChart)
            {
                if (url_request.platform == "windows")
                {
                    url = string.Format("http://{0}:{1}/StatisPage/ScoreChart.aspx", ipAddr, Config.Instance.ServerPort);
                }
                else
                {
                    url = string.Format("http://{0}:{1}/StatisPage/ScoreChartToPad.aspx", ipAddr, Config.Instance.ServerPort);
                }
            }
            else if (url_request.pagetype == StatisticsServicePageType.ProcessChart)
            {
                if (url_request.platform == "windows")
                {
                    url = string.Format("http://{0}:{1}/StatisPage/ProcessChart.aspx", ipAddr, Config.Instance.ServerPort);
                }
                else
                {
                    url = string.Format("http://{0}:{1}/StatisPage/ProcessChartToPad.aspx", ipAddr, Config.Instance.ServerPort);
                }
            }
            else if (url_request.pagetype == StatisticsServicePageType.SPChart)
            {
                // A page type matching none of these branches leaves url empty, so an empty
                // plain-text body is returned.
                url = string.Format("http://{0}:{1}/StatisPage/SPChart.aspx", ipAddr, Config.Instance.ServerPort);
            }

            context.Response.ContentType = "text/plain;charset=utf-8";
            context.Response.Write(url);
            LogerHelper.WriteLog(string.Format("geturl接口调用,返回值={0}", url));
        }

        #region 获得客户端的请求数据
        /// <summary>
        /// POST得到内容
        /// </summary>
        /// <returns></returns>
        private string PostInput(HttpRequest request)
        {
            byte[] bytes;
            int count;
            try
            {
                Stream inputStream = request.InputStream;
                count = 0;
                bytes = new byte[inputStream.Length];
                StringBuilder stringBuilder = new StringBuilder();
                while ((count = inputStream.Read(bytes, 0, (int)inputStream.Length)) > 0)
                {
                    stringBuilder.Append(System.Text.Encoding.UTF8.GetString(bytes, 0, count));
                }
                inputStream.Flush();
                inputStream.Close();
                inputStream.Dispose();
                return stringBuilder.ToString();
            }
            catch (Exception ex)
            {
                LogerHelper.WriteLog(ex.ToString());
                return ex.Message;
            }
        }
        #endregion

        /// <summary>
        /// false tells ASP.NET not to reuse this instance, so each request gets a fresh handler.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
