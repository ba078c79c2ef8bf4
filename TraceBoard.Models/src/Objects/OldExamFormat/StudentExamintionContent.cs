/*
 * Models an exam paper in the older format. The paper holds sections (PaContentEntity), each
 * section holds numbered question slots (PaqaContentEntity), and each slot wraps a QuestionEntity
 * with stem parts, answers, options and matching lines. Lookups by question cloud number walk
 * every section and every question in them. GetContentSequence turns a question into an overall
 * position across sections, and GetQuestion returns the question with true/false answers
 * relabelled. QuestionEntity and OptionsEntity build display text only from the parts flagged
 * qaflag 1.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Internationality;

namespace TraceBoard.Models.Objects.OldExamFormat
{
    /// <summary>
    /// Description of StudentQuestionContent.
    /// </summary>
    [Serializable]
    public class StudentExamintionContent
    {
        public String pauuid { get; set; }

        public String padesc { get; set; }

        public String paname { get; set; }

        public Int32 pacoursecode { get; set; }

        public String pagradecode { get; set; }

        public Int32 pavercode { get; set; }

        public Int32 paterm { get; set; }

        public Int32 papro { get; set; }

        public Int32 padiff { get; set; }

        public String pascore { get; set; }

        public Int32 pashare { get; set; }

        public Int32 paminu { get; set; }

        public List<PaContentEntity> pacont { get; set; }

        /// <summary>
        /// Returns the question's position across the whole paper: the question counts of all
        /// earlier sections plus the question's own paqanum. The break leaves only the inner loop,
        /// so if an id appears more than once the last match wins. If the id is not found, index
        /// stays 0 and foundItem stays null, so the result is 0.
        /// </summary>
        public Int32 GetContentSequence(String questionId)
        {
            Int32 sum = 0;
            Int32 index = 0;
            PaqaContentEntity foundItem = null;
            foreach (PaContentEntity content in pacont)
            {
                foreach (PaqaContentEntity item in content.paqacont)
                {
                    if (item.paqacloudnum == questionId)
                    {
                        // Section codes are treated as 1-based positions in pacont. This gives the
                        // number of sections that come before the matched one, and it relies on
                        // pacont being ordered by pamaincode.
                        index = content.pamaincode - 1;
                        foundItem = item;
                        break;
                    }
                }
            }
            // Example: the match is in section 3, and the first two sections have pamaincocount
            // "3" and "4". The sum is 3 + 4 = 7. Convert.ToInt32 turns a null count into 0 and
            // throws FormatException on non-numeric text.
            for (int i = 0; i < index; i++)
            {
                sum += Convert.ToInt32(this.pacont[i].pamaincocount);
            }
            // Continuing the example, paqanum 2 gives 7 + 2 = 9.
            sum = sum + (foundItem != null ? foundItem.paqanum : 0);
            return sum;
        }

        /// <summary>
        /// Finds a question by cloud number; as in GetContentSequence, the last match wins and null
        /// is returned when there is none. For Decide questions, the stored first answer is
        /// rewritten in place from "1"/"0" to the display words. That change stays in this paper
        /// object, so later calls see the already-converted text and leave it as it is.
        /// </summary>
        public PaqaContentEntity GetQuestion(String questionId)
        {
            PaqaContentEntity foundQuestion = null;
            foreach (PaContentEntity content in pacont)
            {
                foreach (PaqaContentEntity item in content.paqacont)
                {
                    if (item.paqacloudnum == questionId)
                    {
                        foundQuestion = item;
                        break;
                    }
                }
            }
            if (foundQuestion == null)
            {
                return null;
            }
            // The Count check comes before reading qans[0], so a question with an empty answer
            // list is returned unchanged. Questions of any type other than Decide are not altered.
            if (foundQuestion.paqaitem.qans.Count <= 0 || foundQuestion.paqaitem.qatype != QuestionType.Decide)
            {
                return foundQuestion;
            }
            if (foundQuestion.paqaitem.qans[0].qaitemcont == "1")
            {
                foundQuestion.paqaitem.qans[0].qaitemcont = "对";
            }
            else if (foundQuestion.paqaitem.qans[0].qaitemcont == "0")
            {
                foundQuestion.paqaitem.qans[0].qaitemcont = "错";
            }
            return foundQuestion;
        }
    }

    /// <summary>
    /// Description of PaContentEntity.
    /// </summary>
    [Serializable]
    public class PaContentEntity
    {
        public Int32 pamaincode { get; set; }

        public String pamaincont { get; set; }

        public String pamaincocount { get; set; }

        public String pamainallscore { get; set; }

        public String pamainevyscore { get; set; }

        public Int32 pamaintype { get; set; }

        public List<PaqaContentEntity> paqacont { get; set; }
      
    }

    /// <summary>
    /// Description of PaqaContentEntity.
    /// </summary>
    [Serializable]
    public class PaqaContentEntity
    {
        public Int32 paqanum { get; set; }

        public String paqacloudnum { get; set; }

        public QuestionEntity paqaitem { get; set; }
    }

    /// <summary>
    /// Description of QuestionEntity.
    /// </summary>
    [Serializable]
    public class QuestionEntity
    {
        public Int32 qacoursecode { get; set; }

        public String qagradecode { get; set; }

        public Int32 qavercode { get; set; }

        public Int32 qaterm { get; set; }

        public QuestionType qatype { get; set; }

        public String qapointname { get; set; }

        public String qapointid { get; set; }

        public String qatitile { get; set; }

        public String qacomment { get; set; }

        public String qanalysis { get; set; }

        public List<ContentEntity> qadetail { get; set; }

        public String qateachreq { get; set; }

        public String qafrom { get; set; }

        public String qadesc { get; set; }

        public List<ContentEntity> qans { get; set; }

        public List<QaContentEntity> qamain { get; set; }

        public List<OptionsEntity> qaitemlist { get; set; }

        public List<ContentLineEntity> qaitemlistline { get; set; }

        /// <summary>
        /// 获取题干
        /// </summary>
        /// <returns></returns>
        public String GetContent()
        {
            // Decides by the first stem part only: if it is flagged 2, the whole stem comes from
            // qadesc. Otherwise the text parts are concatenated in list order.
            if (this.qamain[0].qaflag == 2)
            {
                return this.qadesc;
            }
            StringBuilder content = new StringBuilder();
            List<QaContentEntity> contentList = this.qamain.Where(q => q.qaflag == 1).ToList();
            foreach (var item in contentList)
            {
                content.Append(item.qamaincont);
            }

            // Removes "&nbsp;" entities and newlines so the stem comes out as one plain line.
            return content.ToString().Replace("&nbsp;", "").Replace("\n", "");
        }

        /// <summary>
        /// 获取答案
        /// </summary>
        /// <returns></returns>
        public String GetChoiseContent()
        {
            // Returns an empty string when there is no stored answer; otherwise it formats the
            // first answer.
            if (this.qans == null || this.qans.Count == 0)
            {
                return "";
            }
            return this.GetChoiseContent(this.qans[0].qaitemcont);
        }

        /// <summary>
        /// Formats an answer by question type. For Decide, it returns the text of the option whose
        /// qachoose equals the answer, or an empty string if none matches or qaitemlist is null.
        /// For FillBank, it numbers each blank. Any other type is returned as given, with
        /// "&amp;nbsp;" removed.
        /// </summary>
        public string GetChoiseContent(string choise)
        {
            string result = string.Empty;
            if (qatype == QuestionType.Decide)
            {
                if (this.qaitemlist != null)
                {
                    var option = 
                        this.qaitemlist.Where(op => op.qachoose == choise).FirstOrDefault();
                    if (option != null)
                    {
                        result = option.GetContent();
                    }
                }
                return result;
            }
            else if (qatype == QuestionType.FillBank)
            {
                string gap = string.Empty;
                int i = 0;
                // "^SPACE^" markers become a localized string from the resource table. Blanks are
                // split on "#GAP#" with empty pieces kept, so "a#GAP##GAP#c" becomes
                // "(1).a,(2).,(3).c,".
                foreach (var v in choise.Replace("^SPACE^", ResourceCulture.Instance.GetString("classmodel_content_004")).Split(new string[] { "#GAP#" }, StringSplitOptions.None))
                {
                    gap += string.Format("({0}).{1},", i + 1, v); i++;
                }
                // Split always returns at least one piece, so the string ends with a comma and
                // dropping the last character removes only that comma.
                return gap.Substring(0, gap.Length - 1);
            }
            else
            {
                result = choise;
                return result.Replace("&nbsp;", "");
            }
        }
    }

    /// <summary>
    /// Description of QaContentEntity.
    /// </summary>
    [Serializable]
    public class QaContentEntity
    {
        /// <summary>
        /// Order value of this stem part.
        /// </summary>
        public Int32 qamainseq { get; set; }
        /// <summary>
        /// 1-文本 2-图片
        /// </summary>
        public Int32 qaflag { get; set; }

        public String qamaincont { get; set; }
    }

    /// <summary>
    /// Description of OptionsEntity.
    /// </summary>
    [Serializable]
    public class OptionsEntity
    {
        public string qachoose { get; set; }

        public List<ContentEntity> qaitem { get; set; }

        /// <summary>
        /// 获取选项
        /// </summary>
        /// <returns></returns>
        public String GetContent()
        {
            StringBuilder content = new StringBuilder();
            // Image parts (qaflag 2) are skipped, so an option made only of images yields an empty
            // string.
            List<ContentEntity> contentList = this.qaitem.Where(q => q.qaflag == 1).ToList();
            foreach (var item in contentList)
            {
                content.Append(item.qaitemcont);
            }
            return content.ToString();
        }
    }

    /// <summary>
    /// Description of ContentEntity.
    /// </summary>
    [Serializable]
    public class ContentEntity
    {
        public Int32 qaitemseq { get; set; }
        /// <summary>
        /// 1-文本 2-图片
        /// </summary>
        public Int32 qaflag { get; set; }

        public String qaitemcont { get; set; }
    }

    /// <summary>
    /// Option of a line-matching question: a choice key plus numbered sub-choices, each with its
    /// own content parts.
    /// </summary>
    [Serializable]
    public class ContentLineEntity
    {
        public String qachoose { get; set; }

        public List<ContentLineSubEntity> qasubchoose { get; set; }
    }

    [Serializable]
    public class ContentLineSubEntity
    {
        public Int32 qasubchoosenum { get; set; }

        public List<ContentEntity> qasubitem { get; set; }
    }
}
