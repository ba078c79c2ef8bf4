/*
 * Synchronous HTTP helpers over HttpWebRequest that talk to the statistics service for
 * StatisticsServiceActivity. Each method builds its address by string formatting, so ids go into
 * the query without URL encoding, then sends a GET or a UTF-8 JSON POST, reads the whole response
 * body and returns it or a value parsed from it. Every method catches all exceptions and turns
 * them into a fixed fallback: an empty string, nothing, or a status of 2. No state is kept between
 * calls.
 */
using System.IO;
using System.Net;
using System.Text;
using TRACEBoard.Logger;
using Newtonsoft.Json;

namespace TraceBoard.Models.StatisticsServiceProxy
{
    class WebRequestProxy
    {
        #region  curl

        /// <summary>
        /// Posts the JSON body to geturl and returns the raw reply text, e.g. base B, lesson L,
        /// paper P, question Q gives B/geturl?lessonid=L&amp;paperid=P&amp;questionid=Q, and an
        /// empty question id drops the last pair.
        /// </summary>
        internal static string RequestUrl(string baseUrl, string lessionId, string paperId, string questionId, string json)
        {
            try
            {
                var url = string.Empty;
                if (!string.IsNullOrEmpty(questionId))
                {
                    url = string.Format("{0}/geturl?lessonid={1}&paperid={2}&questionid={3}", baseUrl, lessionId, paperId, questionId);
                }
                else
                {
                    url = string.Format("{0}/geturl?lessonid={1}&paperid={2}", baseUrl, lessionId, paperId);
                }
                Logger.Instance.Debug("随堂考统计RequestUrl:{0}", url);
                // A base address with a non-HTTP scheme makes this cast yield null, and the
                // exception that follows lands in the catch, returning an empty string.
                var request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/json;charset=utf-8";
                byte[] bytes = Encoding.UTF8.GetBytes(json);
                // The request stream is closed by this using block before GetResponse, so the body
                // is fully written before the reply is requested.
                using (var requestStream = request.GetRequestStream())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                }
                // GetResponse throws a WebException for HTTP error statuses, so a 404 or 500 also
                // ends in the catch rather than returning an error page.
                var response = request.GetResponse();
                using (var stream = response.GetResponseStream())
                using (var reader = new StreamReader(stream))
                {
                    var ret = reader.ReadToEnd();
                    Logger.Instance.Debug("随堂考统计return: {0}", ret);
                    return ret;
                }
            }
            catch (System.Exception ex)
            {
                // Network errors, error statuses and bad addresses are all logged here and
                // reported as an empty string, so callers never receive an exception.
                Logger.Instance.Error("随堂考统计RequestUrl exception: {0}", ex);
                return "";
            }
        }

        /// <summary>
        /// Sends a GET to the result endpoint and returns the reply body, which the activity uses
        /// directly as the review URL; an empty question id leaves questionid out of the query.
        /// </summary>
        internal static string ResultUrl(string baseUrl, string lessionId, string paperId,string studentid, string questionId)
        {
            try
            {
                var url = string.Empty;
                if (!string.IsNullOrEmpty(questionId))
                {
                    url = string.Format("{0}/result?lessonid={1}&paperid={2}&studentid={3}&questionid={4}", baseUrl, lessionId, paperId, studentid, questionId);
                }
                else
                {
                    url = string.Format("{0}/result?lessonid={1}&paperid={2}&studentid={3}", baseUrl, lessionId, paperId,studentid);
                }
                var request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "GET";
                var response = request.GetResponse();
                using (var stream = response.GetResponseStream())
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (System.Exception ex)
            {
                Logger.Instance.Error("随堂考统计ResultUrl exception: {0}", ex);
                return "";
            }
        }

        /// <summary>
        /// A null or empty address returns an empty string without any request; failures also
        /// return an empty string but, unlike RequestUrl, are not logged.
        /// </summary>
        internal static string GetStatisticeServiceVersion(string requestUrl)
        {
            try
            {
                var url = string.Empty;
                if (string.IsNullOrEmpty(requestUrl))
                {
                    return "";
                }
                else
                {
                    url = requestUrl;
                }
                Logger.Instance.Debug("随堂考统计RequestUrl:{0}", url);
                var request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "GET";
                var response = request.GetResponse();
                using (var stream = response.GetResponseStream())
                using (var reader = new StreamReader(stream))
                {
                    var ret = reader.ReadToEnd();
                    Logger.Instance.Debug("随堂考统计return: {0}", ret);
                    return ret;
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Sends a GET to the given address and discards the reply; a null or empty address sends
        /// nothing, and every exception is ignored.
        /// </summary>
        internal static void Clear(string requestUrl)
        {
            try
            {
                var url = string.Empty;
                if (string.IsNullOrEmpty(requestUrl))
                {
                    return;
                }
                else
                {
                    url = requestUrl;
                }
                Logger.Instance.Debug("随堂考统计数据清除:{0}", url);
                var request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "GET";
                var response = request.GetResponse();
                using (var stream = response.GetResponseStream())
                using (var reader = new StreamReader(stream))
                {
                    // The body is read to the end only to complete the exchange; its content is
                    // not used.
                    reader.ReadToEnd();
                    
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Posts the status JSON to the status endpoint for one lesson and paper and parses the
        /// reply into a StatisticsServiceReturn.
        /// </summary>
        internal static StatisticsServiceReturn SendStatus(string baseUrl, string lessionId, string paperId, string json)
        {
            try
            {
                var url = string.Format("{0}/status?lessonid={1}&paperid={2}", baseUrl, lessionId, paperId);

                var request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/json;charset=utf-8";

                byte[] bytes = Encoding.UTF8.GetBytes(json);
                Logger.Instance.Debug("随堂考统计SendStatus:{0}", url);
                Logger.Instance.Debug("随堂考统计SendJson:{0}", json);
                using (var requestStream = request.GetRequestStream())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                }
                //拿到返回参数，并实例化
                var response = request.GetResponse();
                using (var stream = response.GetResponseStream())
                using (var reader = new StreamReader(stream))
                {
                    var ret = reader.ReadToEnd();
                    Logger.Instance.Debug("随堂考统计return: {0}", ret);
                    // A reply such as {"status":1} becomes status 1, which SendStatus in the
                    // activity reports as true.
                    return JsonConvert.DeserializeObject<StatisticsServiceReturn>(ret);
                }
            }
            catch
            {
                // Any failure, whether network, HTTP status or JSON that does not parse, yields
                // status 2, which the activity reports as false since only 1 counts as success.
                return new StatisticsServiceReturn()
                {
                    status = 2
                };
            }
        }


        #endregion curl


    }
}
