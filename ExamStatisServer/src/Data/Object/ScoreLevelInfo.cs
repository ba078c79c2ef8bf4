/*
 * Named score level with a count and a display color.
 */
using System;

namespace ExamStatisServer.Data.Object
{
    public class ScoreLevelInfo
    {
        public string name { get; set; }


        public int count { get; set; }

        public string color { get; set; }


    }
}
