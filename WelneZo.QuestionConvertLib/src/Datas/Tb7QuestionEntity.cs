/*
 * Holds one question with its curriculum codes, text fields, rich-content lists for detail, answer
 * and analysis, option lists and statistics, serialized by DataContractSerializer in the given
 * member order. Five string properties read back a fixed fallback when their stored value is null
 * or empty, so output never carries a blank for them. The parameterless constructor only assigns a
 * guid, while the bool constructor can also fill a set of defaults and always stamps qabk1.
 * Objects made by deserialization run neither constructor, so their guid and lists come only from
 * the data.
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
    /// 习题模型
    /// </summary>
    [Serializable]
    [KnownType(typeof(List<OptionsEntity>))]
    [KnownType(typeof(List<LineContentEntity>))]
    [KnownType(typeof(List<RichContentMainEntity>))]
    [DataContract]
    public class Tb7QuestionEntity
    {
        //// <summary>
        //// [1]: QACourseCode-课程编号
        //// </summary>
        [DataMember(Order = 0)]
        public string qacoursecode 
        {
            // Falls back to "0" when the stored course code is null or empty: after qacoursecode =
            // null, reading returns "0".
            get 
            {

                string _str = _qacoursecode;

                if (string.IsNullOrEmpty(_str))
                {
                    _str = "0";
                }

                return _str;
            }
            set { _qacoursecode = value; }
        }
        
        //// <summary>
        //// [2]: QAGradeCode-年级编号
        //// </summary>
         [DataMember(Order = 1)]
        public string qagradecode { get; set; }

         //// <summary>
         //// [3]: QAVerCode-版本编号
         //// </summary>

         [DataMember(Order = 2)]
         public string qavercode
         {
             // Same fallback as qacoursecode: an empty version code reads as "0".
             get
             {
                 string _str = _qavercode;
                 if (string.IsNullOrEmpty(_str))
                 {
                     _str = "0";
                 }

                 return _str;
             }
             set { _qavercode = value; }
         }


         //// <summary>
         //// [4]: QATerm-册次编号
         //// </summary>
         [DataMember(Order = 3)]
         public string qaterm
         {
             // This fallback is "10", not "0": setting qaterm to "" reads back "10", matching the
             // field initializer and the default method.
             get
             {

                 string _str = _qaterm;

                 if (string.IsNullOrEmpty(_str))
                 {
                     _str = "10";
                 }

                 return _str;
             }
             set { _qaterm = value; }
         }
        
        //// <summary>
        //// [5]: QAType-题型编号
        //// </summary>
         [DataMember(Order = 4)]
        public int qatype { get; set; }
        
        //// <summary>
        //// [6]: QAPointName-知识点名称
        //// </summary>
         [DataMember(Order = 5)]
        public string qapointname { get; set; }

        //// <summary>
        //// [7]: QAPointId-知识点编号
        //// </summary>
         [DataMember(Order = 6)]
        public string qapointid { get; set; }

        
        //// <summary>
        //// [8]: QATitile-题干中文
        //// </summary>
        [DataMember(Order = 7)]
        public string qatitile { get; set; }
        


        
        //// <summary>
        //// [9]: QAComment-脚注中文
        //// </summary>
        [DataMember(Order = 8)]
        public string qacomment { get; set; }

        //// <summary>
        //// [10]: QAAnalysis-解析中文
        //// </summary>
        [DataMember(Order = 9)]
        public string qanalysis { get; set; }
        
        //// <summary>
        //// [11]: QADetail-文字内容主结构
        //// </summary>
         [DataMember(Order = 10)]
        public List<RichContentItemEntity> qadetail { get; set; }
        
        //// <summary>
        //// [14]: QATeachReq-要求中文
        //// </summary>
         [DataMember(Order = 11)]
        public string qateachreq { get; set; }

         //// <summary>
        //// [15]: QAFrom-来源
        //// </summary>
         [DataMember(Order = 12)]
        public string qafrom { get; set; }

        //// <summary>
        //// [16]: QADesc-题干备份字段
        //// </summary>
         [DataMember(Order = 13)]
         public string qadesc { get; set; }

        //// <summary>
        //// [17]: QAAns-答案内容主结构
        //// </summary>
         [DataMember(Order = 14)]
        public List<RichContentItemEntity> qans { get; set; }

        //// <summary>
        //// [18]: QAMain-解析内容主结构
        //// </summary>
         [DataMember(Order = 15)]
        public List<RichContentMainEntity> qamain { get; set; }

        //// <summary>
        //// [19]: QAChoose-组合选项
        //// </summary>
         [DataMember(Order = 16)]
        public string qachoose { get; set; }

        //// <summary>
        //// [20]: ItemSeq-此小题在题目中的索引
        //// </summary>
        [DataMember(Order = 17)]
        public string qaitemseq
        {
            // An unset item index reads as "0", and this holds during serialization too, since the
            // serializer reads through this getter.
            get
            {
                string _str = _qaitemseq;

                if (string.IsNullOrEmpty(_str))
                {
                    _str = "0";
                }

                return _str;
            }
            set { _qaitemseq = value; }
        }

        //// <summary>
        ////[21]: ItemCont-此小题在父题干中的内容
        //// </summary>
         [DataMember(Order = 18)]
        public string qaitemcont { get; set; }

        //// <summary>
        //// [25]: QADif-难度
        //// </summary>
         [DataMember(Order = 19)]
        public string qadif { get; set; }

        //// <summary>
        //// [26]: QADis-区分度
        //// </summary>
         [DataMember(Order = 20)]
        public string qadis { get; set; }

        //// <summary>
        //// [27]: QAAlert-属性
        //// </summary>
         [DataMember(Order = 21)]
        public string qalert { get; set; }

        //// <summary>
        //// [28]: QAUseFeq-使用频率
        //// </summary>
         [DataMember(Order = 22)]
        public string qausefeq { get; set; }



        //// <summary>
        //// [29]: QACent-信度
        //// </summary>
         [DataMember(Order = 23)]
        public string qacent { get; set; }

        //// <summary>
        //// [30]: QATime-参考答题时间
        //// </summary>
         [DataMember(Order = 24)]
        public string qatime { get; set; }

        //// <summary>
        //// [31]: QADir-存储路径
        //// </summary>
         [DataMember(Order = 25)]
        public string qadir { get; set; }



        //// <summary>
        //// [42]: QABk1-备用字段一
        //// </summary>
         [DataMember(Order = 26)]
        public string qabk1 { get; set; }

        //// <summary>
        //// [43]: QABk2-备用字段二
        //// </summary>
         [DataMember(Order = 27)]
        public string qabk2 { get; set; }

        //// <summary>
        //// [44]: QABk3-备用字段三
        //// </summary>
         [DataMember(Order = 28)]
        public string qabk3 { get; set; }

        //// <summary>
        //// [45]: QABk4-备用字段四
        //// </summary>
         [DataMember(Order = 29)]
        public string qabk4 { get; set; }

        //// <summary>
        //// [46]: QABk5-备用字段五
        //// </summary>
         [DataMember(Order = 30)]
        public string qabk5 { get; set; }
        
        //// <summary>
        //// [47]: QAAttach-附件列表，只支持上传一份文件，但是可以多媒体组合的文件
        //// </summary>
         [DataMember(Order = 31)]
        public List<string> qattach { get; set; }

        //// <summary>
        //// [48]: QAItemList-组合选项详细项目
        //// </summary>
         [DataMember(Order = 32)]
        public List<OptionsEntity> qaitemlist { get; set; }


        //// <summary>
        //// [48]: QAScore-小题分数
        //// </summary>
         [DataMember(Order = 33)]
        public string qascore { get; set; }

         //// <summary>
         //// [49]: QAItemListLine-变化的组合选项详细项目(结构待定)
         //// </summary>
         [DataMember(Order = 34)]
         public List<LineContentEntity> qaitemlistline { get; set; }

         //// <summary>
         //// [49]: PostDetailFlag-上传版本标识 0(allwords标识)/1(已xsl解析成整体标识)
         //// </summary>
         [DataMember(Order = 35)]
         public string postdetailflag
         {
             // Unset or empty reads as "0"; any other string, including values other than 0 and 1,
             // is returned as stored.
             get
             {
                 string _str = _postdetailflag;

                 if (string.IsNullOrEmpty(_str))
                 {
                     _str = "0";
                 }

                 return _str;
             }
             set { _postdetailflag = value; }
         }

         /// <summary>
         /// Assigned by both constructors as a 32-digit hexadecimal string without hyphens; a
         /// deserialized question keeps whatever guid the data carries.
         /// </summary>
         [DataMember(Order = 36)]
         public string guid { get; set; }

        /// <summary>
        /// These initializers give the fallback getters matching start values. They do not run for
        /// deserialized objects, so there the getters' own checks supply the same values.
        /// </summary>
        private string _qacoursecode = "0";
        private string _qavercode = "0"; 
        private string _qaterm = "10";
        private string _qaitemseq = "0";
        private string _postdetailflag = "0";

        /// <summary>
        /// Leaves every other member at its initializer or null, including all lists. Callers must
        /// therefore create qadetail, qans and the option lists before adding to them.
        /// </summary>
        public Tb7QuestionEntity()
        {
            guid = Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Because isSetDefaultValue is optional, new Tb7QuestionEntity() still picks the
        /// parameterless constructor; this one runs only when an argument such as true or false is
        /// passed.
        /// </summary>
        public Tb7QuestionEntity(bool isSetDefaultValue = true)
        {
            // With false, the codes keep their initializer values and all text fields stay null,
            // yet qabk1 and guid are still set below.
            if (isSetDefaultValue)
                SetQuestionEntityNewDefaultValue();

            // Set after the defaults and regardless of the flag, so both new
            // Tb7QuestionEntity(true) and new Tb7QuestionEntity(false) end with qabk1 equal to
            // "3.0".
            qabk1 = "3.0";
            guid = Guid.NewGuid().ToString("N");

        }

        /// <summary>
        /// Overwrites the curriculum codes with "1" and qaterm with "10", and gives several text
        /// fields fixed strings or empty values. It creates only qadetail and qaitemlistline; qans,
        /// qamain, qaitemlist and qattach stay null.
        /// </summary>
        private void SetQuestionEntityNewDefaultValue()
        {

            qacoursecode = "1";
            qagradecode = "1";
            qavercode = "1";
            qaterm = "10";
            qateachreq = "qateachreq";
            qapointname = "";
            qapointid = "";
            qacomment = "qacomment";
            qanalysis = "qanalysis";
            qadetail = new List<RichContentItemEntity>();
            qafrom = "1";
            qatitile = string.Empty;
            // qadesc takes the value qatitile has at this moment, an empty string; setting
            // qatitile later does not change qadesc.
            qadesc = qatitile;

            qaitemlistline = new List<LineContentEntity>();
        }
        
    }
}
