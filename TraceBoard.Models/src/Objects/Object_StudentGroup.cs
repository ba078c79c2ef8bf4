/*
 * Shapes for student-to-group assignments in two naming sets, r-prefixed and p-prefixed, plus bare
 * group descriptors. Wrapper lists have no initializer and stay null until set.
 */
using System;
using System.Collections.Generic;

namespace TraceBoard.Models.Objects
{
    [Serializable]
    public class StudentGroup
    {
        public string rstudentid { get; set; }
        public string rgroupid { get; set; }
        public string rgroupname { get; set; }
    }


    public class PStudentGroupInfo
    {
        public List<PStudentGroup> pgroupinfo { get; set; }
    }
    /// <summary>
    /// Here the group id is named pgroup, so mapping to RGroup pairs pgroup with rgroupid and
    /// pgroupname with rgroupname.
    /// </summary>
    public class PStudentGroup
    {
        public string pgroup { get; set; }
        public string pgroupname { get; set; }
        public string pstudentid { get; set; }
        public string pstudentname { get; set; }
    }

    [Serializable]
    public class RStudentGroupInfo
    {
        public List<RGroup> rgroupinfo { get; set; }
    }

    [Serializable]
    public class RGroup
    {
        public string rgroupid { get; set; }
        public string rgroupname { get; set; }
        public string rstudentid { get; set; }
        public string rstudentname { get; set; }
    }

    [Serializable]
    public class PGroupInfo
    {
        public List<PGroup> pgroupinfo { get; set; }
    }

    /// <summary>
    /// PGroup and GroupSend carry the same two fields.
    /// </summary>
    public class PGroup
    {
        public string pgroup { get; set; }
        public string pgroupname { get; set; }
    }

    public class GroupSend
    {
        public string pgroup { get; set; }
        public string pgroupname { get; set; }
    }
}
