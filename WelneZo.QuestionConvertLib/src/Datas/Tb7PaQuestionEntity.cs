/*
 * Links questions into a paper. Tb7PaGroupQuestionsEntity is a numbered group with a title, count,
 * score and type that holds a list of Tb7PaQuestionEntity, and each of those wraps one
 * Tb7QuestionEntity with its number in the paper and a cloud number.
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
    /// 试卷小题内容模型
    /// </summary>
    [DataContract]
    [KnownType(typeof(Tb7QuestionEntity))]
    public class Tb7PaQuestionEntity
    {
        [DataMember(Order = 0)]
        public int paqanum { get; set; }
        [DataMember(Order = 1)]
        public string paqacloudnum { get; set; }
        [DataMember(Order = 2)]
        public Tb7QuestionEntity paqaitem { get; set; }

        /// <summary>
        /// new Tb7QuestionEntity() binds to the parameterless constructor, which C# prefers over
        /// the overload that would need its optional argument. The wrapped question therefore gets
        /// a fresh guid but none of the defaults and no qabk1.
        /// </summary>
        public Tb7PaQuestionEntity() 
        {
            paqacloudnum = string.Empty;
            paqaitem = new Tb7QuestionEntity();

        }
    }


    /// <summary>
    /// 试卷分组题目模型
    /// </summary>
    [Serializable]
    [KnownType(typeof(List<Tb7PaQuestionEntity>))]
    [DataContract]
    public class Tb7PaGroupQuestionsEntity
    {
        [DataMember(Order = 0)]
        public int paqamainnum { get; set; }
        [DataMember(Order = 1)]
        public string paqamaincloudnum { get; set; }
        [DataMember(Order = 2)]
        public string paqamaintitle { get; set; }
        [DataMember(Order = 3)]
        public string paqamaincocount { get; set; }
        [DataMember(Order = 4)]
        public string paqamainallscore { get; set; }
        [DataMember(Order = 5)]
        public int paqamaintype { get; set; }
        [DataMember(Order = 6)]
        public List<Tb7PaQuestionEntity> paqamaincont { get; set; }

        public Tb7PaGroupQuestionsEntity() 
        {
            paqamaintitle = string.Empty;
            paqamaincloudnum = string.Empty;
            paqamaincont = new List<Tb7PaQuestionEntity>();
        }
    }
}
