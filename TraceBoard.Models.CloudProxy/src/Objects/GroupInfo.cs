/*
 * Serializable pair of two strings, rstudentid and rgroup, with no logic beyond the property
 * accessors.
 */
using System;

namespace TraceBoard.Models.CloudProxy.Objects
{
    /// <summary>
    /// 组信息
    /// </summary>
    [Serializable]
    public class GroupInfo
    {

        public string rstudentid { get; set; }
        public string rgroup { get; set; }
    }
}
