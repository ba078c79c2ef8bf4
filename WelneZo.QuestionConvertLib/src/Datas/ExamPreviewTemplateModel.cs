/*
 * Data contracts for answer options: OptionsEntity pairs a combination code with rich content
 * items, and LineContentEntity groups numbered LineSubChooseEntity rows of items. Only
 * OptionsEntity renders itself as text.
 */
#region Using Directives
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Runtime.Serialization;
#endregion

namespace WelneZo.Datas
{
    /// <summary>
    /// 选项子选择模型
    /// </summary>
    [DataContract]
    [KnownType(typeof(List<RichContentItemEntity>))]
    public class LineSubChooseEntity
     {
        [DataMember(Order = 0)]
        public int qasubchoosenum { get; set; }
        [DataMember(Order = 1)]
        public List<RichContentItemEntity> qasubitem { get; set; }

     }

    /// <summary>
    /// 组合选项模型
    /// </summary>
    [DataContract]
    [KnownType(typeof(List<LineSubChooseEntity>))]
    public class LineContentEntity
    {
        /// <summary>
        /// 总项组合编号
        /// </summary>
        [DataMember(Order = 0)]
        public string qachoose { get; set; }
        [DataMember(Order = 1)]
        public List<LineSubChooseEntity> qasubchoose { get; set; }


        /// <summary>
        /// Starts qasubchoose empty so rows can be added at once; deserialization skips this
        /// constructor, so when the data lacks the member the list stays null.
        /// </summary>
        public LineContentEntity() 
        {
            qasubchoose = new List<LineSubChooseEntity>();
        }
    }

    /// <summary>
    /// 选项模型
    /// </summary>
    [KnownType(typeof(List<RichContentItemEntity>))]
    [DataContract]
    public class OptionsEntity
    {


        /// <summary>
        /// 总项组合编号
        /// </summary>
        [DataMember(Order = 0)]
        public string qachoose { get; set; }
        



        /// <summary>
        /// 此项目的选项集合
        /// </summary>
        [DataMember(Order = 1)]
        public List<RichContentItemEntity> qaitem { get; set; }

        /// <summary>
        /// Builds JSON-like text with unquoted keys from qachoose and from each item's own
        /// ToString; qachoose is placed between quotes as it stands, and both members must be
        /// non-null.
        /// </summary>
        public override string ToString()
        {
            string _strJson = "{qachoose:\"";
            _strJson += qachoose.ToString();
            _strJson += "\"";

            _strJson += ",";
            _strJson += "qaitem:[";
            int _index = 0;
            foreach (RichContentItemEntity vitem in qaitem)
            {
                _index++;
                // Adds a comma after every item but the last: three items give
                // {qachoose:"A",qaitem:[x,y,z]}, and an empty list gives qaitem:[].
                if (qaitem.Count == _index)
                {
                    _strJson += vitem.ToString();
                }
                else
                {
                    _strJson += (vitem.ToString() + ",");
                }
            }
            _strJson += "]}";

            return _strJson;
        }

    }

}
