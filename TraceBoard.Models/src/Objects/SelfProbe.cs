/*
 * Plain serializable message types. A self-probe carries its content entries, each with a type,
 * name, URL, file type and file URL. The smaller payloads pair a student id with a state, name,
 * gender or enable flag. Sid carries an id string with two Int64 values named pconfig and
 * pservice.
 */
using System;
using System.Collections.Generic;
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.Objects
{
    [Serializable]
    public class SelfProbe
    {
        public String pprobeid { get; set; }

        public String pprobename { get; set; }

        public List<ProbeContent> pprobe { get; set; }
    }

    [Serializable]
    public class ProbeContent
    {
        public String pcontentid { get; set; }

        public ContentType ptype { get; set; }

        public String pcontentname { get; set; }

        public String purl { get; set; }

        public String pfiletype { get; set; }

        public String pfileurl { get; set; }
    }

    [Serializable]
    public class QuestionAnsweringState
    {
        public String pstudentid { get; set; }

        public int ptype { get; set; }
    }

    [Serializable]
    public class Sid
    {
        public String psid { get; set; }

        public Int64 pconfig { get; set; }

        public Int64 pservice { get; set; }
    }

    /// <summary>
    /// Unlike the other types here, StudentId has no access modifier, so it is internal and can
    /// only be used inside this assembly.
    /// </summary>
    [Serializable]
    class StudentId
    {
        public String pstudentid { get; set; }
    }

    [Serializable]
    public class Student
    {
        public String pstudentid { get; set; }

        /// <summary>
        /// Student adds a name and a numeric gender to the id; RStudent carries only the r-prefixed
        /// id and name.
        /// </summary>
        public String pstudentname { get; set; }
        /// <summary>
        /// 学生性别
        /// </summary>
        public Int32 pstudentgender { get; set; }
    }

    [Serializable]
    public class RStudent
    {
        public String rstudentid { get; set; }

        public String rstudentname { get; set; }
    }

    [Serializable]
    public class RStudentNetworkEnable
    {
        public String rstudentid { get; set; }

        public Int32 renable { get; set; }
    }

    public class RStudentOpenWeb
    {
        public string rstudentid { get; set; }
    }

    /// <summary>
    /// Holds a result id, not a student id.
    /// </summary>
    public class RStudentPhotoId
    {
        public string rresultid { get; set; }
    }
}
