/*
 * Reports a lesson's duration to a configured server and returns whether the server accepted it. A
 * query-string path is built from the lesson id and span time and sent through CloudInvoker with
 * fixed form fields. The reply is then read as JSON. Any failure along the way is logged and
 * yields false rather than an exception.
 */
namespace TraceBoard.Models.CloudProxy
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using TRACEBoard.Logger;
    using TraceBoard.Models.CloudProxy.Objects;

    /// <summary>
    /// 调用服务器信息访问
    /// </summary>
    public class UpdateFLessTimeProxyUtility
    {
        /// <summary>
        /// 备课服务器更新请求
        /// </summary>
        /// <param name="lessonId">课程ID</param>
        /// <param name="spanTime">时长</param>
        /// <returns>是否更新成功</returns>
        public static bool UpdateFLessTime(string lessonId, int spanTime)
        {
            bool updated = false;

            try
            {
                #region 构造URL

                string url = @"/webapi/api/Homework/UpdateFLessonTime?";

                #region 备课资源

                // Values are inserted as they are: lessonId L1 and spanTime 30 give
                // /webapi/api/Homework/UpdateFLessonTime?flessonid=L1&spantime=30.
                url = url + string.Format("flessonid={0}&spantime={1}", lessonId, spanTime);

                #endregion

                #endregion

                TestLog.WriteLogAndRow("资源上传服务器时间更新，请求服务器的Url如下：" + url, "RequestUpdateFLessTime", "Call", false, false);

                #region 调用服务器

                // The server address comes from configuration and is given to CloudInvoker, while
                // the path goes to SendRequest.
                string serverUrl = WelneZo.AppConfigAgent.UpdateFLessTimeUrl;

                //请求服务器
                var invoker = new CloudInvoker(serverUrl, "UpdateFLessTime");

                string returnResult = null;

                TestLog.WriteLogAndRow("资源上传服务器时间更新，请求服务器的地址如下：" + serverUrl, "RequestUpdateFLessTime", "Call", false, false);

                // Errors from sending are logged here and not rethrown, which leaves returnResult
                // null so the empty check below turns them into a CloudProxyException.
                try
                {
                    invoker.SendRequest(url, "&type=Postlogin&cookiesrvattr=&cookiesrvcst=&cookiesrvcheck=");

                    returnResult = invoker.GetResponse();
                }
                catch (CloudProxyException ex)
                {
                    // For a CloudProxyException, the inner exception is logged in place of the
                    // wrapper when it is present.
                    if (ex.InnerException != null)
                    {
                        TestLog.WriteLogAndRow(ex.InnerException.ToString(), "RequestUpdateFLessTime", "Call", false, false);
                    }
                    else
                    {
                        TestLog.WriteLogAndRow(ex.ToString(), "RequestUpdateFLessTime", "Call", false, false);
                    }
                }
                catch (Exception e)
                {
                    TestLog.WriteLogAndRow(e.ToString(), "RequestUpdateFLessTime", "Call", false, false);
                }

                if (string.IsNullOrWhiteSpace(returnResult))
                {
                    TestLog.WriteLogAndRow("请求时间更新返回为空", "RequestUpdateFLessTime", "Call", false, false);

                    // This throw is caught by the outer handler, so the method returns false
                    // instead of propagating it.
                    throw new CloudProxyException("请求时间更新返回为空");
                }

                TestLog.WriteLogAndRow("资源上传服务器时间更新，请求服务器最终返回的Json字符串如下：" + returnResult, "RequestUpdateFLessTime", "Call", false, false);

                #endregion

                // A reply of JSON null deserializes to null and counts as not updated; malformed
                // JSON throws and also ends in false.
                Object parsed = JsonConvert.DeserializeObject<Object>(returnResult);

                #region 返回信息处理

                if (parsed != null)
                {
                    // JObject.Parse needs an object at the root, so an array reply throws and is
                    // caught below.
                    JObject jsonMsg = JObject.Parse(returnResult);

                    if (jsonMsg["pret"] != null)
                    {
                        // pret is compared as text, so 1 or "1" counts as success, while true
                        // (which prints as True) or 0 does not.
                        if ((jsonMsg["pret"]).ToString() == "1")
                        {
                            updated = true;
                        }
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Everything from building the URL to parsing the reply is caught here, so callers
                // only see false on failure.
                TestLog.WriteLogAndRow(ex.ToString(), "RequestUpdateFLessTime", "Call", false, false);
            }

            return updated;
        }
    }
}
