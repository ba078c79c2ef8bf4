/*
 * Turns exam data into HTML and drops the result into HTML templates from the project resources by
 * replacing placeholder comments. The exam data comes either as entities or as JSON deserialized
 * into Tb7ExamEntity. The public entry points walk the exam from levels to sections to question
 * groups to single questions. They emit a heading for each section and hand each question to a
 * per-question renderer. These renderers share the same stem, option and matching-line markup but
 * differ in their wrappers, checked inputs and answer sections. Student answers reach the
 * renderers through the static stuans dictionary, which QuestionToHtml and ExamToHtml replace
 * before rendering, so every renderer reads whichever dictionary the latest of those two calls
 * left behind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using WelneZo.QuestionConvertLib.Properties;

namespace WelneZo.Datas
{
    /// <summary>
    /// Static helper with no instances; the only state is the static stuans field below, which is
    /// shared by every call into the class.
    /// </summary>
    public static class Tb7ExamHelper
    {
        /// <summary>
        /// 练习题布局
        /// </summary>
        public static string GetSingleQuesHtml(Tb7QuestionEntity question, bool isShowBorder = false, bool bPreview = false)
        {
            // Renders one standalone question in the practice layout and returns the whole
            // ExamViewTemplate1 page with the fragment in place of its placeholder. The input kind
            // is chosen from question.qatype itself, not from a passed-in type.
            StringBuilder sb = new StringBuilder();
            // Without a border the outer box gets an inline style that removes the border and
            // floats it left; with a border it relies only on the appsubject class.
            if (isShowBorder)
            {
                sb.Append("<div class=\"appsubject\">");
            }
            else
            {
                sb.Append("<div class=\"appsubject\" style=\"border: 0px;float: left;\">");
            }
            sb.Append("<div class=\"subjecttitle\" style=\"float: left;\">");
            sb.Append("<div>");
            // A null qamain skips the stem entirely, but the empty inner div is still written so
            // the markup stays balanced.
            if (question.qamain != null)
            {
                // Text parts (qaflag 1) are collected into this string and appended only after the
                // loop, so every image part (qaflag 2) lands before all of the stem text, whatever
                // their order in qamain; parts with any other flag are dropped.
                var stem = "&nbsp;&nbsp;&nbsp;";
                foreach (var richContentEntity in question.qamain)
                {
                    if (richContentEntity.qaflag == 1)
                    {
                        stem += richContentEntity.qamaincont;
                    }
                    else if (richContentEntity.qaflag == 2)
                    {
                        sb.Append(string.Format("<img src=\"{0}\" alt=\"图片\" />", richContentEntity.qamaincont));
                    }
                }
                sb.Append(stem);
            }
            sb.Append("</div>");
            // A non-null but empty qaitemlist still writes an empty ul; a null list writes
            // nothing.
            if (question.qaitemlist != null)
            {
                sb.Append("<ul>");
                foreach (var optionsEntity in question.qaitemlist)
                {
                    sb.Append("<li>");
                    // Only MultipleChoice gets checkboxes; every other code, including Judge and
                    // Fill, gets radio inputs whose value is the option letter qachoose.
                    if (question.qatype == (int)QuestionType.MultipleChoice)
                    {
                        // In this practice layout neither branch marks an option as checked; the
                        // bPreview and qans test only changes the whitespace inside the tag.
                        if (!bPreview && question.qans != null && question.qans.Count > 0)
                        {
                            sb.Append(string.Format("<input type=\"checkbox\" value=\"{0}\"/>", optionsEntity.qachoose));
                        }
                        else
                        {
                            sb.Append(string.Format("<input type=\"checkbox\" value=\"{0}\" />", optionsEntity.qachoose));
                        }
                    }
                    else
                    {
                        if (!bPreview && question.qans != null && question.qans.Count > 0)
                        {
                            sb.Append(string.Format("<input type=\"radio\" value=\"{0}\"/>", optionsEntity.qachoose));
                        }
                        else
                        {
                            sb.Append(string.Format("<input type=\"radio\" value=\"{0}\" />", optionsEntity.qachoose));
                        }
                    }
                    // The option letter is written as a prefix unless the first text part already
                    // starts with it. For example, letter "A" with the text " A. apple" gets no
                    // prefix, because TrimStart yields "A. apple" and IndexOf returns 0. The text
                    // "apple" gives "A.apple".
                    if (optionsEntity.qaitem != null && optionsEntity.qaitem.Count > 0)
                    {
                        for (int i = 0; i < optionsEntity.qaitem.Count; i++)
                        {
                            if (optionsEntity.qaitem[i].qaflag == 1)
                            {
                                if (i == 0)
                                {
                                    // This check looks only at the first part (i == 0); later text
                                    // parts are appended as they are, and a letter that appears
                                    // later in the text, such as "Banana" for letter "a", still
                                    // gets the prefix because its index is not 0.
                                    if (optionsEntity.qaitem[i].qaitemcont.TrimStart().IndexOf(optionsEntity.qachoose) != 0)
                                    {
                                        sb.Append(string.Format("{0}.", optionsEntity.qachoose));
                                    }
                                }
                                sb.Append(optionsEntity.qaitem[i].qaitemcont);
                            }
                            else if (optionsEntity.qaitem[i].qaflag == 2)
                            {
                                // An option that begins with an image always gets the letter
                                // prefix, since there is no text in which the letter could already
                                // appear.
                                if (i == 0)
                                {
                                    sb.Append(string.Format("{0}.", optionsEntity.qachoose));
                                }
                                sb.Append(string.Format("<img src=\"{0}\" alt=\"图片\" />", optionsEntity.qaitem[i].qaitemcont));
                            }
                        }
                    }
                    sb.Append("</li>");
                }
                sb.Append("</ul>");
            }
            // Matching-line questions render one li per line and one span per sub-choice. Every
            // text or image part is followed by eight non-breaking spaces, which keeps the columns
            // apart, and this list is written only when it is non-empty.
            if (question.qaitemlistline != null && question.qaitemlistline.Count > 0)
            {
                sb.Append("<ul>");
                foreach (var lineContentEntity in question.qaitemlistline)
                {
                    sb.Append("<li>");
                    // qasubchoose and each qasubitem are iterated without null checks, so a line
                    // lacking them throws here.
                    foreach (var lineSubChooseList in lineContentEntity.qasubchoose)
                    {
                        sb.Append("<span>");
                        foreach (var richContentEntity in lineSubChooseList.qasubitem)
                        {
                            if (richContentEntity.qaflag == 1)
                            {
                                sb.Append(richContentEntity.qaitemcont + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
                            }
                            else if (richContentEntity.qaflag == 2)
                            {
                                sb.Append(string.Format("<img src=\"{0}\" alt=\"图片\" />", richContentEntity.qaitemcont)
                                    + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
                            }
                        }
                        sb.Append("</span>");
                    }
                    sb.Append("</li>");
                }
                sb.Append("</ul>");
            }
            // These two closing tags end subjecttitle and appsubject respectively, matching the
            // opening order above.
            sb.Append("</div>");
            sb.Append("</div>");
            // String.Replace substitutes every occurrence of the placeholder; if the template
            // lacks it, the page comes back without the question.
            string template = Resource.ExamViewTemplate1;
            template = template.Replace("<!--QuesViewContent-->", sb.ToString());
            return template;
        }

        /// <summary>
        /// 试卷布局
        /// </summary>
        public static string GetItemHtml(string examJson, string questionNum)
        {
            // Deserializes the exam JSON and renders, in the practice layout, only the question
            // whose paqacloudnum equals questionNum, wrapped once in ExamViewTemplate1. Section
            // headings are still emitted for every section that has at least one group, even
            // sections that do not contain the match.
            StringBuilder sb = new StringBuilder();
            Tb7ExamEntity tb7Exam = null;
            // Any exception, such as malformed JSON or a null palevel or paqacont list, is
            // swallowed. The template is then filled with whatever HTML was built before the
            // failure, possibly nothing.
            try
            {
                JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
                tb7Exam = jsSerializer.Deserialize<Tb7ExamEntity>(examJson);
                if (tb7Exam != null)
                {
                    #region 题目显示
                    // The nesting is palevel, then pacont sections, then paqacont groups, then
                    // paqamaincont questions; only pacont is null-checked at this level.
                    foreach (var level in tb7Exam.palevel)
                    {
                        if (level.pacont != null)
                        {
                            foreach (var content in level.pacont)
                            {
                                // Sections with no groups produce no heading at all.
                                if (content.paqacont.Count > 0)
                                {
                                    //大题
                                    if (!string.IsNullOrEmpty(content.pamaincont))
                                    {
                                        sb.Append(string.Format("<h5>{0}</h5>", content.pamaincont));
                                    }

                                    //小题

                                    foreach (var paqacont in content.paqacont)
                                    {
                                        // Groups with a null or empty question list are skipped.
                                        if (paqacont.paqamaincont != null && paqacont.paqamaincont.Count >= 1)
                                        {
                                            // The group's paqamaintype decides the search
                                            // strategy: non-comprehensive groups are matched on
                                            // their first question only, and comprehensive groups
                                            // are matched on every sub-question.
                                            if (paqacont.paqamaintype != (int)QuestionType.Comprehensive)
                                            {
                                                // On a match, break leaves the loop over this
                                                // section's groups, so the remaining groups of the
                                                // same section are not searched, while later
                                                // sections still are and could add a second match.
                                                if (paqacont.paqamaincont[0].paqacloudnum == questionNum)
                                                {
                                                    // The internal overload returns a bare fragment
                                                    // without a template, so the page is wrapped only
                                                    // once below; the group's integer type code is cast
                                                    // straight to QuestionType.
                                                    sb.Append(GetSingleQuesHtml(paqacont.paqamaincont[0], (QuestionType)paqacont.paqamaintype, paqacont));
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                // Here break ends only the sub-question loop, so
                                                // later groups of the section keep being searched.
                                                foreach (var quesItem in paqacont.paqamaincont)
                                                {
                                                    if (quesItem.paqacloudnum == questionNum)
                                                    {
                                                        // The group title is written just before the matched
                                                        // sub-question, so a comprehensive question always
                                                        // appears with its shared title.
                                                        sb.Append(string.Format("<div>{0}</div>", paqacont.paqamaintitle));
                                                        sb.Append(GetSingleQuesHtml(quesItem, (QuestionType)paqacont.paqamaintype, paqacont));
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            catch
            {
            }
            // The same template is used whether or not anything matched; with no match, the
            // placeholder is replaced by an empty string.
            string template = Resource.ExamViewTemplate1;
            template = template.Replace("<!--QuesViewContent-->", sb.ToString());
            return template;
        }

        /// <summary>
        /// 得到试卷中的问题HTML
        /// </summary>
        /// <param name="quesType">试题类型</param>
        internal static string GetSingleQuesHtml(Tb7PaQuestionEntity paQuestionEntity, QuestionType quesType, Tb7PaGroupQuestionsEntity paqacont, bool isShowBorder = false, bool bPreview = false)
        {
            // Renders a paper question in the practice layout, the same as the public overload.
            // Differences: the input kind comes from quesType, the stem is numbered, and the
            // result is a bare fragment for the caller to wrap. The stuans lookup below requires
            // QuestionToHtml or ExamToHtml to have set a non-null dictionary, or the initial empty
            // one to still be in place.
            string strStuAns = string.Empty;
            //存在学生答案的话，就返回学生答案
            if (stuans.ContainsKey(paQuestionEntity.paqacloudnum))
            {
                strStuAns = stuans[paQuestionEntity.paqacloudnum];
            }
            StringBuilder sb = new StringBuilder();
            //试题外框统一加入<div class="subjecttitle">声明
            if (isShowBorder)
            {
                sb.Append("<div class=\"appsubject\">");
            }
            else
            {
                sb.Append("<div class=\"appsubject\" style=\"border: 0px;float: left;\">");
            }
            sb.Append("<div class=\"subjecttitle\" style=\"float: left;\">");
            sb.Append("<div>");
            // paqaitem is dereferenced without a check, so a question lacking it throws here and
            // the calling loop's catch decides what happens.
            if (paQuestionEntity.paqaitem.qamain != null)
            {
                // The stem starts with the group number and the question number. For example,
                // paqamainnum 3 and paqanum 2 give "3.2" followed by three non-breaking spaces and
                // then the concatenated text parts.
                var stem = paqacont.paqamainnum + "." + paQuestionEntity.paqanum + "&nbsp;&nbsp;&nbsp;";
                foreach (var richContentEntity in paQuestionEntity.paqaitem.qamain)
                {
                    if (richContentEntity.qaflag == 1)
                    {
                        stem += richContentEntity.qamaincont;
                    }
                    else if (richContentEntity.qaflag == 2)
                    {
                        sb.Append(string.Format("<img src=\"{0}\" alt=\"图片\" />", richContentEntity.qamaincont));
                    }
                }
                sb.Append(stem);
            }
            sb.Append("</div>");
            if (paQuestionEntity.paqaitem.qaitemlist != null)
            {
                sb.Append("<ul>");
                foreach (var optionsEntity in paQuestionEntity.paqaitem.qaitemlist)
                {
                    sb.Append("<li>");
                    // The type passed in by the caller wins over paqaitem.qatype, so a group's
                    // type code governs all of its questions here.
                    if (quesType == QuestionType.MultipleChoice)
                    {
                        if (!bPreview && paQuestionEntity.paqaitem.qans != null && paQuestionEntity.paqaitem.qans.Count > 0)
                        {
                            sb.Append(string.Format("<input type=\"checkbox\" value=\"{0}\"/>", optionsEntity.qachoose));
                        }
                        else
                        {
                            sb.Append(string.Format("<input type=\"checkbox\" value=\"{0}\" />", optionsEntity.qachoose));
                        }
                    }
                    else
                    {
                        if (!bPreview && paQuestionEntity.paqaitem.qans != null && paQuestionEntity.paqaitem.qans.Count > 0)
                        {
                            sb.Append(string.Format("<input type=\"radio\" value=\"{0}\"/>", optionsEntity.qachoose));
                        }
                        else
                        {
                            sb.Append(string.Format("<input type=\"radio\" value=\"{0}\" />", optionsEntity.qachoose));
                        }
                    }
                    if (optionsEntity.qaitem != null && optionsEntity.qaitem.Count > 0)
                    {
                        for (int i = 0; i < optionsEntity.qaitem.Count; i++)
                        {
                            if (optionsEntity.qaitem[i].qaflag == 1)
                            {
                                if (i == 0)
                                {
                                    if (optionsEntity.qaitem[i].qaitemcont.TrimStart().IndexOf(optionsEntity.qachoose) != 0)
                                    {
                                        sb.Append(string.Format("{0}.", optionsEntity.qachoose));
                                    }
                                }
                                sb.Append(optionsEntity.qaitem[i].qaitemcont);
                            }
                            else if (optionsEntity.qaitem[i].qaflag == 2)
                            {
                                if (i == 0)
                                {
                                    sb.Append(string.Format("{0}.", optionsEntity.qachoose));
                                }
                                sb.Append(string.Format("<img src=\"{0}\" alt=\"图片\" />", optionsEntity.qaitem[i].qaitemcont));
                            }
                        }
                    }
                    sb.Append("</li>");
                }
                sb.Append("</ul>");
            }
            // The matching-line block is identical to the public overload, including the trailing
            // spacing after each part.
            if (paQuestionEntity.paqaitem.qaitemlistline != null && paQuestionEntity.paqaitem.qaitemlistline.Count > 0)
            {
                sb.Append("<ul>");
                foreach (var lineContentEntity in paQuestionEntity.paqaitem.qaitemlistline)
                {
                    sb.Append("<li>");
                    foreach (var lineSubChooseList in lineContentEntity.qasubchoose)
                    {
                        sb.Append("<span>");
                        foreach (var richContentEntity in lineSubChooseList.qasubitem)
                        {
                            if (richContentEntity.qaflag == 1)
                            {
                                sb.Append(richContentEntity.qaitemcont + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
                            }
                            else if (richContentEntity.qaflag == 2)
                            {
                                sb.Append(string.Format("<img src=\"{0}\" alt=\"图片\" />", richContentEntity.qaitemcont)
                                    + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
                            }
                        }
                        sb.Append("</span>");
                    }
                    sb.Append("</li>");
                }
                sb.Append("</ul>");
            }
            sb.Append("</div>");
            sb.Append("</div>");
            // No template is applied here; the caller concatenates fragments and fills a template
            // once.
            return sb.ToString();
        }

        /// <summary>
        /// Student answers keyed by paqacloudnum. Because the field is static, it is shared by all
        /// calls and threads. It starts as an empty dictionary and is replaced by reference, not
        /// copied, in QuestionToHtml and ExamToHtml. Every per-question renderer reads it,
        /// including the preview path, which never sets it.
        /// </summary>
        private static Dictionary<string, string> stuans = new Dictionary<string, string>();
        /// <summary>
        /// 从json 转成html
        /// </summary>
        public static string QuestionToHtml(string examJson, Dictionary<string, string> ansdic, string questionid)
        {
            // The caller's dictionary is stored for the renderers; the rendered question shows the
            // student answer found under its paqacloudnum, or an empty answer when the key is
            // absent.
            stuans = ansdic;
            StringBuilder sb = new StringBuilder();
            Tb7ExamEntity tb7Exam = null;
            // Rendering failures are swallowed as in GetItemHtml, so the page may come back with
            // an empty or partial body but still with the exam name if deserialization succeeded.
            try
            {
                JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
                tb7Exam = jsSerializer.Deserialize<Tb7ExamEntity>(examJson);
                if (tb7Exam != null)
                {
                    #region 题目显示
                    foreach (var level in tb7Exam.palevel)
                    {
                        if (level.pacont != null)
                        {
                            foreach (var content in level.pacont)
                            {
                                if (content.paqacont.Count > 0)
                                {
                                    //大题
                                    if (!string.IsNullOrEmpty(content.pamaincont))
                                    {
                                        sb.Append(string.Format("<h5>{0}</h5>", content.pamaincont));
                                    }

                                    //小题
                                    foreach (var paqacont in content.paqacont)
                                    {
                                        // Only groups holding exactly one question are considered,
                                        // so a group with several sub-questions, such as a
                                        // comprehensive group, can never match questionid here.
                                        if (paqacont.paqamaincont != null && paqacont.paqamaincont.Count == 1)
                                        {
                                            // After a match, break leaves this section's group
                                            // loop; later sections are still scanned and their
                                            // headings still written.
                                            if (paqacont.paqamaincont[0].paqacloudnum == questionid)
                                            {
                                                // Uses the review layout from GetQuesHtml, which
                                                // adds pre-checked inputs, the student answer and
                                                // the correct answer.
                                                sb.Append(GetQuesHtml(paqacont.paqamaincont[0], (QuestionType)paqacont.paqamaintype, paqacont));
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            catch
            {
            }

            string template = Resource.ExamViewTemplate;
            template = template.Replace("<!--QuesViewContent-->", sb.ToString());
            // tb7Exam is assigned as soon as deserialization returns, so the exam name is filled
            // even when rendering later throws; it is empty only when deserialization failed or
            // yielded null.
            template = template.Replace("<!--examname-->", tb7Exam != null ? tb7Exam.paname : string.Empty);
            return template;
        }


        /// <summary>
        /// 从考试Jaons到 HTML，带分数和评语
        /// </summary>
        public static string ExamToHtml(string examJson, Dictionary<string, string> ansdic)
        {
            // Renders every question of the exam in the review layout, with the student answers
            // from ansdic and the correct answers, into ExamViewTemplate with the exam name.
            stuans = ansdic;
            StringBuilder sb = new StringBuilder();
            Tb7ExamEntity tb7Exam = null;
            try
            {
                // Unlike the other entry points, failures here are rethrown, so a malformed exam
                // reaches the caller instead of yielding a partial page.
                JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
                tb7Exam = jsSerializer.Deserialize<Tb7ExamEntity>(examJson);
                if (tb7Exam != null)
                {
                    #region 题目显示
                    foreach (var level in tb7Exam.palevel)
                    {
                        if (level.pacont != null)
                        {
                            foreach (var content in level.pacont)
                            {
                                if (content.paqacont.Count > 0)
                                {
                                    //大题
                                    if (!string.IsNullOrEmpty(content.pamaincont))
                                    {
                                        sb.Append(string.Format("<h5>{0}</h5>", content.pamaincont));
                                    }

                                    //小题
                                    foreach (var paqacont in content.paqacont)
                                    {
                                        // Groups with a null or empty question list produce
                                        // nothing, not even a title.
                                        if (paqacont.paqamaincont != null && paqacont.paqamaincont.Count >= 1)
                                        {
                                            // A comprehensive group gets its shared title once,
                                            // before its sub-questions.
                                            if (paqacont.paqamaintype == (int)QuestionType.Comprehensive)
                                            {
                                                sb.Append(string.Format("<div>{0}</div>", paqacont.paqamaintitle));
                                            }
                                            foreach (var quesItem in paqacont.paqamaincont)
                                            {
                                                // Every sub-question is rendered with the group's
                                                // type code rather than its own qatype, so
                                                // sub-questions of a Comprehensive group get radio
                                                // inputs. GetComprehensiveQuesHtml instead uses each
                                                // sub-question's own type.
                                                sb.Append(GetQuesHtml(quesItem, (QuestionType)paqacont.paqamaintype, paqacont));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            catch
            {
                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }

            // The placeholder is replaced first, then the exam name; both are plain string
            // replacements on the resource text.
            string template = Resource.ExamViewTemplate;
            template = template.Replace("<!--QuesViewContent-->", sb.ToString());
            template = template.Replace("<!--examname-->", tb7Exam != null ? tb7Exam.paname : string.Empty);
            return template;
        }

        /// <summary>
        /// 得到试卷中的问题HTML
        /// </summary>
        /// <param name="quesType">试题类型</param>
        internal static string GetQuesHtml(Tb7PaQuestionEntity paQuestionEntity, QuestionType quesType, Tb7PaGroupQuestionsEntity paqacont, bool isShowBorder = false, bool bPreview = false)
        {
            // Renders one question in the review layout. It shows the inputs pre-checked from the
            // student answer, the HTML-encoded student answer and, unless bPreview is set, the
            // correct answer. strStuAns stays empty when stuans has no entry for the question.
            string strStuAns = string.Empty;
            //存在学生答案的话，就返回学生答案
            if (stuans.ContainsKey(paQuestionEntity.paqacloudnum))
            {
                strStuAns = stuans[paQuestionEntity.paqacloudnum];
            }
            StringBuilder sb = new StringBuilder();
            //试题外框统一加入<div class="subjecttitle">声明
            if (isShowBorder)
            {
                sb.Append("<div class=\"appsubject\">");
            }
            else
            {
                // This layout has no float style, unlike the practice layout, so questions stack
                // vertically.
                sb.Append("<div class=\"appsubject\" style=\"border: 0px;\">");
            }
            // The stem is written straight into subjecttitle, without the inner div used by the
            // practice layout.
            sb.Append("<div class=\"subjecttitle\">");
            if (paQuestionEntity.paqaitem.qamain != null)
            {
                var stem = paqacont.paqamainnum + "." + paQuestionEntity.paqanum + "&nbsp;&nbsp;&nbsp;";
                foreach (var richContentEntity in paQuestionEntity.paqaitem.qamain)
                {
                    if (richContentEntity.qaflag == 1)
                    {
                        stem += richContentEntity.qamaincont;
                    }
                    else if (richContentEntity.qaflag == 2)
                    {
                        sb.Append(string.Format("<img src=\"{0}\" alt=\"图片\" />", richContentEntity.qamaincont));
                    }
                }
                sb.Append(stem);
            }
            // Options are built like the practice layout but may be checked from strStuAns, and
            // each option's text is wrapped in a span.
            if (paQuestionEntity.paqaitem.qaitemlist != null)
            {
                sb.Append("<ul>");
                foreach (var optionsEntity in paQuestionEntity.paqaitem.qaitemlist)
                {
                    sb.Append("<li>");
                    if (quesType == QuestionType.MultipleChoice)
                    {
                        if (!bPreview && paQuestionEntity.paqaitem.qans != null && paQuestionEntity.paqaitem.qans.Count > 0)
                        {
                            // A checkbox is checked when its letter occurs anywhere in the student
                            // answer. For example, the answer "AC" checks A and C but not B; the
                            // test runs only when not previewing and the question has
                            // correct-answer parts.
                            sb.Append(string.Format("<input type=\"checkbox\" value=\"{0}\" {1}/>", optionsEntity.qachoose, strStuAns.IndexOf(optionsEntity.qachoose) >= 0 ? "checked=\"checked\" " : string.Empty));
                        }
                        else
                        {
                            sb.Append(string.Format("<input type=\"checkbox\" value=\"{0}\" />", optionsEntity.qachoose));
                        }
                    }
                    else
                    {
                        if (!bPreview && paQuestionEntity.paqaitem.qans != null && paQuestionEntity.paqaitem.qans.Count > 0)
                        {
                            // A radio is checked only on exact equality: the answer "A" checks
                            // option A, while "A " or "a" checks none.
                            sb.Append(string.Format("<input type=\"radio\" value=\"{0}\" {1}/>", optionsEntity.qachoose, optionsEntity.qachoose == strStuAns ? "checked=\"checked\" " : string.Empty));
                        }
                        else
                        {
                            sb.Append(string.Format("<input type=\"radio\" value=\"{0}\" />", optionsEntity.qachoose));
                        }
                    }
                    // The span lets the option text be styled apart from its input.
                    sb.Append("<span>");
                    if (optionsEntity.qaitem != null && optionsEntity.qaitem.Count > 0)
                    {
                        for (int i = 0; i < optionsEntity.qaitem.Count; i++)
                        {
                            if (optionsEntity.qaitem[i].qaflag == 1)
                            {
                                if (i == 0)
                                {
                                    if (optionsEntity.qaitem[i].qaitemcont.TrimStart().IndexOf(optionsEntity.qachoose) != 0)
                                    {
                                        sb.Append(string.Format("{0}.", optionsEntity.qachoose));
                                    }
                                }
                                sb.Append(optionsEntity.qaitem[i].qaitemcont);
                            }
                            else if (optionsEntity.qaitem[i].qaflag == 2)
                            {
                                if (i == 0)
                                {
                                    sb.Append(string.Format("{0}.", optionsEntity.qachoose));
                                }
                                sb.Append(string.Format("<img src=\"{0}\" alt=\"图片\" />", optionsEntity.qaitem[i].qaitemcont));
                            }
                        }
                    }
                    sb.Append("</span>");
                    sb.Append("</li>");
                }
                sb.Append("</ul>");
            }
            if (paQuestionEntity.paqaitem.qaitemlistline != null && paQuestionEntity.paqaitem.qaitemlistline.Count > 0)
            {
                sb.Append("<ul>");
                foreach (var lineContentEntity in paQuestionEntity.paqaitem.qaitemlistline)
                {
                    sb.Append("<li>");
                    foreach (var lineSubChooseList in lineContentEntity.qasubchoose)
                    {
                        sb.Append("<span>");
                        foreach (var richContentEntity in lineSubChooseList.qasubitem)
                        {
                            if (richContentEntity.qaflag == 1)
                            {
                                sb.Append(richContentEntity.qaitemcont + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
                            }
                            else if (richContentEntity.qaflag == 2)
                            {
                                sb.Append(string.Format("<img src=\"{0}\" alt=\"图片\" />", richContentEntity.qaitemcont)
                                    + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
                            }
                        }
                        sb.Append("</span>");
                    }
                    sb.Append("</li>");
                }
                sb.Append("</ul>");
            }
            sb.Append("</div>");
            // Only the student answer is HTML-encoded, so any markup in it shows as literal text.
            // Stems, options and correct answers are inserted raw. The block appears even when the
            // answer is empty.
            sb.Append("<div class=\"appsubjectexplain appscore\"> <u>学生答案：</u><span>");
            sb.Append(WebUtility.HtmlEncode(strStuAns));
            sb.Append("</span></div>");
            // bPreview hides the correct answer; the callers in this file leave it at its default
            // false.
            if (!bPreview)
            {
                sb.Append("<div class=\"appsubjectexplain appanswer\"> <u>正确答案：</u><span>");
                if (paQuestionEntity.paqaitem.qans != null)
                {
                    // Answer parts are written back to back without separators; text parts that
                    // are empty or null are skipped, and image parts become img tags.
                    foreach (var richContentEntity in paQuestionEntity.paqaitem.qans)
                    {
                        if (richContentEntity.qaflag == 1)
                        {
                            if (!string.IsNullOrEmpty(richContentEntity.qaitemcont))
                            {
                                // For Fill questions the #GAP# markers between blanks become
                                // semicolons. For example, "red#GAP#blue" shows as "red;blue".
                                if (quesType == QuestionType.Fill)
                                {
                                    sb.Append(richContentEntity.qaitemcont.Replace("#GAP#", ";"));
                                }
                                else
                                {
                                    sb.Append(richContentEntity.qaitemcont);
                                }
                            }

                        }
                        else if (richContentEntity.qaflag == 2)
                        {
                            sb.Append(string.Format("<img src=\"{0}\" alt=\"图片\" />", richContentEntity.qaitemcont));
                        }
                    }
                }
                sb.Append("</span></div>");
            }

            // subjecttitle was closed before the answer blocks, so both answer sections sit inside
            // appsubject but below the question body.
            sb.Append("</div>");
            return sb.ToString();
        }
        /// <summary>
        /// 得到试卷中的问题点评HTML
        /// </summary>
        /// <param name="paGroupQuestionsEntity">试题</param>
        /// <param name="isShowBorder">是否显示试题边框</param>
        /// <param name="quesType">试题类型</param>
        internal static string GetComprehensiveQuesHtml(Tb7PaGroupQuestionsEntity paGroupQuestionsEntity, QuestionType quesType, bool isShowBorder = true)
        {
            // For a Comprehensive group, writes the group title and then each sub-question in the
            // review layout. For any other type, it renders only a group holding exactly one
            // question. A non-comprehensive group with zero or several questions yields an empty
            // string.
            StringBuilder sb = new StringBuilder();
            if (quesType == QuestionType.Comprehensive)
            {
                // The title is written even if the group has no sub-questions; a null paqamaincont
                // would throw in the loop below.
                sb.Append(string.Format("<div>{0}</div>", paGroupQuestionsEntity.paqamaintitle));
                foreach (var question in paGroupQuestionsEntity.paqamaincont)
                {
                    // Each sub-question uses its own type code, converted by parsing its numeric
                    // text. For example, qatype 20 becomes "20" and parses to MultipleChoice.
                    // Borders are on by default here.
                    sb.Append(GetQuesHtml(question, (QuestionType)Enum.Parse(typeof(QuestionType), question.paqaitem.qatype.ToString()), paGroupQuestionsEntity, isShowBorder));
                }
            }
            else if (paGroupQuestionsEntity.paqamaincont != null && paGroupQuestionsEntity.paqamaincont.Count == 1)
            {
                // The caller's quesType is used as is for the single question.
                sb.Append(GetQuesHtml(paGroupQuestionsEntity.paqamaincont[0], quesType, paGroupQuestionsEntity, isShowBorder));
            }
            // The result is a bare fragment; no template is applied.
            return sb.ToString();
        }

        /// <summary>
        /// 从考试Json到预览HTML
        /// </summary>
        public static string ExamToPreivew(string examJson)
        {
            // Renders every question as a non-interactive preview into ExamPreviewTemplate with
            // the exam name, without student or correct answer sections. It never sets stuans.
            StringBuilder sb = new StringBuilder();
            Tb7ExamEntity tb7Exam = null;
            // Failures are swallowed as in GetItemHtml, leaving a partial or empty body.
            try
            {
                JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
                tb7Exam = jsSerializer.Deserialize<Tb7ExamEntity>(examJson);
                if (tb7Exam != null)
                {
                    #region 题目显示
                    foreach (var level in tb7Exam.palevel)
                    {
                        if (level.pacont != null)
                        {
                            foreach (var content in level.pacont)
                            {
                                if (content.paqacont.Count > 0)
                                {
                                    //大题
                                    if (!string.IsNullOrEmpty(content.pamaincont))
                                    {
                                        sb.Append(string.Format("<h5>{0}</h5>", content.pamaincont));
                                    }

                                    //小题
                                    foreach (var paqacont in content.paqacont)
                                    {
                                        if (paqacont.paqamaincont != null && paqacont.paqamaincont.Count >= 1)
                                        {
                                            if (paqacont.paqamaintype == (int)QuestionType.Comprehensive)
                                            {
                                                sb.Append(string.Format("<div>{0}</div>", paqacont.paqamaintitle));
                                            }
                                            foreach (var quesItem in paqacont.paqamaincont)
                                            {
                                                // false turns the border off and true selects
                                                // preview mode, which disables every input.
                                                sb.Append(GetQuesHtmlPreview(quesItem, (QuestionType)paqacont.paqamaintype, paqacont, false, true));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            catch
            {
            }

            // A different resource template from the review page, filled with the same two
            // placeholders.
            string template = Resource.ExamPreviewTemplate;
            template = template.Replace("<!--QuesViewContent-->", sb.ToString());
            template = template.Replace("<!--examname-->", tb7Exam != null ? tb7Exam.paname : string.Empty);
            return template;
        }

        /// <summary>
        /// 得到试卷中的问题HTML
        /// </summary>
        /// <param name="quesType">试题类型</param>
        internal static string GetQuesHtmlPreview(Tb7PaQuestionEntity paQuestionEntity, QuestionType quesType, Tb7PaGroupQuestionsEntity paqacont, bool isShowBorder = false, bool bPreview = true)
        {
            //存在学生答案的话，就返回学生答案
            string strStuAns = "";
            // Same markup as GetQuesHtml without the answer sections. With the default bPreview
            // true, every input is disabled and none is checked, so the student answer looked up
            // here does not affect the output. It still reads stuans as left by the latest
            // QuestionToHtml or ExamToHtml call.
            if (stuans.ContainsKey(paQuestionEntity.paqacloudnum))
            {
                strStuAns = stuans[paQuestionEntity.paqacloudnum];
            }
            StringBuilder sb = new StringBuilder();
            //试题外框统一加入<div class="subjecttitle">声明
            if (isShowBorder)
            {
                sb.Append("<div class=\"appsubject\">");
            }
            else
            {
                sb.Append("<div class=\"appsubject\" style=\"border: 0px;\">");
            }
            // As in the review layout, there is no float and no inner div around the stem.
            sb.Append("<div class=\"subjecttitle\">");
            if (paQuestionEntity.paqaitem.qamain != null)
            {
                var stem = paqacont.paqamainnum + "." + paQuestionEntity.paqanum + "&nbsp;&nbsp;&nbsp;";
                foreach (var richContentEntity in paQuestionEntity.paqaitem.qamain)
                {
                    if (richContentEntity.qaflag == 1)
                    {
                        stem += richContentEntity.qamaincont;
                    }
                    else if (richContentEntity.qaflag == 2)
                    {
                        sb.Append(string.Format("<img src=\"{0}\" alt=\"图片\" />", richContentEntity.qamaincont));
                    }
                }
                sb.Append(stem);
            }
            if (paQuestionEntity.paqaitem.qaitemlist != null)
            {
                sb.Append("<ul>");
                foreach (var optionsEntity in paQuestionEntity.paqaitem.qaitemlist)
                {
                    sb.Append("<li>");
                    if (quesType == QuestionType.MultipleChoice)
                    {
                        if (!bPreview && paQuestionEntity.paqaitem.qans != null && paQuestionEntity.paqaitem.qans.Count > 0)
                        {
                            sb.Append(string.Format("<input type=\"checkbox\" value=\"{0}\" {1}/>", optionsEntity.qachoose, strStuAns.IndexOf(optionsEntity.qachoose) >= 0 ? "checked=\"checked\" " : string.Empty));
                        }
                        else
                        {
                            // The disabled attribute keeps preview checkboxes from being toggled,
                            // and the radio branch below does the same.
                            sb.Append(string.Format("<input type=\"checkbox\" value=\"{0}\" disabled/>", optionsEntity.qachoose));
                        }
                    }
                    else
                    {
                        if (!bPreview && paQuestionEntity.paqaitem.qans != null && paQuestionEntity.paqaitem.qans.Count > 0)
                        {
                            sb.Append(string.Format("<input type=\"radio\" value=\"{0}\" {1}/>", optionsEntity.qachoose, optionsEntity.qachoose == strStuAns ? "checked=\"checked\" " : string.Empty));
                        }
                        else
                        {
                            // The disabled branch is also taken outside preview when the question
                            // has no correct-answer parts.
                            sb.Append(string.Format("<input type=\"radio\" value=\"{0}\" disabled/>", optionsEntity.qachoose));
                        }
                    }
                    sb.Append("<span>");
                    if (optionsEntity.qaitem != null && optionsEntity.qaitem.Count > 0)
                    {
                        for (int i = 0; i < optionsEntity.qaitem.Count; i++)
                        {
                            if (optionsEntity.qaitem[i].qaflag == 1)
                            {
                                if (i == 0)
                                {
                                    if (optionsEntity.qaitem[i].qaitemcont.TrimStart().IndexOf(optionsEntity.qachoose) != 0)
                                    {
                                        sb.Append(string.Format("{0}.", optionsEntity.qachoose));
                                    }
                                }
                                sb.Append(optionsEntity.qaitem[i].qaitemcont);
                            }
                            else if (optionsEntity.qaitem[i].qaflag == 2)
                            {
                                if (i == 0)
                                {
                                    sb.Append(string.Format("{0}.", optionsEntity.qachoose));
                                }
                                sb.Append(string.Format("<img src=\"{0}\" alt=\"图片\" />", optionsEntity.qaitem[i].qaitemcont));
                            }
                        }
                    }
                    // The option text span mirrors the review layout, so both pages can share
                    // option styling.
                    sb.Append("</span>");
                    sb.Append("</li>");
                }
                sb.Append("</ul>");
            }
            if (paQuestionEntity.paqaitem.qaitemlistline != null && paQuestionEntity.paqaitem.qaitemlistline.Count > 0)
            {
                sb.Append("<ul>");
                foreach (var lineContentEntity in paQuestionEntity.paqaitem.qaitemlistline)
                {
                    sb.Append("<li>");
                    foreach (var lineSubChooseList in lineContentEntity.qasubchoose)
                    {
                        sb.Append("<span>");
                        foreach (var richContentEntity in lineSubChooseList.qasubitem)
                        {
                            if (richContentEntity.qaflag == 1)
                            {
                                sb.Append(richContentEntity.qaitemcont + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
                            }
                            else if (richContentEntity.qaflag == 2)
                            {
                                sb.Append(string.Format("<img src=\"{0}\" alt=\"图片\" />", richContentEntity.qaitemcont)
                                    + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
                            }
                        }
                        sb.Append("</span>");
                    }
                    sb.Append("</li>");
                }
                sb.Append("</ul>");
            }
            sb.Append("</div>");

            // This closes appsubject; there are no answer blocks between it and the subjecttitle
            // close above.
            sb.Append("</div>");
            return sb.ToString();
        }
    }

    /// <summary>
    /// Type codes compared with the integer qatype and paqamaintype values from the exam data
    /// through casts and Enum.Parse, so each member's number must match the codes in that data.
    /// </summary>
    internal enum QuestionType
    {
        /// <summary>
        /// 单选题
        /// </summary>
        SingleChoice = 10,
        /// <summary>
        /// 多项选择题
        /// </summary>
        MultipleChoice = 20,
        /// <summary>
        /// 判断题
        /// </summary>
        Judge = 30,
        /// <summary>
        /// 填空题
        /// </summary>
        Fill = 40,
        /// <summary>
        /// 连线匹配
        /// </summary>
        LineMatch = 60,
        /// <summary>
        /// 分类题
        /// </summary>
        Classification = 70,
        /// <summary>
        /// 简答题
        /// </summary>
        Subjective = 90,
        /// <summary>
        /// 综合题
        /// </summary>
        Comprehensive = 100,
        /// <summary>
        /// 主观附加题
        /// </summary>
        SubjectiveFill = 110
    }
}
