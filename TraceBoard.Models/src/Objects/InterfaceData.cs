/*
 * Response envelope with code, errorCode and errorMessage around a list of entries, each holding
 * address and setting strings.
 */
using System.Collections.Generic;

namespace TraceBoard.Models.Objects
{
    public class InterfaceData
    {
        public int code { get; set; }
        public int errorCode { get; set; }
        /// <summary>
        /// No initializer, so this is null until deserialization or code assigns it; check for null
        /// or an empty list before reading data[0].
        /// </summary>
        public List<InterfaceDataContent> data { get; set; }
        public string errorMessage { get; set; }
    }

    public class InterfaceDataContent
    {
        public string iiprefix { get; set; }
        public string im { get; set; }
        public string im_http { get; set; }
        public string res_upload { get; set; }
        public string res_download { get; set; }
        public string interfaceurl_java { get; set; }
        public string cas_login { get; set; }
        public string data_analysis_addr { get; set; }
        public string version { get; set; }
        public string classroom_addr { get; set; }
        public string classroomupload_addr { get; set; }
        public string resource_addr { get; set; }
    }
}
