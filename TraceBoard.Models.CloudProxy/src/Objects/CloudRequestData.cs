/*
 * Builds the cloud protocol envelope, checks it, posts it as JSON and returns the raw response
 * text. Callers set rsid, rkey and rpid, plus rparams in the generic form, and then call GetResult
 * with a URL. GetResult copies those fields into a RequestMessage, serializes it with Json.NET and
 * sends it through a new CloudInvoker, so no state is shared between calls. Bad input raises
 * InvalidInputParameterException before anything is sent, and a blank response raises
 * CloudProxyException. The non-generic class follows the same path but has no parameters, no
 * validation and no request logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime;
using System.ComponentModel.DataAnnotations;

namespace TraceBoard.Models.CloudProxy.Objects
{
    using TRACEBoard.Logger;
    using Newtonsoft.Json;

    [Serializable]
    public class CloudRequestData<TParam> : IJsonRequestData
    {
        /// <summary>
        /// Copied into every RequestMessage as its protocol version.
        /// </summary>
        public const string rpver = "V1.0";

        /// <summary>
        /// 用户手机唯一码，对应硬件设备唯一码
        /// </summary>
        public String rsid { get; set; }

        /// <summary>
        /// 请求标记，每次发送请求时递增，用于标记消息，返回消息中"返回目标id"字段对应该值。
        /// </summary>
        public String rkey { get; set; }

        /// <summary>
        /// 协议号，见“敲黑板协议”“协议类型表”
        /// </summary>
        public CloudRequestCommandType rpid { get; set; }

        /// <summary>
        /// 协议体填充内容
        /// </summary>
        public TParam rparams { get; set; }

        /// <summary>
        /// The checks run in a fixed order: sid check, then parameter validation, then send. The
        /// first failure throws, so invalid input never reaches the network.
        /// </summary>
        public string GetResult(string url)
        {
            RequestMessage requestMesage = new RequestMessage();
            requestMesage.rpver = rpver;
            // A blank rkey is left unset, so Json.NET writes "rkey":null under its default
            // settings.
            if (!string.IsNullOrWhiteSpace(rkey))
            {
                requestMesage.rkey = this.rkey;
            }

            // Only GetSid may omit rsid; for GetSid, even a filled-in rsid is not sent.
            if (rpid != CloudRequestCommandType.GetSid)
            {
                if (string.IsNullOrWhiteSpace(this.rsid))
                {
                    throw new InvalidInputParameterException("请求消息必须填入sid");
                }

                requestMesage.rsid = this.rsid;
            }

            //check empty parameter
            ValidationContext objectValidationContext = new ValidationContext(rparams, null, null);
            // A null rparams makes the ValidationContext constructor throw ArgumentNullException.
            // This TryValidateObject overload leaves validateAllProperties false, so it checks
            // only [Required] members.
            List<ValidationResult> validationResults = new List<ValidationResult>();
            if (!Validator.TryValidateObject(rparams, objectValidationContext, validationResults))
            {
                StringBuilder errorMessage = new StringBuilder();
                // Messages are joined with no separator, so two failures read as one run-on
                // string.
                validationResults.ForEach(r =>
                    //ValidationResult 错误中会包含了 MemberNames
                    errorMessage.Append(r.ErrorMessage));
                throw new InvalidInputParameterException(errorMessage.ToString());
            }

            // The enum goes out as its number; for example, GetMaterial becomes 1.
            requestMesage.rpid = (int)this.rpid;
            requestMesage.rparams = rparams;

            string requestString = JsonConvert.SerializeObject(requestMesage);
            TestLog.WriteLogAndRow(requestString, "后台Json请求消息(Request Json)",
                "------------------------------------------------------------", false, false);

            CloudInvoker cloudInvoker = new CloudInvoker(url, "application/json");
            //后台的json消息参数直接作为request.post的请求参数，以流的方式传送
            //所以，不需要使用key-value pair来编码
            cloudInvoker.SendRequest(requestString, null);

            string rs = cloudInvoker.GetResponse();
            if (string.IsNullOrWhiteSpace(rs))
            {
                // Empty or whitespace-only bodies are rejected here, so callers never receive a
                // blank string.
                throw new CloudProxyException("Null Body", CloudErrorCode.EmptyJsonReturn);
            }

            return rs;
        }
    }

    [Serializable]//for webservice 可序列化
    public class CloudRequestData : IJsonRequestData
    {
        public const string rpver = "V1.0";

        /// <summary>
        /// 用户手机唯一码，对应硬件设备唯一码
        /// </summary>
        public String rsid { get; set; }

        /// <summary>
        /// 请求标记，每次发送请求时递增，用于标记消息，返回消息中"返回目标id"字段对应该值。
        /// </summary>
        public String rkey { get; set; }

        /// <summary>
        /// 协议号，见“敲黑板协议”“协议类型表”
        /// </summary>
        public CloudRequestCommandType rpid { get; set; }

        public string GetResult(string url)
        {
            RequestMessage requestMesage = new RequestMessage();
            requestMesage.rpver = rpver;

            if (!string.IsNullOrWhiteSpace(rkey))
            {
                requestMesage.rkey = this.rkey;
            }
            if (rpid != CloudRequestCommandType.GetSid)
            {
                if (string.IsNullOrWhiteSpace(this.rsid))
                {
                    throw new InvalidInputParameterException("请求消息必须填入sid");
                }

                requestMesage.rsid = this.rsid;
            }

            // This class has no rparams member, so the serialized rparams is null.
            requestMesage.rpid = (int)this.rpid;

            string requestString = JsonConvert.SerializeObject(requestMesage);

            CloudInvoker cloudInvoker = new CloudInvoker(url, "application/json");
            //后台的json消息参数直接作为request.post的请求参数，以流的方式传送
            //所以，不需要使用key-value pair来编码
            cloudInvoker.SendRequest(requestString, null);

            string rs = cloudInvoker.GetResponse();
            if (string.IsNullOrWhiteSpace(rs))
            {
                // No code is passed, yet ErrorCode still reads EmptyJsonReturn, because that
                // member is the enum's default value, 0.
                throw new CloudProxyException("Null Body");
            }

            return rs;
        }
    }
}
