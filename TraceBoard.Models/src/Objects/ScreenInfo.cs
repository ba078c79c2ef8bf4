/*
 * Three forms of per-screen student data. ScreenInfo uses r-prefixed names and ScreenInfoResponse
 * has the same fields with p-prefixed names. LocalAllScreenInfo adds the IPreviewPage for that
 * screen index.
 */
using System;
using TraceBoard.Models.Activities;

namespace TraceBoard.Models.Objects
{
    public class ScreenInfo
    {
        public int rscreenindex { get; set; }

        public String rstudentid { get; set; }

        public String rstudentname { get; set; }
    }

    public class LocalAllScreenInfo
    {
        public int rscreenindex { get; set; }

        public String rstudentid { get; set; }

        public String rstudentname { get; set; }

        public IPreviewPage Page { get; set; }
    }

    public class ScreenInfoResponse
    {
        public int pscreenindex { get; set; }

        public String pstudentid { get; set; }

        public String pstudentname { get; set; }
    }
}
