/*
 * Holds a student name, legend name, integer time and a right/wrong flag.
 */
using System;

namespace ExamStatisServer.Data.Object
{
    public class Legends
    {
        public string stuname { get; set; }

        public string legendname { get; set; }

        public int time { get; set; }

        public bool isright { get; set; }


    }
}
