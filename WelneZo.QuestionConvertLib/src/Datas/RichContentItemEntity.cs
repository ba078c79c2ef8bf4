/*
 * Two data contracts for a piece of rich question content, one keyed by qamainseq and one by
 * qaitemseq, each with a flag and a text body. Both override ToString to emit a JSON-like object
 * whose text field is escaped by JavaScriptSerializer. OptionsEntity relies on the item form when
 * it lists its options.
 */
#region Using Directives
using System;
using System.Web.Script.Serialization;
using System.Runtime.Serialization;
#endregion

namespace WelneZo.Datas
{
    /// <summary>
    /// 小所内容主结构模型
    /// </summary>
    [Serializable]
    [DataContract]
    public class RichContentMainEntity
    {

        /// <summary>
        /// 标识对应索引值
        /// </summary>
        [DataMember(Order = 0)]
        public int qamainseq { get; set; }

        /// <summary>
        /// 标识
        /// </summary>
        [DataMember(Order = 1)]
        public int qaflag { get; set; }

        /// <summary>
        /// 题务内容
        /// </summary>
        [DataMember(Order = 2)]
        public string qamaincont { get; set; }

        public override string ToString()
        {
            string _strJson = "{qamainseq:";
            _strJson += qamainseq.ToString();
            _strJson += ",";

            _strJson += "qaflag:";
            _strJson += qaflag.ToString();
            _strJson += ",";

            _strJson += "qamaincont:\"";
            // Serializing the string yields a quoted, escaped JSON literal, and the Substring
            // drops its outer quotes so the code's own quotes wrap it. For example, the text a"b
            // serializes to "a\"b", and a\"b is kept. qamaincont must be non-null.
            string _cont = new JavaScriptSerializer().Serialize(qamaincont.ToString());
            _strJson += _cont.Substring(1, _cont.Length - 2);
            _strJson += "\"}";

            return _strJson;
        }

    }



    /// <summary>
    /// 小所内容模型
    /// </summary>
    [Serializable]
    [DataContract]
    public class RichContentItemEntity
    {

        /// <summary>
        /// 标识对应索引值
        /// </summary>
        [DataMember(Order = 0)]
        public int qaitemseq { get; set; }

        /// <summary>
        /// 标识
        /// </summary>
        [DataMember(Order = 1)]
        public int qaflag { get; set; }
      

        /// <summary>
        /// 题务内容
        /// </summary>
        [DataMember(Order = 2)]
        public string qaitemcont { get; set; }

        public override string ToString() 
        {
            string _strJson = "{qaitemseq:";
            _strJson += qaitemseq.ToString();
            _strJson += ",";

            _strJson += "qaflag:";
            _strJson += qaflag.ToString();
            _strJson += ",";

            _strJson += "qaitemcont:\"";
            // Same escaping as in RichContentMainEntity: the outer quotes of the serialized
            // literal are cut off and replaced by the code's own, and a null qaitemcont throws.
            string _cont = new JavaScriptSerializer().Serialize(qaitemcont.ToString());
            _strJson += _cont.Substring(1, _cont.Length - 2);
            _strJson += "\"}";

            return _strJson;
        }

    }
}
