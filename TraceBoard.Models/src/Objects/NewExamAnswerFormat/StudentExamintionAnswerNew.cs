using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.Objects.NewExamAnswerFormat
{
    [Serializable]
    public class StudentExamintionAnswerNew
    {
        public String anuuid { get; set; }

        public String anstuid { get; set; }

        public String aname { get; set; }
        /// <summary>
        /// 试卷总分
        /// 
        /// </summary>
        public String andesignscore { get; set; }

        public String angetscore { get; set; }

        public Int64 anstartime { get; set; }

        public Int64 anendtime { get; set; }

        public List<Answer> ans { get; set; }

        public StudentExamintionAnswerNew Clone()
        {
            using (MemoryStream cloneStream = new MemoryStream())
            {
                XmlSerializer searilizer = new XmlSerializer(typeof(StudentExamintionAnswerNew));

                searilizer.Serialize(cloneStream, this);
                cloneStream.Seek(0, SeekOrigin.Begin);

                StudentExamintionAnswerNew clone =
                    searilizer.Deserialize(cloneStream) as StudentExamintionAnswerNew;
                cloneStream.Close();

                return clone;
            }
        }
    }

    /// <summary>
    /// Description of Answer.
    /// </summary>
    [Serializable]
    public class Answer
    {
        public Int32 anmaincode { get; set; }

        public List<AnswerMainItem> anmainitem { get; set; }
    }

    /// <summary>
    /// 新的试题格式
    /// Description of AnswerItem.
    /// </summary>
    [Serializable]
    public class AnswerMainItem
    {
        /// <summary>
        /// 试卷的排序编号
        /// </summary>
        public Nullable<Int32> anpaqamainnum { get; set; }

        /// <summary>
        /// 题目的编号，要与试卷相配置
        /// </summary>
        public String anpaqamaincloudnum { get; set; }
         /// <summary>
        /// 题干类型    1：单独小题    2：只有一道题  3：套题
        /// </summary>
        public Nullable<Int32> anpaqamaintype { get; set; }
        /// <summary>
        /// 用户答题完成状态，目前没有用途,保留待日后制定标准
        /// </summary>
        public Nullable<Int32> anpaqamainisallright { get; set; }

        /// <summary>
        /// 这个大题里小题数量（分析系统未用到，先保留）
        /// </summary>
        public Nullable<Int32> anpaqamaincocount { get; set; }

        /// <summary>
        /// 我对的题数（分析系统未用到，先保留）
        /// </summary>
        public Nullable<Int32> anpaqamainwrongcount { get; set; }

        /// <summary>
        /// 试卷这道题的设计分数（已设置为非空）
        /// </summary>
        public String anmainitemdesignscore { get; set; }
        /// <summary>
        /// 学生每道题得分（已设置为非空）
        /// </summary>
        public String anmainitemgetscore { get; set; }

        public List< AnswerItem> anpaqamainitem { get; set; }

    }

    [Serializable]
    public class AnswerItem
    {
        /// <summary>
        /// 题目的编号，要与试卷相配置
        /// </summary>
        public Nullable<Int32> anpaqanum { get; set; }
        public String anpaqacloudnum { get; set; }
        /// <summary>
        /// 学生的回答（单选多选填空，begintest类型的，套题提现于一个字段里）
        /// </summary>
        public String ancont { get; set; }
        /// <summary>
        /// 试卷这道小题的设计分数  
        /// </summary>
        public String anitemdesignscore { get; set; }
        /// <summary>
        /// 此题的实际得分
        /// 用户判断题目是否做对的时，要先用此题目ancont里的  qaitemcont的值和，试卷qaitemlist里每个选项的qachoose  相比较来判断是否做对。
        /// </summary>
        public String anitemgetscore { get; set; }

        /// <summary>
        /// 题干 
        /// </summary>
        public Nullable<Int32> anqatype { get; set; }


        /// <summary>
        /// 1：对，2：错  ，判断题如做对了填写相同分数，如果做错了填写 其对应的qaitemcont    数值（0或1）
        /// </summary>
        public Nullable<Int32> anisright { get; set; } 

        /// <summary>
        /// 保留今后做划线题目的
        /// 1:单选 2:判断 3:填空  4:划线  5: 套题
        /// </summary>
        public Nullable<Int32> ancontType { get; set; }  
        


        /// <summary>
        /// 作用是由于划线题目用的 andetail 的qaitemlistline(划线题目的选项集合) 标签和剩余   
        /// 其他题目用的 qaitemlist 标签有些冲突,所以需要用到如下的的标记进行识别
        /// 划线题目    qaitemlineid
        /// 单选多选题或判断题  qaitemid         ,判断类有特殊的标记（参考决定分类方法）
        /// 填空题     qaitemfillid
        /// begintest  qaitemprobeid
        /// 套题  subquestiontitle
        /// </summary>
        public string andetail { get; set; }
      
    }

}
