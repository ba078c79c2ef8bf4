/*
 * Response envelope with code, errorCode and errorMessage around one ShaikeInfoData, plus a small
 * save payload of two ints.
 */
using System;

namespace TraceBoard.Models.Objects
{
    [Serializable]
    public class ShaikeInfo
    {
        public int code { get; set; }
        public int errorCode { get; set; }
        public string errorMessage { get; set; }
        public ShaikeInfoData data { get; set; }
    }

    [Serializable]
    public class ShaikeSaveData
    {
        public int rmodeid { get; set; }
        public int risenable { get; set; }
    }

    [Serializable]
    public class ShaikeInfoData
    {
        public string lessonid { get; set; }
        public string sunid { get; set; }
        /// <summary>
        /// The is-prefixed flags are ints, not bools; ToBoolEx reads "0" as false and other digits
        /// as true.
        /// </summary>
        public int issundesign { get; set; }
        public int issunrecord { get; set; }
        public int issuncourse { get; set; }
        public int isanalysis { get; set; }
    }
}
