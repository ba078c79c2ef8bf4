using System;

namespace TraceBoard.Models.CloudProxy.Objects
{
    [Serializable]
#if SER
    class LessionWait
#else
    public class LessionWait
#endif
    {
        public string plessionid { get; set; }
        public string pcoursename { get; set; }
        public string pcourseid { get; set; }
        public string pgradename { get; set; }
        public string pgradeid { get; set; }
        public string pclassname { get; set; }
        public string pclassid { get; set; }
        public string pvername { get; set; }
        public string pverid { get; set; }
        public string pterm { get; set; }
        public Int64 pstarttime { get; set; }
        public Int64 pendtime { get; set; }
        public int plessionpagecount { get; set; }
        public string pointid { get; set; }
        public string pointname { get; set; }
        public int pcurrentpage { get; set; }
        public string pbk1 { get; set; }
        public string pbk2 { get; set; }
        public string pbk3 { get; set; }
    }
}
