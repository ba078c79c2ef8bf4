/*
 * Walks a parsed exam paper, nested as levels, sections, question groups and items, to look up an
 * item's group type, answer key and score, and to grade a student's answer against that key. Items
 * are found either by their cloud number or by a "group number.item number" string.
 * ParserTestingJsonObject loads a paper from disk and returns default on any failure, so callers
 * must check the result before handing it to the other methods. The two HTML renderers build pages
 * from the same tree. Clear wipes the data directories and the database, and the single shared
 * instance holds no state of its own.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using ExamStatisServer.Objects.Model;
using ExamStatisServer.Request.Model;
using ExamStatisServer.Data;
using Newtonsoft.Json;
namespace ExamStatisServer.Utility
{
    /// <summary>
    /// Stateless helper reached only through Instance; the private constructor stops outside code
    /// from creating further copies.
    /// </summary>
    public class Common
    {
        /// <summary>
        /// Stays null until Instance is first read, and after that holds the one object that every
        /// caller shares.
        /// </summary>
        private static Common _instance;
        private Common() { }
        /// <summary>
        /// Creates the object on first access and returns the same object on every later access.
        /// </summary>
        public static Common Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Common();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 获取试题类型
        /// </summary>
        public int GetItemType(StudentExamintionContentNew examContent, string cloudnum)
        {
            // Stays 0 when no item carries the requested cloud number, so callers cannot tell a
            // missing item from a group whose type really is 0.
            int result = 0;
            // Descends palevel, then pacont, then paqacont, then paqamaincont; every lookup in
            // this class walks the tree in this same order.
            foreach (PaLevelEntity l in examContent.palevel)
            {
                foreach (PaContentEntity c in l.pacont)
                {
                    foreach (PaqaContentEntity qac in c.paqacont)
                    {
                        foreach (var ci in qac.paqamaincont)
                        {
                            if (ci.paqacloudnum == cloudnum)
                            {
                                // The type belongs to the enclosing group (qac), not to the item
                                // itself, so every item in a group reports the same value. The
                                // method returns at the first match in walk order.
                                return qac.paqamaintype;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 答案是否包含
        /// </summary>
        public bool ItemIsContains(StudentExamintionContentNew examContent, string cloudnum, string an)
        {
            // Once set to true the result is never reset, so any matching item whose key contains
            // the answer makes the method return true.
            bool result = false;
            foreach (PaLevelEntity l in examContent.palevel)
            {
                foreach (PaContentEntity c in l.pacont)
                {
                    foreach (PaqaContentEntity qac in c.paqacont)
                    {
                        foreach (var ci in qac.paqamaincont)
                        {
                            if (ci.paqacloudnum == cloudnum)
                            {
                                // This is a substring test on the first answer entry, so a key of
                                // "ABD" accepts "BD" and also an empty answer. A null answer
                                // throws ArgumentNullException, and an empty qans list throws on
                                // index 0.
                                if (ci.paqaitem.qans[0].qaitemcont.Contains(an) == false)
                                {
                                    // The break leaves only the innermost loop, so the walk goes
                                    // on through the remaining groups and sections.
                                    break;
                                }
                                else
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 答案是否正确
        /// </summary>
        public bool ItemIsRight(StudentExamintionContentNew examContent, string cloudnum, string an)
        {
            // Stays false unless some item with this cloud number has a key exactly equal to the
            // answer after trimming.
            bool result = false;
            foreach (PaLevelEntity l in examContent.palevel)
            {
                foreach (PaContentEntity c in l.pacont)
                {
                    foreach (PaqaContentEntity qac in c.paqacont)
                    {
                        foreach (var ci in qac.paqamaincont)
                        {
                            if (ci.paqacloudnum == cloudnum)
                            {
                                // Only for groups of type 60, a single trailing semicolon is
                                // dropped before the comparison, so "A;C;" is compared as "A;C". A
                                // second semicolon at the end, as in "A;;", would still leave one
                                // behind.
                                if (qac.paqamaintype == UQustionType.MultipleChoice && an.Length > 0 && an.Substring(an.Length - 1) == ";")
                                {
                                    an = an.Substring(0, an.Length - 1);
                                }
                                // This is an exact, case-sensitive string comparison with the
                                // first qans entry, so "a" does not match a key of "A".
                                if (ci.paqaitem.qans[0].qaitemcont != an)
                                {
                                    // This exits only the inner item loop. A later item with the
                                    // same cloud number can still set the result to true, but
                                    // nothing sets it back to false.
                                    break;
                                }
                                else
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        public string GetItemAns(StudentExamintionContentNew examContent, string cloudnum)
        {
            // Returned unchanged as an empty string when no item has this cloud number.
            string result = string.Empty;
            foreach (PaLevelEntity l in examContent.palevel)
            {
                foreach (PaContentEntity c in l.pacont)
                {
                    foreach (PaqaContentEntity qac in c.paqacont)
                    {
                        foreach (var ci in qac.paqamaincont)
                        {
                            if (ci.paqacloudnum == cloudnum)
                            {
                                // Returns the first entry of qans from the first matching item in
                                // walk order; an empty qans list throws here.
                                return ci.paqaitem.qans[0].qaitemcont;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Scores all or nothing. It returns the item's full qascore when the answer equals the key
        /// exactly, and 0 when it does not match or no item is found.
        /// </summary>
        public double GetItemScore(StudentExamintionContentNew examContent, string cloudnum, string an)
        {
            double result = 0;
            foreach (PaLevelEntity l in examContent.palevel)
            {
                foreach (PaContentEntity c in l.pacont)
                {
                    foreach (PaqaContentEntity qac in c.paqacont)
                    {
                        foreach (var ci in qac.paqamaincont)
                        {
                            if (ci.paqacloudnum == cloudnum)
                            {
                                // As in ItemIsRight, for a type 60 group a single trailing
                                // semicolon is dropped, so "A;C;" is scored against a key of "A;C".
                                if (qac.paqamaintype == UQustionType.MultipleChoice && an != null && an.Length > 0 && an.Substring(an.Length - 1) == ";")
                                {
                                    an = an.Substring(0, an.Length - 1);
                                }
                                if (ci.paqaitem.qans[0].qaitemcont != an)
                                {
                                    break;
                                }
                                else
                                {
                                    // A null qascore counts as "0". Any other value goes through
                                    // double.Parse with the current culture, so text that is not a
                                    // number throws FormatException, which is not caught here.
                                    result = double.Parse(ci.paqaitem.qascore == null ? "0" : ci.paqaitem.qascore);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the whole file as text and deserializes it with Json.NET into T.
        /// </summary>
        public T ParserTestingJsonObject<T>(string fileUrl)
        {
            try
            {
                // FileMode.Open makes a missing file throw, and that exception ends up in the
                // catch below.
                using (var sr = File.Open(fileUrl, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (var sd = new StreamReader(sr))
                    {
                        var str = sd.ReadToEnd();
                        sd.Close();
                        sr.Close();
                        // A file whose JSON is the literal null also yields null here without
                        // reaching the catch, so a null result can mean either outcome.
                        return JsonConvert.DeserializeObject<T>(str);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether IO or JSON, is logged twice, first with the path and then
                // with the exception message, and is never rethrown.
                LogerHelper.WriteLog(string.Format("解析试题Json错误, 请检查试题格式是否正确, path={0}", fileUrl));
                LogerHelper.WriteLog(ex.Message);
                // For reference types this returns null, which the tree-walking methods would
                // dereference without a check.
                return default(T);
            }
        }

        /// <summary>
        /// Builds the answered page. It shows the paper title and the HTML-encoded student name,
        /// then for each question the stem, the student's answer in parentheses, the options and a
        /// box with the correct answer.
        /// </summary>
        public string PaperJsonToHtmlContent(StudentExamintionContentNew paper, StudentExamintionAnswerNew anwser)
        {
            string studentNameLabel = "学生姓名:";
            string rightAnswerLabel = "正确答案:";
            // A fixed head with an inline style sheet. It opens the body and the div with id
            // "result", which the closing string below ends.
            var pageHead = "<html>\r\n"
                     + "                <head>\r\n"
                     + "                    <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\r\n"
                     + "                    <style>\r\n"
                     + "                       body {\r\n"
                     + "                            font-size: .85em;\r\n"
                     + "                            font-family: \"Trebuchet MS\", Verdana, Helvetica, Sans-Serif;\r\n"
                     + "                            margin: 0;\r\n"
                     + "                            padding: 0;\r\n"
                     + "                            color: #696969;\r\n"
                     + "                        }\r\n"
                     + "                        .bigbtnPrev {\r\n"
                     + "\t                        Z-INDEX: 100; POSITION: absolute; WIDTH: 35px; HEIGHT: 51px; TOP: 186px; CURSOR: pointer; LEFT: 30px\r\n"
                     + "                        }\r\n"
                     + "                        .bigbtnNext {\r\n"
                     + "\t                        Z-INDEX: 100; POSITION: absolute; WIDTH: 35px; HEIGHT: 51px; TOP: 186px; CURSOR: pointer; RIGHT: 30px\r\n"
                     + "                        }\r\n"
                     + "                        #big_play_prev {\r\n"
                     + "\t                        BACKGROUND-IMAGE: url(leftbig.png); WIDTH: 35px; DISPLAY: block; HEIGHT: 51px; _background: none; _filter: progid:DXImageTransform.Microsoft.AlphaImageLoader(sizingMethod=crop,src='leftbig.png')\r\n"
                     + "                        }\r\n"
                     + "                        #big_play_next {\r\n"
                     + "\t                        BACKGROUND-IMAGE: url(rightbig.png); WIDTH: 35px; DISPLAY: block; HEIGHT: 51px; _background: none; _filter: progid:DXImageTransform.Microsoft.AlphaImageLoader(sizingMethod=crop,src='rightbig.png')\r\n"
                     + "                        }\r\n"
                     + "                        IMG {\r\n"
                     + "\t                        BORDER-RIGHT-WIDTH: 0px; BORDER-TOP-WIDTH: 0px; BORDER-BOTTOM-WIDTH: 0px; VERTICAL-ALIGN: top; BORDER-LEFT-WIDTH: 0px\r\n"
                     + "                        }\r\n"
                     + "                        .picshow {\r\n"
                     + "\t                        BORDER-BOTTOM: #d9e0ea 1px solid; BORDER-LEFT: #d9e0ea 1px solid; MARGIN: 0px auto; WIDTH: 958px; HEIGHT: 620px; BORDER-TOP: #d9e0ea 1px solid; BORDER-RIGHT: #d9e0ea 1px solid\r\n"
                     + "                        }\r\n"
                     + "                        #picarea {\r\n"
                     + "\t                        MARGIN: 0px auto; WIDTH: 958px; BACKGROUND: #fff; HEIGHT: 620px\r\n"
                     + "                        }\r\n"
                     + "                        #bigpicarea {\r\n"
                     + "\t                        POSITION: relative; MARGIN: 0px auto; WIDTH: 774px; HEIGHT: 482px; OVERFLOW: hidden\r\n"
                     + "                        }\r\n"
                     + "                        .image {\r\n"
                     + "\t                        TEXT-ALIGN: center\r\n"
                     + "                        }\r\n"
                     + "                        .image IMG {\r\n"
                     + "\t                        BORDER-BOTTOM: #ececec 1px solid; BORDER-LEFT: #ececec 1px solid; MARGIN: 0px auto; BORDER-TOP: #ececec 1px solid; BORDER-RIGHT: #ececec 1px solid\r\n"
                     + "                        }\r\n"
                     + "                        #bigpicarea .word {\r\n"
                     + "\t                        TEXT-ALIGN: center; HEIGHT: 50px; COLOR: #333\r\n"
                     + "                        }\r\n"
                     + "                        #result\r\n"
                     + "                        {\r\n"
                     + "                            text-align: left;\r\n"
                     + "                        }\r\n"
                     + "                        #timelyteststyle\r\n"
                     + "                        {\r\n"
                     + "                            text-align: center;\r\n"
                     + "                            text-indent: -.12em;\r\n"
                     + "                            color: #663300;\r\n"
                     + "                            font: 160px 'Times New Roman' , Times, serif;\r\n"
                     + "                            font-weight: 900;\r\n"
                     + "                            display: block;\r\n"
                     + "                            margin: 0 auto;\r\n"
                     + "                            line-height: 1;\r\n"
                     + "                            width: 100%;\r\n"
                     + "                            text-shadow: #863027 .01em .01em 0, #863027 .02em .02em 0, #863027 .03em .03em 0, #863027 .04em .04em 0, #863027 .05em .05em 0, #863027 .06em .06em 0, #863027 .07em .07em 0, #863027 .08em .08em 0, #863027 .09em .09em 0, #863027 .1em .1em 0;\r\n"
                     + "                        }\r\n"
                     + "                        h1\r\n"
                     + "                        {\r\n"
                     + "                            font-size:40px;\r\n"
                     + "                            font-weight:bold;\r\n"
                     + "                            color: Black;\r\n"
                     + "                            text-align:center;\r\n"
                     + "                        }\r\n"
                     + "                        h2\r\n"
                     + "                        {\r\n"
                     + "                            font-size:20px;\r\n"
                     + "                            margin:0;\r\n"
                     + "                            text-align:right;\r\n"
                     + "                        }\r\n"
                     + "                        .title\r\n"
                     + "                        {\r\n"
                     + "                            background-color: #CCCCCC;\r\n"
                     + "                            font-family: \"黑体\";\r\n"
                     + "                            padding: 20px;\r\n"
                     + "                        }\r\n"
                     + "                        .paper\r\n"
                     + "                        {\r\n"
                     + "    \r\n"
                     + "                        }\r\n"
                     + "                        .main\r\n"
                     + "                        {\r\n"
                     + "                            list-style-type: none;\r\n"
                     + "                            margin:10px;\r\n"
                     + "                            padding:10px;\r\n"
                     + "                        }\r\n"
                     + "                        .mainitem\r\n"
                     + "                        {\r\n"
                     + "                            font-size: 25px;\r\n"
                     + "                            font-family: \"黑体\";\r\n"
                     + "                        }\r\n"
                     + "                        .questionitem\r\n"
                     + "                        {\r\n"
                     + "                            font-size: 20px;\r\n"
                     + "                            margin:10px 10px 10px 20px;\r\n"
                     + "                            padding:10px;\r\n"
                     + "                        }\r\n"
                     + "                        .option\r\n"
                     + "                        {\r\n"
                     + "                            list-style-type: none;\r\n"
                     + "                        }\r\n"
                     + "                        .rightanswer\r\n"
                     + "                        {\r\n"
                     + "                            border: thin solid #C0C0C0;\r\n"
                     + "                            float: left;\r\n"
                     + "                            width: auto;\r\n"
                     + "                            color: #FFFFFF;\r\n"
                     + "                            font-size: 15px;\r\n"
                     + "                            background-color: #990000;\r\n"
                     + "                        }\r\n"
                     + "                        .pic\r\n"
                     + "                        {\r\n"
                     + "                             cursor:pointer;\r\n"
                     + "                         }\r\n"
                     + "                    </style>\r\n"
                     + "                </head>\r\n"
                     + "                <body>\r\n"
                     + "                <div id=\"result\">";
            // Closes the result div, the body and the html element opened by the head string, so
            // these must be appended last.
            var pageTail = "</div></body></html>";
            StringBuilder sb = new StringBuilder();
            sb.Append(pageHead);
            // The paper name is inserted as raw HTML and only the student name is encoded; the
            // label string goes in front of the name.
            sb.AppendFormat("<div class=\"title\">\r\n"
                          + "                            <h1>{0}</h1>\r\n"
                          + "                            <h2>{1}{2}</h2>\r\n"
                          + "                         </div>", paper.paname, studentNameLabel, WebUtility.HtmlEncode(anwser.aname));
            sb.Append("<ul class=\"paper\">");
            // Only the first level is rendered, and an empty palevel list throws on index 0. Each
            // section becomes one list entry headed by its code and its content.
            foreach (var item in paper.palevel[0].pacont)
            {
                sb.Append("<li class=\"main\">");
                // The section code is printed here and is also the key used below to find the
                // student's answers for this section.
                sb.AppendFormat("<div class=\"mainitem\">{0}.&nbsp;{1}</div>", item.pamaincode, item.pamaincont);
                foreach (var qaitem in item.paqacont)
                {
                    foreach (var qc in qaitem.paqamaincont)
                    {
                        sb.Append("<div class=\"questionitem\">");
                        sb.Append("<div>");
                        sb.AppendFormat("{0}.", qc.paqanum);
                        // A question with a null or empty stem gets only its number. No answer,
                        // options or key box is written, but its wrapping divs are still closed.
                        if (qc.paqaitem.qamain != null && qc.paqaitem.qamain.Count > 0)
                        {
                            StringBuilder builder = new StringBuilder();
                            foreach (var temp in qc.paqaitem.qamain)
                            {
                                // A flag of 1 appends the piece as raw markup; any other flag
                                // treats the piece as an image URL.
                                if (temp.qaflag == 1)
                                    builder.Append(temp.qamaincont);
                                else
                                    builder.AppendFormat("<img src=\"{0}\"/>", temp.qamaincont);
                            }
                            sb.Append(builder.ToString());
                            bool find = false;
                            // Scans every answer section whose anmaincode equals this section's
                            // pamaincode, then every item inside it. Each match appends one pair
                            // of parentheses, so duplicate entries show more than once.
                            foreach (var ansitem in anwser.ans)
                            {
                                if (ansitem.anmaincode == item.pamaincode)
                                {
                                    foreach (var paqa in ansitem.anmainitem)
                                    {
                                        foreach (var answer in paqa.anpaqamainitem)
                                        {
                                            // The item counts only when its number equals the
                                            // question's number and is not null.
                                            if (answer.anpaqanum == qc.paqanum && answer.anpaqanum != null)
                                            {
                                                // An empty answer still counts as found and shows
                                                // two non-breaking spaces in the brackets. A
                                                // non-empty answer is HTML-encoded.
                                                if (answer.ancont == "")
                                                    sb.Append("(&nbsp;&nbsp;)");
                                                else
                                                    sb.AppendFormat("({0})", WebUtility.HtmlEncode(answer.ancont));
                                                find = true;
                                            }
                                        }
                                    }
                                }
                            }
                            // With no matching answer entry, empty brackets with plain spaces are
                            // written, so the question still has a visible blank.
                            if (!find)
                                sb.Append("(  )");
                            sb.Append("</div>");
                            // Questions of type QuestionType.Decide get no option list. Every
                            // other type gets an option list, and the list is empty when
                            // qaitemlist is null or empty.
                            if (qc.paqaitem.qatype != QuestionType.Decide)
                            {
                                sb.Append("<ul class=\"option\">");
                                if (qc.paqaitem.qaitemlist != null && qc.paqaitem.qaitemlist.Count > 0)
                                {
                                    foreach (var temp in qc.paqaitem.qaitemlist)
                                    {
                                        sb.Append("<li>");
                                        foreach (var cont in temp.qaitem)
                                        {
                                            if (cont.qaflag == 1)
                                                sb.Append(cont.qaitemcont);
                                            else
                                                sb.AppendFormat("<img src=\"{0}\" />", cont.qaitemcont);
                                        }
                                        sb.Append("</li>");
                                    }
                                }
                                sb.Append("</ul>");
                            }
                            // The key box comes from GetChoiseContent on the question entity and
                            // is written for every question that has a stem.
                            sb.Append("<div class=\"rightanswer\">");
                            sb.Append(rightAnswerLabel);
                            var ans = qc.paqaitem.GetChoiseContent();
                            sb.Append("(" + ans + ")");
                            sb.Append("</div>");
                        }
                        sb.Append("</div>");
                    }
                }
                // The line break separates one section's questions from the next section's
                // heading.
                sb.Append("<br />");
                sb.Append("</li>");
            }
            sb.Append("</ul>");
            sb.Append(pageTail);
            return sb.ToString();
        }

        /// <summary>
        /// Builds the blank page. It shows the paper name, then across every level each section
        /// heading followed by its questions, with no answers or keys and nothing HTML-encoded.
        /// </summary>
        public string PaperJsonToHtmlContent(StudentExamintionContentNew pe)
        {
            string html = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /></head><body>";
            // Unlike the answered page, this overload walks all levels, not only the first.
            html += "<center><b><h1>" + pe.paname + "</h1></b></center>";
            foreach (var item in pe.palevel)
            {
                foreach (var ie in item.pacont)
                {
                    html += "<p><b><h2>" + ie.pamaincont + "</h2></b></p>";
                    foreach (var qaitem in ie.paqacont)
                    {
                        foreach (var qc in qaitem.paqamaincont)
                        {
                            // Each item is rendered from its question entity and its number; the
                            // group itself adds no markup.
                            html += QuestionEntityToHtmlContent(qc.paqaitem, qc.paqanum);
                        }
                    }
                }
            }
            html += "</body></html>";
            return html;
        }

        /// <summary>
        /// Renders one question as paragraphs: the number followed by "、" and the stem, then each
        /// option in its own paragraph.
        /// </summary>
        private static string QuestionEntityToHtmlContent(QuestionEntity qe, int paqanum)
        {
            string html = "";
            // The number comes from the caller, so on the page item 3 appears as "3、".
            html += "<p>&nbsp;&nbsp;&nbsp;" + paqanum + "、";
            if (qe.qamain != null)
            {
                string v = string.Empty;
                foreach (QaContentEntity qa in qe.qamain)
                {
                    // A null piece renders as nothing for text, or as an image with an empty src
                    // for any other flag.
                    string vc = qa.qamaincont ?? "";
                    if (qa.qaflag == 1)
                    {
                        v += vc;
                    }
                    else
                    {
                        v += "<img src=\"" + vc + "\"/>";
                    }
                }
                html += v.ToString();
            }
            html += "</p>";
            // A null option list writes only the stem paragraph; an option's qaitem list is
            // assumed not to be null.
            if (qe.qaitemlist != null)
            {
                foreach (OptionsEntity item in qe.qaitemlist)
                {
                    html += "<p>&nbsp;&nbsp;&nbsp;";
                    foreach (ContentEntity ce in item.qaitem)
                    {
                        string vc = ce.qaitemcont ?? "";
                        if (ce.qaflag == 1)
                        {
                            html += vc;
                        }
                        else
                        {
                            html += "<img src=\"" + vc + "\"/>";
                        }
                    }
                    html += "</p>";
                }
            }
            return html;
        }

        /// <summary>
        /// Removes the Answer, Exam and htmlfiles folders under the data directory, with everything
        /// inside them, and then clears the database.
        /// </summary>
        public void Clear()
        {
            try
            {
                // Each folder is deleted only if it exists, so calling Clear twice in a row is
                // harmless.
                string answerPath = Path.Combine(Config.Instance.DataDir, "Answer");
                if (Directory.Exists(answerPath))
                {
                    Directory.Delete(answerPath, true);
                }
                string examPath = Path.Combine(Config.Instance.DataDir, "Exam");
                if (Directory.Exists(examPath))
                {
                    Directory.Delete(examPath, true);
                }
                string htmlfilesPath = Path.Combine(Config.Instance.DataDir, "htmlfiles");
                if (Directory.Exists(htmlfilesPath))
                {
                    Directory.Delete(htmlfilesPath, true);
                }
                // The database is cleared only after all three deletes succeed. If one delete
                // throws, the remaining folders and the database are left as they are.
                using (var db = new DataContext())
                {
                    db.Clear();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with their message and swallowed, so callers get no sign of a
                // partial clear.
                LogerHelper.WriteLog("删除历史文件出错:" + ex.Message);
            }
        }

        /// <summary>
        /// Finds the cloud number of the item whose key matches itemnum, or returns an empty
        /// string.
        /// </summary>
        public string GetQuestionidByItemnum(StudentExamintionContentNew examContent, string itemnum)
        {
            string result = string.Empty;
            using (var dc = new DataContext())
            {
                foreach (PaLevelEntity l in examContent.palevel)
                {
                    foreach (PaContentEntity c in l.pacont)
                    {
                        foreach (PaqaContentEntity qac in c.paqacont)
                        {
                            foreach (var qaitem in qac.paqamaincont)
                            {
                                // The key joins the group number and the item number with a dot: a
                                // group with paqamainnum 2 and an item with paqanum 3 matches
                                // "2.3".
                                if (qac.paqamainnum + "." + qaitem.paqanum == itemnum)
                                {
                                    // The break ends only the item loop and the walk goes on, so
                                    // if several items match, the cloud number of the last one is
                                    // returned.
                                    result = qaitem.paqacloudnum;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Uses the same "group.item" key to return an answer key instead of a cloud number.
        /// </summary>
        public string GetItemAnswer(StudentExamintionContentNew examContent, string itemnum)
        {
            string result = string.Empty;
            foreach (PaLevelEntity l in examContent.palevel)
            {
                foreach (PaContentEntity c in l.pacont)
                {
                    foreach (PaqaContentEntity qac in c.paqacont)
                    {
                        foreach (var qaitem in qac.paqamaincont)
                        {
                            if (qac.paqamainnum + "." + qaitem.paqanum == itemnum)
                            {
                                // Takes the first qans entry; as above, the last match in walk
                                // order wins and an empty qans list throws.
                                result = qaitem.paqaitem.qans[0].qaitemcont;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}
