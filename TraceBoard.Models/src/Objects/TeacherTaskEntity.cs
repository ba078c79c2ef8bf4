/*
 * Describes a teacher task tied to a page number and a shape resource. It carries two separate
 * integer type fields, ptasktype and tasktype. data is an untyped object, so readers must cast it
 * to the type they expect.
 */
using System;
using System.Xml.Serialization;

using WelneZo.PPTDocumentViewEventExtends;

namespace TraceBoard.Models.Objects
{
    public class TeacherTaskEntity
    {
        public Int32 ppage { get; set; }

        public String ptaskid { get; set; }

        public String ptaskname { get; set; }

        public Int32 ptasktype { get; set; }

        /// <summary>
        /// 自主学习任务的来源（0 课前/课后自主学习，1 课外预习）和类型（4 试卷）
        /// </summary>
        public Int32 taskfrom { get; set; }

        public Int32 tasktype { get; set; }

        public TBShapeResourceEntity PPTShape { get; set; }

        public Object data { get; set; }
    }
}
