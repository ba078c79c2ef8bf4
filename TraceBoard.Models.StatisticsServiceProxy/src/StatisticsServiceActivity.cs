/*
 * Builds requests to a local statistics service and turns its replies into page URLs, version text
 * or a success flag. Each public method reads the base address from ClassConfig through GetBaseUrl
 * on every call, so a changed setting applies on the next call, and then hands a path, query
 * values and optionally a JSON body to WebRequestProxy. GetUrl and SendStatus take the lesson id
 * from the current classroom lesson, while the review-URL methods take it from the caller. The
 * small classes at the top are the JSON shapes sent to or read from the service.
 */
using System;
using TRACEBoard.Logger;
using TraceBoard.Core.Interface;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace TraceBoard.Models.StatisticsServiceProxy
{
    public class StatisticsServiceReturn
    {
        /// <summary>
        /// Parsed reply of the status endpoint; SendStatus counts only 1 as success, and the proxy
        /// fills in 2 when the request or parsing fails.
        /// </summary>
        public int status { get; set; }
    }

    /// <summary>
    /// Platform names for the URL request; GetUrl sends Windows in both of its branches.
    /// </summary>
    public class Platform
    {
        public const string Android = "android";
        public const string Windows = "windows";
    }

    /// <summary>
    /// JSON body posted to the status endpoint; data is serialized as whatever object the caller
    /// passes.
    /// </summary>
    public class StatisticsStatus
    {
        public TraceBoard.Models.Activities.StatusType status { get; set; }
        public string time { get; set; }
        public object data { get; set; }
    }

    public class StatisticsUrlRequest
    {
        public string platform { get;set;}
        public int width { get; set; }
        public int height { get; set; }
        public TraceBoard.Models.Activities.StatisticsServicePageType pagetype { get; set; }
    }

    public class StatisticsServiceActivity : IStatisticsServiceActivity, IHost
    {
        /// <summary>
        /// Set from outside through IHost; nothing in this class reads it.
        /// </summary>
        public IServiceHost Host { get; set; }

        /// <summary>
        /// Posts the page type with a 1024 by 768 size and returns the service's reply body as the
        /// URL, or an empty string on any failure; a null or empty questionId is left out of the
        /// query.
        /// </summary>
        public string GetUrl(string paperId, StatisticsServicePageType pageType, string questionId)
        {
            var baseUrl = GetBaseUrl();

            var urlRequest = new StatisticsUrlRequest();
            urlRequest.platform = Platform.Windows;
            if (pageType == StatisticsServicePageType.StudentHistoryDetail)
            {
                urlRequest.width = 1024;
                urlRequest.height = 768;
            }
            else {
                urlRequest.width = 1024;
                urlRequest.height = 768;
            }
         

            urlRequest.pagetype = pageType;
            // The lesson id is read from the current lesson at call time.
            return WebRequestProxy.RequestUrl(
                baseUrl,
                ClassroomFacade.Instance.Lession.GetCurrentLessonStatusValue<string>(LessonStatusValues.LessonId),
                paperId,
                questionId,
                JsonConvert.SerializeObject(urlRequest));
        }

        /// <summary>
        /// Failures are swallowed, so the caller cannot tell whether the clear took effect.
        /// </summary>
        public void Clear()
        {
            var baseUrl = GetBaseUrl();
            WebRequestProxy.Clear(baseUrl + "/clear");
        }

        public bool SendStatus(string paperId, StatusType statusType, DateTime time, object data)
        {
            var baseUrl = GetBaseUrl();

            // Time is sent as zero-padded text on a 24-hour clock, to the second.
            var sd = new StatisticsStatus()
            {
                status = statusType,
                time = time.ToString("yyyy-MM-dd HH:mm:ss"),
                data = data
            };

            var ret = WebRequestProxy.SendStatus(
                baseUrl,
                ClassroomFacade.Instance.Lession.GetCurrentLessonStatusValue<string>(LessonStatusValues.LessonId),
                paperId,
                JsonConvert.SerializeObject(sd));

            return ret.status == 1;
        }

        public string GetVersion()
        {
            var baseUrl = GetBaseUrl();
            return WebRequestProxy.GetStatisticeServiceVersion(baseUrl + "/ver");
        }

        /// <summary>
        /// With IsNewTraceAnalysis on, the URL is whatever the service returns from /result, or
        /// empty on failure; otherwise a legacy address is built locally without contacting the
        /// service, e.g. base B, lesson L1, student S2, paper P3 gives
        /// B/result.shtml?lessonid=L1&amp;studentid=S2&amp;paperid=P3.
        /// </summary>
        public string GetPaperReviewUrl(string lessonId, string studentId, string paperId)
        {
            var baseUrl = GetBaseUrl();
            var url = string.Empty;
            if (ClassConfig.Instance.IsNewTraceAnalysis)
            {
                // The empty question id makes ResultUrl leave questionid out of the query.
                url = WebRequestProxy.ResultUrl(baseUrl, lessonId, paperId, studentId, "");
            }
            else {
                url = string.Format("{0}/result.shtml?lessonid={1}&studentid={2}&paperid={3}", baseUrl, lessonId, studentId, paperId);
            }
            return url;
        }

        /// <summary>
        /// Same two routes as GetPaperReviewUrl, with the question id added to the query in both.
        /// </summary>
        public string GetPaperQuestionReviewUrl(string lessonId, string studentId, string paperId, string questionId)
        {
            var baseUrl = GetBaseUrl();
            var url = string.Empty;
            if (ClassConfig.Instance.IsNewTraceAnalysis)
            {
                url = WebRequestProxy.ResultUrl(baseUrl, lessonId, paperId, studentId, questionId);
            }
            else {
                url = string.Format("{0}/result.shtml?lessonid={1}&studentid={2}&paperid={3}&questionid={4}", baseUrl, lessonId, studentId, paperId, questionId);
            }
            return url;
        }

        #region 

        private string GetBaseUrl()
        {
            
            return ClassConfig.Instance.StatisticsLocalUrl;
        }

        #endregion
    }
}
