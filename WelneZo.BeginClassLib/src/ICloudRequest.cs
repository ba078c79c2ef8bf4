/*
 * Builds JSON command envelopes for the cloud service and posts them through CloudInvoker.
 * RequestMessage is the shape that is serialized; CloudRequest<TParam> fills it with version, key,
 * session id, command id, message id and validated parameters. The non-generic CloudRequest sends
 * only the header fields. Both return the raw reply text and treat a blank reply as an error.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;

namespace WelneZo
{
    /// <summary>
    /// Serialized by Json.NET with default settings, so fields that are left unset appear as null
    /// or 0 in the JSON.
    /// </summary>
    public class RequestMessage
    {
        public string rpver { get; set; }
        public string rsid { get; set; }
        public int rpid { get; set; }
        public string rkey { get; set; }
        public long rmsgid { get; set; }
        public object rparams { get; set; }
    }

    public class CloudRequest<TParam> : IJsonRequestData
    {
        /// <summary>
        /// Being const, it is not a serialized property of this class and is copied into the
        /// message explicitly.
        /// </summary>
        public const string rpver = "V1.0";
        public string rsid { get; set; }
        public string rkey { get; set; }
        public CloudRequestCommandType rpid { get; set; }
        public long rmsgid { get; set; }
        public TParam rparams { get; set; }

        public string GetResult(string url)
        {
            RequestMessage request = new RequestMessage();
            request.rpver = CloudRequest<TParam>.rpver;
            // rkey is copied only when it is not blank; otherwise it stays null.
            if (!String.IsNullOrWhiteSpace(this.rkey)) request.rkey = this.rkey;
            // rsid is required and sent for every command except GetSid; for GetSid it stays null
            // even if set.
            if (this.rpid != CloudRequestCommandType.GetSid)
            {
                if (String.IsNullOrWhiteSpace(this.rsid))
                {
                    throw new InvalidInputParameterException("rsid don't null");
                }
                request.rsid = this.rsid;
            }

            // Validator.TryValidateObject without validateAllProperties checks only [Required]
            // members; a null rparams makes the ValidationContext constructor throw.
            ValidationContext context = new ValidationContext(rparams, null, null);
            var results = new List<ValidationResult>();
            var isValid = Validator.TryValidateObject(rparams, context, results);
            if (!isValid)
            {
                var errorMessage = new StringBuilder();
                // Error messages are joined without any separator.
                results.ForEach(r => errorMessage.Append(r.ErrorMessage));
                throw new InvalidInputParameterException(errorMessage.ToString());
            }

            // The command enum is sent as its integer value.
            request.rpid = (int)this.rpid;
            request.rmsgid = this.rmsgid;
            request.rparams = this.rparams;
            string requestStr = JsonConvert.SerializeObject(request);

            // Each call creates a new invoker and a new HTTP request.
            CloudInvoker invoker = new CloudInvoker(url, "POST");
            invoker.SendRequest(requestStr);
            string result = invoker.GetResponse();
            // A blank reply becomes an exception; any other text is returned unparsed for the
            // caller.
            if (String.IsNullOrWhiteSpace(result)) throw new CloudProxyException("Cloud Server return null");
            return result;
        }
    }

    public class CloudRequest : IJsonRequestData
    {
        public const string rpver = "V1.0";
        public string rsid { get; set; }
        public string rkey { get; set; }
        public CloudRequestCommandType rpid { get; set; }

        public string GetResult(string url)
        {
            RequestMessage request = new RequestMessage();
            // Uses the generic class's version constant, which holds the same "V1.0".
            request.rpver = CloudRequest<int>.rpver;
            if (!String.IsNullOrWhiteSpace(this.rkey)) request.rkey = this.rkey;
            if (this.rpid != CloudRequestCommandType.GetSid)
            {
                if (String.IsNullOrWhiteSpace(this.rsid))
                {
                    throw new InvalidInputParameterException("rsid don't null");
                }
                request.rsid = this.rsid;
            }
           
            // rmsgid and rparams are not set, so they are sent as 0 and null.
            request.rpid = (int)this.rpid;
            string requestStr = JsonConvert.SerializeObject(request);

            CloudInvoker invoker = new CloudInvoker(url, "POST");
            invoker.SendRequest(requestStr);
            string result = invoker.GetResponse();
            if (String.IsNullOrWhiteSpace(result)) throw new CloudProxyException("Cloud Server return null");
            return result;
        }
    }
}
