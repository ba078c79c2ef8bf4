/*
 * Models one section of a paper level: an outline code and name, and the question count and total
 * and estimated scores kept as strings. It also has a type telling whether the section has a
 * single stem or several, and the list of Tb7PaGroupQuestionsEntity groups it contains.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Runtime.Serialization;
#endregion







namespace WelneZo.Datas
{
    /// <summary>
    /// 试卷等级内容模型
    /// </summary>
    [Serializable]
    [KnownType(typeof(List<Tb7PaGroupQuestionsEntity>))]
    [DataContract]
    public class Tb7ExamPaperLevelContentEntity
    {
        /// <summary>
        /// 试卷提纲代码
        /// </summary>
        [DataMember(Order = 0)]
        public int pamaincode { get; set; }

        /// <summary>
        /// 提纲代码对应的提纲名称
        /// </summary>
        [DataMember(Order = 1)]
        public string pamaincont { get; set; }

        /// <summary>
        /// 题目数量
        /// </summary>
        [DataMember(Order = 2)]
        public string pamaincocount { get; set; }

        /// <summary>
        /// 试题总分
        /// </summary>
        [DataMember(Order = 3)]
        public string pamainallscore { get; set; }

        /// <summary>
        /// 预估分
        /// </summary>
        [DataMember(Order = 4)]
        public string pamainevyscore { get; set; }

        /// <summary>
        /// 1,单一题干的大题,那么PaMainCont是单一数组，
        /// 2,一个大题在表现形式下由几个独立的题干组成，那么PaMainCont是数组
        /// </summary>
        [DataMember(Order = 5)]
        public int pamaintype { get; set; }

        /// <summary>
        /// 试题列表
        /// </summary>
        [DataMember(Order = 6)]
        public List<Tb7PaGroupQuestionsEntity> paqacont { get; set; }

        /// <summary>
        /// Starts paqacont empty so groups can be appended at once; a deserialized instance does
        /// not get this list, since the constructor does not run.
        /// </summary>
        public Tb7ExamPaperLevelContentEntity() 
        {
            paqacont = new List<Tb7PaGroupQuestionsEntity>();
        }
    }
}
