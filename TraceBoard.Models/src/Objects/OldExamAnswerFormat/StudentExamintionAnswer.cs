/*
 * Holds one student's answers to an exam in the older answer format. The top-level record carries
 * ids, the paper name, total and earned scores as strings, and start and end times as Int64
 * values. It also holds Answer groups keyed by anmaincode, and each group lists AnswerItem entries
 * with the student's response and item scores. Clone makes a deep copy by writing the object to
 * XML in memory and reading it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.Objects.OldExamAnswerFormat
{
    [Serializable]
    public class StudentExamintionAnswer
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

        /// <summary>
        /// Builds the copy by serializing to a memory stream and deserializing from it, so only
        /// public read/write properties are carried over. Every nested type must also be
        /// XML-serializable, or the serializer throws. Serialize leaves the position at the end of
        /// the stream, so the Seek back to 0 is needed for Deserialize to read the data. The `as`
        /// cast yields null if the result is not this type.
        /// </summary>
        public StudentExamintionAnswer Clone()
        {
            using (MemoryStream cloneStream = new MemoryStream())
            {
                XmlSerializer searilizer = new XmlSerializer(typeof(StudentExamintionAnswer));

                searilizer.Serialize(cloneStream, this);
                cloneStream.Seek(0, SeekOrigin.Begin);

                StudentExamintionAnswer clone =
                    searilizer.Deserialize(cloneStream) as StudentExamintionAnswer;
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
        /// <summary>
        /// Groups the items that belong to one section of the paper.
        /// </summary>
        public Int32 anmaincode { get; set; }

        public List<AnswerItem> anmainitem { get; set; }
    }

    /// <summary>
    /// Description of AnswerItem.
    /// </summary>
    [Serializable]
    public class AnswerItem
    {
        /// <summary>
        /// 试卷的排序编号
        /// </summary>
        public Int32 anpaqanum { get; set; }

        /// <summary>
        /// 题目的编号，要与试卷相配置
        /// </summary>
        public String anpaqacloudnum { get; set; }
        /// <summary>
        /// 学生的回答（单选，多选requestForDecide）
        /// </summary>
        public String ancont { get; set; }
        /// <summary>
        /// 判断题没答对得的分数（今后有设计分数的时候用到）
        /// </summary>
        public String anitemdesignscore { get; set; }

        public String anitemgetscore { get; set; }
         /// <summary>
        /// 没用到  (判断题判断对了得的分数，今后可以有设置分数时用到)
         /// </summary>
        public Int32 anisright { get; set; }
        
    }
}
