/*
 * Serializable class activity record holding an id, a name and a URL.
 */
using System;

namespace TraceBoard.Models.Objects
{
    [Serializable]
    public class ClassAcitivityInfo
    {
        public string pactivityid { get; set; }
        public string pactivityname { get; set; }
        public string pactivityurl { get; set; }
    }
}
