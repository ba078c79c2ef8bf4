/*
 * Models an exam paper as a tree that is deserialized as a whole: levels (palevel) hold
 * big-question groups, which hold stem groups, which hold small questions, each with a
 * QuestionEntity made of text or image fragments and options. Both lookup methods on the paper
 * walk every level and match a question's cloud number against paqacloudnum. GetContentSequence
 * turns a match into a running question number within its level. GetQuestion returns the enclosing
 * stem group and rewrites a judgement answer in place. QuestionEntity and OptionsEntity build
 * display strings from the fragments flagged as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Internationality;

namespace TraceBoard.Models.Objects.NewExamFormat
{
    /// <summary>
    /// 新试题
    /// Description of StudentQuestionContent.
    /// </summary>
    [Serializable]
    public class StudentExamintionContentNew
    {
        /// <summary>
        /// 试题的唯一标志
        /// </summary>
        public String pauuid { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public String padesc { get; set; }
        /// <summary>
        /// 试题的名字
        /// </summary>
        public String paname { get; set; }
        /// <summary>
        /// 试卷子标题
        /// </summary>
        public String pasecondname { get; set; }
        /// <summary>
        /// 学科编码
        /// </summary>
        public Nullable<Int32> pacoursecode { get; set; }
        /// <summary>
        /// 年级
        /// </summary>
        public String pagradecode { get; set; }
        /// <summary>
        /// 本版编码
        /// </summary>
        public Int32 pavercode { get; set; }
        /// <summary>
        /// 册别
        /// </summary>
        public Int32 paterm { get; set; }
        /// <summary>
        /// 知识点
        /// </summary>
        public Int32 papro { get; set; }
        /// <summary>
        /// 试卷难度
        /// </summary>
        public Int32 padiff { get; set; }
        /// <summary>
        /// 试卷总分
        /// </summary>
        public String pascore { get; set; }
        /// <summary>
        /// 是否共享的标识
        /// </summary>
        public Int32 pashare { get; set; }
        /// <summary>
        /// 考试时间
        /// </summary>
        public Int32 paminu { get; set; }

        /// <summary>
        /// 添加代表试卷格式版本(1.6 后增加)
        /// </summary>
        public String pausedversion { get; set; }

        /// <summary>
        /// 用于表示来源（ 古文，现代文 试卷来源标记）
        /// </summary>
        public String pafromflag { get; set; }

        /// <summary>
        /// 试卷内容（分层题型集合）
        /// </summary>
        public List<PaLevelEntity> palevel { get; set; }




        /// <summary>
        /// 大题排序
        /// </summary>
        /// <param name="questionId"></param>
        /// <returns></returns>
        public Int32 GetContentSequence(String questionId)
        {
            // Running number within the level; the result is the counts of the preceding groups
            // plus the question's own paqanum.
            Int32 sum = 0;
            Int32 index = 0;
            PaLevelEntity foundLevel = null;
            PaqaMainContentEntity foundItem = null;
            foreach (var tlevel in this.palevel)
            {

                // The inner break leaves only the innermost loop, so the search goes on through
                // the whole tree; when a cloud number occurs more than once, the last match wins.
                foreach (PaContentEntity content in tlevel.pacont)
                {

                    foreach (PaqaContentEntity item in content.paqacont)
                    {

                        foreach (PaqaMainContentEntity eitem in item.paqamaincont)
                        {
                            if (eitem.paqacloudnum == questionId)
                            {
                                // index is the group's position in its level's pacont, so the
                                // order of that list decides the numbering.
                                index = tlevel.pacont.IndexOf(content);
                                foundLevel = tlevel;
                                foundItem = eitem;
                                break;
                            }
                        }
                    }
                }

            }
            // When no cloud number matches, this throws rather than returning a value, unlike
            // GetQuestion, which returns null.
            if (foundLevel == null)
            {
                throw new ArgumentException("questionId");
            }
            // Only groups earlier in the same level are counted; groups in earlier levels do not
            // add to the number.
            for (int i = 0; i < index; i++)
            {
                // pamaincocount is a string: Convert.ToInt32 turns null into 0 and throws
                // FormatException on text that is not a number. Example: groups counting "5" and
                // "3", with the question in the third group and paqanum 2, give index 2 and 5 + 3
                // + 2 = 10.
                sum += Convert.ToInt32(foundLevel.pacont[i].pamaincocount);
            }

            sum = sum + foundItem.paqanum;
            return sum;
        }
        /// <summary>
        /// 获取大题
        /// </summary>
        /// <param name="questionId"></param>
        /// <returns></returns>
        public PaqaContentEntity GetQuestion(String questionId)
        {
            // Returns the whole stem group (PaqaContentEntity) containing the matched small
            // question, not the small question itself; the last match wins, as in
            // GetContentSequence.
            PaqaContentEntity foundQuestion = null;
            foreach (var tlevel in this.palevel)
            {
                foreach (PaContentEntity content in tlevel.pacont)
                {
                    foreach (PaqaContentEntity item in content.paqacont)
                    {

                        foreach (PaqaMainContentEntity eitem in item.paqamaincont)
                        {
                            if (eitem.paqacloudnum == questionId)
                            {
                                foundQuestion = item;
                                break;
                            }

                        }
                    }
                }
            }
            if (foundQuestion == null)
            {
                return null;
            }
            // Only the first small question of the group is inspected, and its paqaitem and qans
            // must be non-null for these checks. Groups with no answer, or with a question type
            // other than Decide, come back unchanged.
            if (foundQuestion.paqamaincont[0].paqaitem.qans.Count <= 0 || foundQuestion.paqamaincont[0].paqaitem.qatype != QuestionType.Decide)
            {
                return foundQuestion;
            }
            // The stored answer "1" or "0" is overwritten with the display words 对 or 错. This
            // changes the paper object itself, so later readers see the words, and a second call
            // finds neither "1" nor "0" and leaves them as they are.
            if (foundQuestion.paqamaincont[0].paqaitem.qans[0].qaitemcont == "1")
            {
                foundQuestion.paqamaincont[0].paqaitem.qans[0].qaitemcont = "对";
            }
            else if (foundQuestion.paqamaincont[0].paqaitem.qans[0].qaitemcont == "0")
            {
                foundQuestion.paqamaincont[0].paqaitem.qans[0].qaitemcont = "错";
            }
            return foundQuestion;

        }

    }
    /// <summary>
    /// 新添的分层题型实体 
    /// </summary>
    [Serializable]
    public class PaLevelEntity
    {
        /// <summary>
        ///分层题型名字 
        /// </summary>
        public String paleveltitle { get; set; }

        /// <summary>
        /// Position in this list sets the index used by GetContentSequence.
        /// </summary>
        public List<PaContentEntity> pacont { get; set; }
    }
    /// <summary>
    /// 大题 实体
    /// </summary>
    [Serializable]
    public class PaContentEntity
    {
        public Int32 pamaincode { get; set; }

        public String pamaincont { get; set; }

        /// <summary>
        /// Number of small questions in the group, parsed as an integer when the questions of later
        /// groups are numbered.
        /// </summary>
        public String pamaincocount { get; set; }

        public String pamainallscore { get; set; }

        public String pamainevyscore { get; set; }

         /// <summary>
        /// 答案类型   1：划线   ；2：关联
        /// </summary>
        public Int32 pamaintype { get; set; }

        public List<PaqaContentEntity> paqacont { get; set; }

    }
    /// <summary>
    /// 大题下面的题干内容
    /// </summary>
    [Serializable]
    public class PaqaContentEntity
    {

        /// <summary>
        /// 套题中小题的编码（对应前面的问题唯一标识修改的名字）
        /// </summary>
        public Int32 paqamainnum { get; set; }
        /// <summary>
        /// 套题中小题的云编码（对应前面的问题唯一标识修改的名字）
        /// </summary>
        public String paqamaincloudnum { get; set; }
       /// <summary>
        /// 标题
        /// </summary>
        public String paqamaintitle { get; set; }

        /// <summary>
        /// 小题数量
        /// </summary>
        public String paqamaincocount { get; set; }
        /// <summary>
        /// 小题总分
        /// </summary>
        public String paqamainallscore { get; set; }
        /// <summary>
        /// 用于确定分类 1,切划线   2 关联
        /// </summary>
        public Int32 paqamaintype { get; set; }

        /// <summary>
        /// The first entry is the one GetQuestion checks for a judgement answer.
        /// </summary>
        public List<PaqaMainContentEntity> paqamaincont { get; set; }
    }
    /// <summary>
    /// 保存小题
    /// </summary>
    public class PaqaMainContentEntity
    {
        /// <summary>
        /// 小题的编码
        /// </summary>
        public Int32 paqanum { get; set; }
        /// <summary>
        /// 小题的编码
        /// </summary>
        public String paqacloudnum { get; set; }

        /// <summary>
        /// Supplies the qatype and qans that GetQuestion reads and rewrites.
        /// </summary>
        public QuestionEntity paqaitem { get; set; }

    }

    /// <summary>
    /// 具体的每个题目的内容
    /// </summary>
    [Serializable]
    public class QuestionEntity
    {
        public Int32 qacoursecode { get; set; }

        public String qagradecode { get; set; }

        public Int32 qavercode { get; set; }

        public Int32 qaterm { get; set; }

        /// <summary>
        /// Chooses the formatting branch in GetChoiseContent: Decide, FillBank, or plain text.
        /// </summary>
        public QuestionType qatype { get; set; }

        public string qapointname { get; set; }

        public string qapointid { get; set; }

        public string qatitile { get; set; }

        public string qacomment { get; set; }

        public String qanalysis { get; set; }

        public List<ContentEntity> qadetail { get; set; }

        public String qateachreq { get; set; }

        public String qafrom { get; set; }

        public String qadesc { get; set; }

        /// <summary>
        /// The first entry's qaitemcont is taken as the answer by GetChoiseContent() and
        /// GetQuestion.
        /// </summary>
        public List<ContentEntity> qans { get; set; }

        /// <summary>
        /// GetContent reads this list and needs at least one entry in it.
        /// </summary>
        public List<QaContentEntity> qamain { get; set; }

        /// <summary>
        /// Options looked up by qachoose when a Decide answer is formatted.
        /// </summary>
        public List<OptionsEntity> qaitemlist { get; set; }

       /// <summary>
       /// ---------下面是新添加的字段， 其他的字段删除了暂时用不到的---------- 
       /// </summary>
        public String qascore { get; set; }

        public String qadif { get; set; }

        public String qadis { get; set; }

        public String qalert { get; set; }

        public String qausefeq { get; set; }

        public String qacent { get; set; }

        public String qatime { get; set; }

        public String qadir { get; set; }

        public String qabk1 { get; set; }

        public String qabk2 { get; set; }
    
        public String qabk3 { get; set; }

        public String qabk4 { get; set; }

        public String qabk5 { get; set; }

        public List<String> qattach { get; set; }

        public Nullable<Int32> postdetailflag { get; set; }



        public List<ContentLineEntity> qaitemlistline { get; set; }

        /// <summary>
        /// 获取题干
        /// </summary>
        /// <returns></returns>
        public String GetContent()
        {
            // When the first stem fragment has flag 2 (image), qadesc is returned instead of
            // joined fragment text.
            if (this.qamain[0].qaflag == 2)
            {
                return this.qadesc;
            }
            StringBuilder content = new StringBuilder();
            // Text fragments (flag 1) are joined in list order; qamainseq is not used for
            // ordering.
            List<QaContentEntity> contentList = this.qamain.Where(q => q.qaflag == 1).ToList();
            foreach (var item in contentList)
            {
                content.Append(item.qamaincont);
            }

            // Non-breaking-space entities and newlines are stripped from the joined stem text.
            return content.ToString().Replace("&nbsp;", "").Replace("\n", "");
        }

        /// <summary>
        /// 获取答案
        /// </summary>
        /// <returns></returns>
        public String GetChoiseContent()
        {
            // A missing or empty answer list gives an empty string, not null.
            if (this.qans == null || this.qans.Count == 0)
            {
                return "";
            }
            return this.GetChoiseContent(this.qans[0].qaitemcont);
        }

        /// <summary>
        /// Formats a raw answer string according to qatype.
        /// </summary>
        public string GetChoiseContent(string choise)
        {
            string result = string.Empty;
            if (qatype == QuestionType.Decide)
            {
                if (this.qaitemlist != null)
                {
                    // A Decide answer is matched to the option whose qachoose equals it; with no
                    // match, or no option list, the result is the empty string.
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
                // Fill-in answers keep blanks separated by #GAP#, and ^SPACE^ is swapped for a
                // localized resource string first. Each blank is numbered from 1, so "a#GAP#b"
                // becomes "(1).a,(2).b".
                foreach (var v in choise.Replace("^SPACE^", ResourceCulture.Instance.GetString("classmodel_content_004")).Split(new string[] { "#GAP#" }, StringSplitOptions.None))
                {
                    gap += string.Format("({0}).{1},", i + 1, v); i++;
                }
                // Split always yields at least one piece, so gap ends in a comma here; Substring
                // drops that trailing comma.
                return gap.Substring(0, gap.Length - 1);
            }
            else
            {
                // Any other type is returned as is, with only the &nbsp; entities removed.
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
        /// Not used for ordering by the methods shown; fragments keep list order.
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
        /// <summary>
        /// Key compared with the answer string in GetChoiseContent.
        /// </summary>
        public string qachoose { get; set; }

        public List<ContentEntity> qaitem { get; set; }

        /// <summary>
        /// 获取选项
        /// </summary>
        /// <returns></returns>
        public String GetContent()
        {
            // Joins only the text fragments (flag 1) in list order, with no stripping of entities;
            // qaitem must be non-null.
            StringBuilder content = new StringBuilder();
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
        /// <summary>
        /// Sequence number; GetContent keeps list order and does not sort by this value.
        /// </summary>
        public Int32 qaitemseq { get; set; }
        /// <summary>
        /// 1-文本 2-图片
        /// </summary>
        public Int32 qaflag { get; set; }
        /// <summary>
        /// 划线题目选项内容可为空
        /// </summary>
        public String qaitemcont { get; set; }
    }
    /// <summary>
    /// Option in the qaitemlistline collection, which holds one choice key and its numbered
    /// sub-choices.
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
        /// <summary>
        /// Number that identifies a sub-choice within its ContentLineEntity.
        /// </summary>
        public Int32 qasubchoosenum { get; set; }
        /// <summary>
        /// //图片选项 ，线选答题时有值,值为空不代表是图片选项
        /// </summary>
        public List<ContentEntity> qasubitem { get; set; }
    }
}
