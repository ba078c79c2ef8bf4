/*
 * Sends JSON requests to the cache server through one shared instance and turns the replies into
 * results. Each request's rpid selects a relative path from commandList. That path is appended to
 * the configured server URL and passed to the request's own GetResult. The raw reply is logged,
 * parsed as ResponseMessage and checked through pret. On success, presp.pdata is returned as a
 * typed object, a JObject or a string.
 */
namespace TraceBoard.Models.CloudProxy
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using TRACEBoard.Logger;
    using TraceBoard.Models.CloudProxy.Data;
    using TraceBoard.Models.CloudProxy.Objects;
    using System.IO;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// 缓存服务器访问
    /// </summary>
    public class CachServerProxyUtility
    {
        /// <summary>
        /// 缓存服务器请求工具实例
        /// </summary>
        private static CachServerProxyUtility instance = new CachServerProxyUtility();

        /// <summary>
        /// 缓存服务器地址
        /// </summary>
        private string cacheServerUrl;

        /// <summary>
        /// Xml指令集
        /// </summary>
        private Dictionary<CloudRequestCommandType, string> commandList;

        /// <summary>
        /// 缓存服务器请求工具实例
        /// </summary>
        public static CachServerProxyUtility Instance
        {
            get
            {
                // The instance is created during type initialization, so a missing server URL
                // makes the constructor's exception surface here, wrapped in a
                // TypeInitializationException on first access.
                return instance;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CachServerProxyUtility()
        {
            cacheServerUrl = String.Empty;
            cacheServerUrl = WelneZo.AppConfigAgent.CacheServerUrl;

            // Null and whitespace-only URLs are rejected, so the methods below can append paths to
            // cacheServerUrl without a further check.
            if (string.IsNullOrWhiteSpace(cacheServerUrl))
            {
                throw new CloudProxyException("未获取到 cloudServerUrl");
            }

            // GetSid is the only mapped command, so the QueryData overloads accept only requests
            // whose rpid is GetSid; other commands need an entry here with their relative path.
            this.commandList = new Dictionary<CloudRequestCommandType, string>
            { 
                {
                    CloudRequestCommandType.GetSid,
                    @"/webapi/api/Common/GetSid"
                }
            };
        }

        #region 方法
        /// <summary>
        /// 查询数据并转换为指定类型
        /// </summary>
        /// <param name="request">请求数据</param>
        /// <returns>返回的数据</returns>
        public TResult QueryData<TResult>(IJsonRequestData request)
        {
            // The key is checked before the lookup, so an unmapped rpid raises CloudProxyException
            // instead of the dictionary's KeyNotFoundException.
            if (!this.commandList.ContainsKey(request.rpid))
            {
                throw new CloudProxyException("此命令还没有定义");
            }

            // The request object performs the call itself; this class only chooses the address and
            // interprets the reply.
            var result = request.GetResult(this.cacheServerUrl + this.commandList[request.rpid]);

            TestLog.WriteLogAndRow(string.Format("Component:Cloud服务器返回的Json字符串如下：{0}", result), "ResourceCacheServer", "Call", false, false);

            // pdata is turned back into text with ToString and deserialized again, so any JSON
            // shape Newtonsoft can map onto TResult is accepted.
            var response = JsonConvert.DeserializeObject<ResponseMessage>(result);

            //判断返回结果
            if (!Convert.ToBoolean(response.pret))
            {
                // The whole raw reply, not a single error field, becomes the exception message.
                throw new CloudProxyException(result);
            }

            //返回正确数据
            return JsonConvert.DeserializeObject<TResult>(response.presp.pdata.ToString());
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="request">请求数据</param>
        /// <returns>返回的数据</returns>
        public JObject QueryData(IJsonRequestData request)
        {
            if (!this.commandList.ContainsKey(request.rpid))
            {
                throw new CloudProxyException("此命令还没有定义");
            }

            var result = request.GetResult(this.cacheServerUrl + this.commandList[request.rpid]);

            TestLog.WriteLogAndRow(string.Format("Component:Cloud服务器返回的Json字符串如下：{0}", result), "ResourceCacheServer", "Call", false, false);

            // The checks are the same as in the generic overload.
            var response = JsonConvert.DeserializeObject<ResponseMessage>(result);

            //判断返回结果
            if (!Convert.ToBoolean(response.pret))
            {
                // pdata's text goes through JObject.Parse, so it must be a JSON object, not an
                // array or a scalar.
                throw new CloudProxyException(result);
            }

            //返回正确数据
            return JObject.Parse(response.presp.pdata.ToString());
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="request">请求数据</param>
        /// <returns>返回的数据</returns>
        public string UpdateData(IJsonRequestData request)
        {
            // There is no ContainsKey check here, so an unmapped rpid throws the dictionary's
            // KeyNotFoundException before any request is sent.
            var result = request.GetResult(this.cacheServerUrl + this.commandList[request.rpid]);

            TestLog.WriteLogAndRow(string.Format("Component:Cloud服务器返回的Json字符串如下：{0}", result), "ResourceCacheServer", "Call", false, false);

            var response = JsonConvert.DeserializeObject<ResponseMessage>(result);

            //判断返回结果
            if (!Convert.ToBoolean(response.pret))
            {
                // On failure the message comes from presp.pbserrmsg when presp exists, otherwise
                // from the top-level perrormessage. Both branches log the raw reply first and use
                // CloudErrorCode.FailureResult.
                if (response.presp != null)
                {
                    TestLog.WriteLogAndRow(result, "TraceBoard.CloudProxy", "UpdateData", false, false);

                    throw new CloudProxyException(response.presp.pbserrmsg, CloudErrorCode.FailureResult);
                }
                else
                {
                    TestLog.WriteLogAndRow(result, "TraceBoard.CloudProxy", "UpdateData", false, false);

                    throw new CloudProxyException(response.perrormessage, CloudErrorCode.FailureResult);
                }
            }
            else
            {
                // A successful reply without presp or pdata is not treated as an error: it falls
                // through and returns null, so callers must handle null.
                if (response != null && response.presp != null && response.presp.pdata != null)
                {
                    return response.presp.pdata.ToString();
                }
            }

            //返回正确数据
            return null;
        }
        #endregion
    }
}
