/*
 * Describes an exam paper as nested data contracts. Tb7ExamEntity holds paper-wide codes, scores
 * and timing plus a list of Tb7ExamPaperLevelEntity levels, and each level holds a title and a
 * list of Tb7ExamPaperLevelContentEntity sections. Constructors prefill lists and a few defaults.
 * DataContractSerializer creates objects without running constructors or field initializers, so
 * deserialized papers carry only what the incoming data holds. The course code getter bridges that
 * by falling back to "0".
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
    /// 试卷等级模型
    /// </summary>
    [Serializable]
    [KnownType(typeof(List<Tb7ExamPaperLevelContentEntity>))]
    [DataContract]
    public class Tb7ExamPaperLevelEntity
    {
        /// <summary>
        /// 等级内容标题
        /// </summary>
        [DataMember(Order = 0)]
        public string paleveltitle { get; set; }

        /// <summary>
        /// 等级内容列表
        /// </summary>
        [DataMember(Order = 1)]
        public List<Tb7ExamPaperLevelContentEntity> pacont { get; set; }

        /// <summary>
        /// Gives a new level an empty title and an empty section list, so sections can be added
        /// without a null check.
        /// </summary>
        public Tb7ExamPaperLevelEntity() 
        {
            //初始化
            paleveltitle = string.Empty;
            pacont = new List<Tb7ExamPaperLevelContentEntity>();
        }
    }

    /// <summary>
    /// 试卷模型
    /// </summary>
    [Serializable]
    [KnownType(typeof(List<Tb7ExamPaperLevelEntity>))]
    [DataContract]
    public class Tb7ExamEntity
    {
        //// <summary>
        //// [1]: PaUuid-试卷兑换码
        //// </summary>
        [DataMember(Order = 0)]
        public string pauuid { get; set; }

        //// <summary>
        //// [2]: PaDesc-试卷描述
        //// </summary>
        [DataMember(Order = 1)]
        public string padesc { get; set; }

        //// <summary>
        //// [3]: PaName-试卷名称
        //// </summary>
        [DataMember(Order = 2)]
        public string paname { get; set; }

        //// <summary>
        //// [4]: PaCourseCode-课程编码
        //// </summary>
        [DataMember(Order = 3)]
        public string pacoursecode 
        { 
            // Reads back "0" whenever the stored code is null or empty, so neither serialized
            // output nor callers see a blank course code. For example, setting "" and then reading
            // returns "0".
            get
            {

                string _str = _pacoursecode;

                if (string.IsNullOrEmpty(_str))
                {
                    _str = "0";
                }

                return _str;
            }
            set { _pacoursecode = value; }
        }

        //// <summary>
        //// [5]: PaSecondName-试卷副标题
        //// </summary>
        [DataMember(Order = 4)]
        public string pasecondname { get; set; }

        //// <summary>
        //// [6]: PaGradeCode-年级编码
        //// </summary>
        [DataMember(Order = 5)]
        public string pagradecode { get; set; }

        //// <summary>
        //// [7]: PaVerCode-版本编码
        //// </summary>
        [DataMember(Order = 6)]
        public int pavercode { get; set; }

        //// <summary>
        //// [8]: PaTerm-册次编码
        //// </summary>
        [DataMember(Order = 7)]
        public int paterm { get; set; }

        //// <summary>
        //// [9]: PaPro-适应区域编码
        //// </summary>
        [DataMember(Order = 8)]
        public int papro { get; set; }

        //// <summary>
        //// [10]: PaDiff-试卷难度
        //// </summary>
        [DataMember(Order = 9)]
        public int padiff { get; set; }

        //// <summary>
        //// [11]: PaScore-试卷分数
        //// </summary>
        [DataMember(Order = 10)]
        public string pascore { get; set; }

        //// <summary>
        //// [12]: PaShare-隶属性
        //// </summary>
        [DataMember(Order = 11)]
        public int pashare { get; set; }

        //// <summary>
        //// [13]: PaMinu-参考时间
        //// </summary>
        [DataMember(Order = 12)]
        public int paminu { get; set; }

        //// <summary>
        //// [14]: PaUsedVersion-试卷标准版本
        //// </summary>
        [DataMember(Order = 13)]
        public string pausedversion { get; set; }

        //// <summary>
        //// [15]: PaFromFlag-试卷来源系统标示
        //// </summary>
        [DataMember(Order = 13)]
        public string pafromflag { get; set; }

        //// <summary>
        //// [16]: 实卷等级列表
        //// </summary>
        [DataMember(Order = 14)]
        public List<Tb7ExamPaperLevelEntity> palevel { get; set; }



        /// <summary>
        /// Sets the defaults for a paper built in code: source flag "lcs", standard version
        /// "lcs_1.0", a reference time of 10, an empty subtitle and an empty level list. Other
        /// strings stay null and other ints stay 0.
        /// </summary>
        public Tb7ExamEntity() 
        {

            pasecondname = string.Empty;
            pafromflag = "lcs";
            pausedversion = "lcs_1.0";
            paminu = 10;
            palevel = new List<Tb7ExamPaperLevelEntity>();
        }



        /// <summary>
        /// Initialized to "0" for papers built in code. Deserialized papers skip this initializer,
        /// which is why the getter repeats the same fallback.
        /// </summary>
        private string _pacoursecode = "0";
    }
}
