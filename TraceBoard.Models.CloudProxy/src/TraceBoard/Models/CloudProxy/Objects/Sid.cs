/*
 * Serializable record holding one string field and two long fields, with no behavior.
 */
using System;

namespace TraceBoard.Models.CloudProxy.Objects
{
    [Serializable]
    public class Sid
    {
        public string psid { get; set; }
        public long pconfig { get; set; }
        public long pservice { get; set; }
    }
}
