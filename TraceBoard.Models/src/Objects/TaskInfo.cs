/*
 * Serializable task record holding an id, a name and an integer type.
 */
using System;


namespace TraceBoard.Models.Objects
{
    [Serializable]
    public class TaskInfo
    {
        public string ptaskid { get; set; }
        public string ptaskname { get; set; }
        public int ptasktype { get; set; }
    }
}
