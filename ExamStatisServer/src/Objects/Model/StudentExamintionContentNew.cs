/*
 * Models an exam paper as a tree: the paper holds levels (palevel), each level holds sections
 * (pacont), each section holds question groups (paqacont), and each group holds numbered questions
 * (paqamaincont) whose details sit in a QuestionEntity. GetContentSequence and GetQuestion walk
 * this tree to find a question by matching paqacloudnum. GetContentSequence calls GetQuestion,
 * which rewrites a judgement's "1"/"0" answer into the true/false text in place. QuestionEntity and
 * OptionsEntity join their text parts (qaflag 1) into display strings, and GetChoiseContent
 * formats an answer string according to the question type.
 */
using ExamStatisServer.Request.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace ExamStatisServer.Objects.Model
{
    /// <summary>
    /// Root of the paper tree; palevel and every nested list must be non-null for
    /// GetContentSequence and GetQuestion, since a foreach over a null list throws
    /// NullReferenceException.
    /// </summary>
    [Serializable]
    public class StudentExamintionContentNew
    {
        /// <summary>
        /// 试卷UUID
        /// </summary>
        public string pauuid { get; set; }

        /// <summary>
        /// 试卷说明
        /// </summary>
        public string padesc { get; set; }

        /// <summary>
        /// 试卷名称
        /// </summary>
        public string paname { get; set; }

        /// <summary>
        /// 试卷副标题
        /// </summary>
        public string pasecondname { get; set; }

        /// <summary>
        /// 考试试卷科目
        /// </summary>
        public int? pacoursecode { get; set; }

        /// <summary>
        /// 考试试卷年级
        /// </summary>
        public string pagradecode { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public int pavercode { get; set; }
        /// <summary>
        /// 学期：上下册
        /// </summary>
        public int paterm { get; set; }

        /// <summary>
        ///出版社
        /// </summary>
        public int papro { get; set; }
       
        /// <summary>
        ///难度
        /// </summary>
        public int padiff { get; set; }
       
        /// <summary>
        ///推荐分数
        /// </summary>
        public string pascore { get; set; }
        
        /// <summary>
        /// 推荐考试时间（分钟）
        /// </summary>
        public int pashare { get; set; }

        /// <summary>
        /// 生成试卷时使用的参数
        /// </summary>
        public int paminu { get; set; }

        /// <summary>
        /// 生成试卷时使用的参数
        /// </summary>
        public string pausedversion { get; set; }

        /// <summary>
        /// 生成试卷时使用的参数
        /// </summary>
        public string pafromflag { get; set; }

        /// <summary>
        /// 试卷题型
        /// </summary>
        public List<PaLevelEntity> palevel { get; set; }

        /// <summary>
        /// 获取题目的序号
        /// </summary>
        /// <param name="questionId"></param>
        /// <returns></returns>
        public int GetContentSequence(string questionId)
        {
            // i collects the question's overall number: the question counts of the sections before
            // its own, plus its number within its section.
            int i = 0;
            int sectionIndex = 0; //所属大题的索引
            PaLevelEntity matchedLevel = null;
            // The break below leaves only the innermost loop, so the scan goes on through the
            // whole paper and the last match wins; with no match sectionIndex stays 0 and no
            // earlier sections are counted.
            foreach (PaLevelEntity paLevel in this.palevel)
            {
                foreach (PaContentEntity content in paLevel.pacont)
                {
                    foreach (PaqaContentEntity paqaCont in content.paqacont)
                    {
                        foreach (PaqaMainContentEntity mainCont in paqaCont.paqamaincont)
                        {
                            if (mainCont.paqacloudnum == questionId)
                            {
                                // pamaincode is read as the section's 1-based position: pamaincode
                                // 3 gives sectionIndex 2, so the first two sections are summed
                                // below.
                                sectionIndex = content.pamaincode - 1;
                                matchedLevel = paLevel;
                                break;
                            }
                        }
                    }
                }
            }

            // For the level holding the question, this adds the counts of its first sectionIndex
            // sections; Convert.ToInt32 turns a null count into 0 and throws FormatException on
            // non-numeric text, and a pamaincode beyond that level's sections throws
            // ArgumentOutOfRangeException.
            if (matchedLevel != null)
            {
                for (int j = 0; j < sectionIndex; j++)
                {
                    i += Convert.ToInt32(matchedLevel.pacont[j].pamaincocount);
                }
            }

            // Example: the question is in the section with pamaincode 3, the two earlier sections
            // have counts "5" and "10", and the matched item has paqanum 2, giving 5 + 10 +
            // 2 = 17. paqanum comes from the matched item within its group.
            // When GetQuestion returns null this line throws NullReferenceException.
            i += GetQuestion(questionId).paqamaincont.First(m => m.paqacloudnum == questionId).paqanum;


            return i;
        }

        /// <summary>
        /// Returns the question group whose items include questionId, or null. For a judgement it
        /// also rewrites that group's first answer from "1"/"0" into the true/false text, changing
        /// the paper object itself.
        /// </summary>
        public PaqaContentEntity GetQuestion(string questionId)
        {

            PaqaContentEntity question = null;
            // As in GetContentSequence, the break ends only the innermost loop, so the last
            // matching group is returned.
            foreach (PaLevelEntity paLevel in this.palevel)
            {
                foreach (PaContentEntity content in paLevel.pacont)
                {
                    foreach (PaqaContentEntity paqaCont in content.paqacont)
                    {
                        foreach (PaqaMainContentEntity mainCont in paqaCont.paqamaincont)
                        {
                            if (mainCont.paqacloudnum == questionId)
                            {
                                question = paqaCont;
                                break;
                            }
                        }

                    }
                }
            }
            if (question == null)
            {
                return null;
            }
            // A question without answers, or other than a judgement, is returned as it is; a null
            // qans or paqaitem throws NullReferenceException here.
            if (question.paqamaincont[0].paqaitem.qans.Count <= 0 || question.paqamaincont[0].paqaitem.qatype != QuestionType.Decide)
            {
                return question;
            }
            // The new text is neither "1" nor "0", so calling this again leaves it unchanged. Only
            // the first answer of the group's first item is changed.
            if (question.paqamaincont[0].paqaitem.qans[0].qaitemcont == "1")
            {
                question.paqamaincont[0].paqaitem.qans[0].qaitemcont = "对";
            }
            else if (question.paqamaincont[0].paqaitem.qans[0].qaitemcont == "0")
            {
                question.paqamaincont[0].paqaitem.qans[0].qaitemcont = "错";
            }

            return question;
        }
    }


    [Serializable]
    public class PaLevelEntity
    {
        /// <summary>
        /// 试卷题型属性：标题
        /// </summary>
        public string paleveltitle { get; set; }

        /// <summary>
        /// 试题
        /// </summary>
        public List<PaContentEntity> pacont { get; set; }

    }

    /// <summary>
    /// One section of a level; GetContentSequence uses pamaincode as its position and pamaincocount
    /// as its question count.
    /// </summary>
    [Serializable]
    public class PaContentEntity
    {
        /// <summary>
        /// 试卷题目序列号
        /// </summary>
        public int pamaincode { get; set; }

        /// <summary>
        /// 试卷题型
        /// </summary>
        public string pamaincont { get; set; }

        /// <summary>
        /// 试题数量
        /// </summary>
        public string pamaincocount { get; set; }

        /// <summary>
        /// 总分数
        /// </summary>
        public string pamainallscore { get; set; }

        /// <summary>
        /// 每题分值
        /// </summary>
        public string pamainevyscore { get; set; }

        /// <summary>
        /// 试卷大题类型
        /// </summary>
        public int pamaintype { get; set; }

        /// <summary>
        /// 大题
        /// </summary>
        public List<PaqaContentEntity> paqacont { get; set; }
    }

    [Serializable]
    public class PaqaContentEntity
    {
        /// <summary>
        /// 试卷大题题号
        /// </summary>
        public int paqamainnum { get; set; }

        /// <summary>
        /// 缓存试卷大题云平台编号
        /// </summary>
        public string paqamaincloudnum { get; set; }

        /// <summary>
        /// 试卷大题名称(数量说明)
        /// </summary>
        public string paqamaintitle { get; set; }

        /// <summary>
        /// 试题数量
        /// </summary>
        public string paqamaincocount { get; set; }

        /// <summary>
        /// 总分数
        /// </summary>
        public string paqamainallscore { get; set; }

        /// <summary>
        /// 试卷大题类型
        /// </summary>
        public int paqamaintype { get; set; }

        /// <summary>
        /// 试卷大题中试题
        /// </summary>
        public List<PaqaMainContentEntity> paqamaincont { get; set; }

    }

    /// <summary>
    /// One question in a group; paqacloudnum is the key the lookups match with ordinal string
    /// equality, and paqanum is the question's number within its section.
    /// </summary>
    public class PaqaMainContentEntity
    {
        /// <summary>
        /// 试卷中题目序列号
        /// </summary>
        public int paqanum { get; set; }

        /// <summary>
        /// 缓存试卷中题目云平台编号
        /// </summary>
        public string paqacloudnum { get; set; }

        /// <summary>
        /// 试卷题目详细信息
        /// </summary>
        public QuestionEntity paqaitem { get; set; }
    }


    /// <summary>
    /// 试题详细信息
    /// </summary>
    [Serializable]
    public class QuestionEntity
    {
        /// <summary>
        ///试题科目编码
        /// </summary>
        public int qacoursecode { get; set; }

        /// <summary>
        ///试题年级编码
        /// </summary>
        public string qagradecode { get; set; }

        /// <summary>
        ///版本编码
        /// </summary>
        public int qavercode { get; set; }
        /// <summary>
        /// 上下册
        /// </summary>
        public int qaterm { get; set; }

        /// <summary>
        ///题型1.单选2.多选3.判断4.填空5.解答6,填空多个空7.解答comlex8.古诗文填空9，古诗文解释10，诵读
        /// </summary>
        public QuestionType qatype { get; set; }

        /// <summary>
        ///知识点名称
        /// </summary>
        public string qapointname { get; set; }

        /// <summary>
        /// 知识点编码
        /// </summary>
        public string qapointid { get; set; }

        /// <summary>
        ///试题标题[缓存]
        /// </summary>
        public string qatitile { get; set; }

        /// <summary>
        ///试题点杂
        /// </summary>
        public string qacomment { get; set; }

        //试题解析
        public string qanalysis { get; set; }

        /// <summary>
        ///试题内容
        /// </summary>
        public List<ContentEntity> qadetail { get; set; }

        /// <summary>
        ///试题要求
        /// </summary>
        public string qateachreq { get; set; }

        /// <summary>
        ///试题来源
        /// </summary>
        public string qafrom { get; set; }

        /// <summary>
        ///试题内容
        /// </summary>
        public string qadesc { get; set; }

        /// <summary>
        ///试题答案
        /// </summary>
        public List<ContentEntity> qans { get; set; }

        /// <summary>
        /// 试题内容集合，本系统中此数据集合可能只有一个数据。
        /// </summary>
        public List<QaContentEntity> qamain { get; set; }

        /// <summary>
        /// 选项集合
        /// </summary>
        public List<OptionsEntity> qaitemlist { get; set; }

        /// <summary>
        ///分值[缓存]
        /// </summary>
        public string qascore { get; set; }

        /// <summary>
        ///难度
        /// </summary>
        public string qadif { get; set; }

        /// <summary>
        ///区分度
        /// </summary>
        public string qadis { get; set; }

        /// <summary>
        ///警示度
        /// </summary>
        public string qalert { get; set; }

        /// <summary>
        ///使用频率（数字）
        /// </summary>
        public string qausefeq { get; set; }

        /// <summary>
        ///试题类型（1父题，2小题）
        /// </summary>
        public string qacent { get; set; }

        /// <summary>
        ///试题建议做题时间
        /// </summary>
        public string qatime { get; set; }

        /// <summary>
        ///试题文件信息
        /// </summary>
        public string qadir { get; set; }

        /// <summary>
        ///备用字段
        /// </summary>
        public string qabk1 { get; set; }

        /// <summary>
        ///备用字段
        /// </summary>
        public string qabk2 { get; set; }

        /// <summary>
        ///备用字段
        /// </summary>
        public string qabk3 { get; set; }

        /// <summary>
        ///备用字段
        /// </summary>
        public string qabk4 { get; set; }

        /// <summary>
        ///备用字段
        /// </summary>
        public string qabk5 { get; set; }

        /// <summary>
        ///附件名称，可能多个逗号分格
        /// </summary>
        public string qattach { get; set; }

        /// <summary>
        /// 题干与题目之间是否换行展示 1为换行
        /// </summary>
        public int? postdetailflag { get; set; }

        /// <summary>
        /// 换行之后的题目数据
        /// </summary>
        public List<ContentLineEntity> qaitemlistline { get; set; }

        /// <summary>
        /// 获得试题的文本内容
        /// </summary>
        /// <returns></returns>
        public string GetContent()
        {
            // The first qamain entry picks the mode: qaflag 2 returns qadesc unchanged. An empty
            // qamain throws ArgumentOutOfRangeException and a null one throws
            // NullReferenceException.
            if (this.qamain[0].qaflag == 2)
            {
                return this.qadesc;
            }

            StringBuilder sContent = new StringBuilder();
            // Text parts are joined in list order, not sorted by qamainseq.
            List<QaContentEntity> lstContent = this.qamain.Where(q => q.qaflag == 1).ToList();
            foreach (QaContentEntity content in lstContent)
            {
                sContent.Append(content.qamaincont);
            }
            // Example: parts "a&nbsp;b" and "c\n" give "abc".
            return sContent.ToString().Replace("&nbsp;", "").Replace("\n", "");
        }

        /// <summary>
        /// Returns an empty string when there is no answer; otherwise it formats only the first
        /// answer.
        /// </summary>
        public string GetChoiseContent()
        {
            if (qans == null || qans.Count == 0)
            {
                return "";
            }
            return GetChoiseContent(qans[0].qaitemcont);
        }
        public string GetChoiseContent(string choise)
        {
            string choiseContent = string.Empty;
            // For a Decide question the answer is looked up as an option label (qachoose). The
            // option's text is returned, or an empty string when no option list exists or no label
            // matches.
            if (qatype == QuestionType.Decide)
            {
                if (qaitemlist != null)
                {
                    OptionsEntity option = qaitemlist.Where(op => op.qachoose == choise).FirstOrDefault();
                    if (option != null)
                    {
                        choiseContent = option.GetContent();
                    }
                }
                return choiseContent;
            }
            // For FillBank the answer holds one value per blank, separated by "#GAP#", with
            // "^SPACE^" markers removed first; each blank is numbered from 1. Example: "x#GAP#y"
            // gives "(1).x,(2).y". A null choise throws NullReferenceException here.
            if (qatype == QuestionType.FillBank)
            {
                string ch = string.Empty;
                int index = 0;
                string[] arrQaitemcont = choise.Replace("^SPACE^", "").Split(new string[] { "#GAP#" }, StringSplitOptions.None);
                foreach (var item in arrQaitemcont)
                {
                    ch += string.Format("({0}).{1},", index + 1, item);
                    index++;
                }
                // Only the final separator comma is removed, so commas ending the last blank's own
                // text stay: "a#GAP#b," gives "(1).a,(2).b,".
                return ch.Substring(0, ch.Length - 1);
            }

            // Every other type returns the answer as is, with only "&nbsp;" removed.
            choiseContent = choise;
            return choiseContent.Replace("&nbsp;", "");
        }
    }

    [Serializable]
    public class QaContentEntity
    {
        /// <summary>
        /// 试卷题目内容序列号
        /// </summary>
        public int qamainseq { get; set; }

        /// <summary>
        /// 试卷题目类型(1文本,2文件)
        /// </summary>
        public int qaflag { get; set; }

        /// <summary>
        /// 试卷题目类目
        /// </summary>
        public string qamaincont { get; set; }
    }


    /// <summary>
    /// 选项
    /// </summary>
    [Serializable]
    public class OptionsEntity
    {
        /// <summary>
        /// 选项编号
        /// </summary>
        public string qachoose { get; set; }
        /// <summary>
        /// Text and other parts of the option; only entries with qaflag 1 reach GetContent.
        /// </summary>
        public List<ContentEntity> qaitem { get; set; }
        /// <summary>
        /// 获得选项的文本内容
        /// </summary>
        /// <returns></returns>
        public string GetContent()
        {
            StringBuilder sContent = new StringBuilder();
            // Keeps the list order, not qaitemseq order, and skips parts whose qaflag is not 1; a
            // null qaitem throws.
            List<ContentEntity> ltsContent = this.qaitem.Where(q => q.qaflag == 1).ToList();
            foreach (ContentEntity content in ltsContent)
            {
                sContent.Append(content.qaitemcont);
            }
            return sContent.ToString();
        }
    }
    /// <summary>
    /// A single part of a question's details, answers or option text; the GetContent methods keep
    /// only parts with qaflag 1.
    /// </summary>
    [Serializable]
    public class ContentEntity
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int qaitemseq { get; set; }

        /// <summary>
        /// 内容类型
        /// </summary>
        public int qaflag { get; set; }

        /// <summary>
        /// 内容详情
        /// </summary>
        public string qaitemcont { get; set; }
    }

[Serializable]
    public class ContentLineEntity
    {
        public string qachoose { get; set; }
        public List<ContentLineSubEntity> qasubchoose { get; set; }
    }

    [Serializable]
    public class ContentLineSubEntity
    {
        public int qasubchoosenum { get; set; }

        public List<ContentEntity> qasubitem { get; set; }
    }


}
