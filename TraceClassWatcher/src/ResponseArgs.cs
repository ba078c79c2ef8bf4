using System;

namespace FenmeNo.TraceClassWatcher
{
    public class ResponseArgs:EventArgs
    {
        public string Data { get; set; }

        public Status Status { get; set; }

        public override string ToString()
        {
            return string.Format("status:{0}, data:{1}", Status, Data ?? "<nul>");
        }
    }
}
