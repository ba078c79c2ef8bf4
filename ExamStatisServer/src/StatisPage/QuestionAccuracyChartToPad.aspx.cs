/*
 * Serves a page that charts the answer statistics for one question of Config.Instance's current
 * lesson and paper, and lists the students behind each bar. Page_Load routes on the oper
 * parameter. loaddata counts answers and writes a key/color/item string, getstulist writes the
 * matching students as JSON, and both end the response. A request that carries an id and gets past
 * the switch also renders the question HTML into divsubject. Each path reads the newest ExamData
 * row for the lesson and paper and parses its paper file. The current item number and the
 * answer-reveal flag live in session state, so btnShowAnswer_Click changes how later loaddata
 * requests color the chart.
 */
namespace ExamStatisServer.StatisPage
{
	using ExamStatisServer.Data;
	using ExamStatisServer.Data.Model;
	using ExamStatisServer.Data.Object;
	using ExamStatisServer.Objects.Model;
	using ExamStatisServer.Utility;
	using Newtonsoft.Json;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Text;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using WelneZo.Datas;
	using OptionsEntity = ExamStatisServer.Objects.Model.OptionsEntity;
	using Resources;

    public partial class QuestionAccuracyChartToPad : System.Web.UI.Page
    {
        #region 全局变量
        /// <summary>
        /// Localized texts filled in InitializeCulture, which ASP.NET runs before Load, so
        /// Page_Load can compare the choose parameter with them and LoadData can use them as chart
        /// keys.
        /// </summary>
        public String noLessonDataText = String.Empty;
        public String noPaperDataText = String.Empty;
        public String noQuestionContentText = String.Empty;
        public String noAnswerText = String.Empty;
        public String answerStatisticsText = String.Empty;
        public String rightText = String.Empty;
        public String wrongText = String.Empty;
        public String unansweredText = String.Empty;
        /// <summary>
        /// Static only in syntax: the value lives in the caller's session, so each user has their
        /// own current item, and an empty string stands for unset.
        /// </summary>
        private static string ItemID
        {
            get { object v = HttpContext.Current.Session["QuestionAccuracyChartToPad.ItemID"]; return v == null ? string.Empty : (string)v; }
            set { HttpContext.Current.Session["QuestionAccuracyChartToPad.ItemID"] = value; }
        }
        /// <summary>
        /// Session flag set by the show-answer button; while true, LoadData colors the correct bars
        /// green instead of red.
        /// </summary>
        private static bool isShowAnswer
        {
            get { object v = HttpContext.Current.Session["QuestionAccuracyChartToPad.isShowAnswer"]; return v != null && (bool)v; }
            set { HttpContext.Current.Session["QuestionAccuracyChartToPad.isShowAnswer"] = value; }
        }
        /// <summary>
        /// Item types whose chart bars are colored per option by checking each option key against
        /// the paper's answer, rather than by the right/wrong key.
        /// </summary>
        private static readonly int[] AnswerOptionTypes = { 10, 20, 30 };
        #endregion
        #region 生成页面语言
        protected override void InitializeCulture()
        {
            base.InitializeCulture();
            noLessonDataText = Resources.Resource.String8;   //没有该课程的数据
            noPaperDataText = Resources.Resource.String10; //没有该试卷的数据
            noQuestionContentText = Resources.Resource.String9;   //没有题目内容
            noAnswerText = Resources.Resource.String12; //没有答案
            answerStatisticsText = Resources.Resource.String25; //答题统计
            rightText = Resources.Resource.String26; //正确
            wrongText = Resources.Resource.String27; //错误
            unansweredText = Resources.Resource.String11; //未作答
        }
        #endregion
        #region 页面加载事件
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The item number, such as "1.2" (main number, dot, question number), is read from
                // Request here, while the other parameters go through CustomResponse.
                string itemid = Request["id"];
                string lk = CustomResponse.GetResponse("lc");
                string cl = CustomResponse.GetResponse("cl");
                string oper = CustomResponse.GetResponse("oper");//获取操作参数

                string cd = CustomResponse.GetResponse("cd");
                string id = CustomResponse.GetResponse("id");
                string choose = CustomResponse.GetResponse("choose");
                // Switching to a different item hides the answer again, so a reveal never carries
                // over to the next question.
                if (itemid != QuestionAccuracyChartToPad.ItemID)
                {
                    isShowAnswer = false;
                }
                switch (oper)
                {
                    // ItemID is stored before LoadData, so a later show-answer click applies to
                    // this item.
                    case "loaddata"://正确率统计----加载图形
                        QuestionAccuracyChartToPad.ItemID = itemid;
                        LoadData(Page.Response, itemid, isShowAnswer);
                        break;
                    case "getstulist":
                        GetStuList(Page.Response, choose, id);
                        break;
                    default:
                        break;
                }
                #region 获取题目信息
                // Response.End in either branch above throws ThreadAbortException, so this only
                // runs for plain page requests or when LoadData found no matching item and
                // returned without ending.
                if (Request["id"] != null)
                {
                    LoadItemInfo(itemid);
                }
                #endregion
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogerHelper.WriteLog(ex.ToString());
            }
        }

        private void LoadItemInfo(string itemID)
        {
            // The newest exam by time is used; its paper maps the item number to a question id,
            // which selects the HTML fragment shown in divsubject.
            Session["itemid"] = itemID;
            using (DataContext dal = new DataContext())
            {
                ExamData exam = dal.ExamData.Where(e => e.lessonid == Config.Instance.CurrentLessionId && e.paperid == Config.Instance.CurrentPaperId).OrderByDescending(e => e.time).FirstOrDefault();
                StudentExamintionContentNew paper = Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(exam.exampath);
                string json = JsonCache.ReadFile(exam.exampath);
                string html = Tb7ExamHelper.GetItemHtml(json, Common.Instance.GetQuestionidByItemnum(paper, itemID));
                divsubject.InnerHtml = html;
            }
        }

        /// <summary>
        /// Writes a JSON array of StudentInfo for one item (id is the "main.question" number)
        /// filtered by choose: an option letter, the right text, the wrong text or the unanswered
        /// text.
        /// </summary>
        private void GetStuList(HttpResponse response, string choose, string id)
        {
            List<StudentInfo> result = new List<StudentInfo>();
            using (DataContext dal = new DataContext())
            {
                List<ItemData> itemstu = dal.ItemData.Where(data => data.lessionid == Config.Instance.CurrentLessionId && data.paperid == Config.Instance.CurrentPaperId).ToList();
                StudentExamintionContentNew paper = null;
                //查找题目类型————用于计算作答完成
                int iType = 0;
                string cloudnum = string.Empty;
                ExamData exam = dal.ExamData.Where(ex => ex.lessonid == Config.Instance.CurrentLessionId && ex.paperid == Config.Instance.CurrentPaperId).OrderByDescending(ex => ex.time).FirstOrDefault();
                if (exam != null)
                {
                    paper = Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(exam.exampath);
                    //首先找到题目类型————用于计算作答完成
                    if (paper != null)
                    {
                        // cloudnum stays empty when no exam or paper is found, in which case the
                        // type lookup is skipped and iType stays 0.
                        cloudnum = Common.Instance.GetQuestionidByItemnum(paper, id);
                    }
                }
                if (choose != unansweredText)
                {
                    if (exam != null && paper != null)
                    {
                        iType = Common.Instance.GetItemType(paper, cloudnum);
                    }
                    List<ItemData> chooseList = new List<ItemData>();
                    foreach (ItemData data in itemstu)
                    {
                        string itemnum = data.papermainnum + "." + data.paperquestionnum;
                        //iType为多选题——判断选项字符是否有包含的情况
                        if (iType == (int)ExamType.EnumMultiChoiceTems || iType == (int)ExamType.EnumMultiPleaseChoiceItems || iType == (int)ExamType.EnumJudgeExam ||iType == (int)ExamType.EnumMatchingItems )
                        {
                            // For these types, membership depends on the score GetItemScore gives
                            // the submitted option: above zero counts as right, zero or below as
                            // wrong.
                            if (choose == rightText)
                            {//如果选择完成统计————正确的统计进来，错误排除
                                if (itemnum == id && Common.Instance.GetItemScore(paper, cloudnum, data.paperoption) > 0)
                                {
                                    chooseList.Add(data);
                                }
                            }
                            else if (choose == wrongText)
                            {//如果选择完成统计————错误的统计进来，正确排除
                                if (itemnum == id && Common.Instance.GetItemScore(paper, cloudnum, data.paperoption) <= 0)
                                {
                                    chooseList.Add(data);
                                }
                            }
                        }
                        // Also runs for every type: an option letter matches any submission
                        // containing it, so with choose "A" a submitted "AB" is listed under A as
                        // well.
                        if (itemnum == id && data.paperoption.Contains(choose))
                        {
                            chooseList.Add(data);
                        }
                    }
                    foreach (ItemData ic in chooseList)
                    {
                        // Stored time is in milliseconds and is sent as seconds to two decimals,
                        // e.g. 1500 becomes "1.5" and 12340 becomes "12.34".
                        double ftime = Math.Round(ic.time / 1000d,2);
                        string time = ftime.ToString();
                        result.Add(new StudentInfo { stuname = ic.studentname, time = time, lessionid = Config.Instance.CurrentLessionId, studentid = ic.studentid, paperid = Config.Instance.CurrentPaperId, questionid = cloudnum });   
                    }
                }
                else
                {//如果选择完成统计————未作答情况
                    // Unanswered means enrolled in this lesson and paper with no ItemData row for
                    // this question id; those students get a time of "0".
                    List<ItemData> answerList = dal.ItemData.Where(d => d.paperid == Config.Instance.CurrentPaperId && d.lessionid == Config.Instance.CurrentLessionId && d.paperquestionid == cloudnum).ToList();
                    List<Students> studentList = dal.Students.Where(s => s.lessonid == Config.Instance.CurrentLessionId && s.paperid == Config.Instance.CurrentPaperId).ToList();
                    List<Students> list_unanswer = (from stu in studentList
                                                   let d = from item in answerList
                                                           where stu.studentid == item.studentid
                                                           select item
                                                   where d.Any() == false
                                                   select stu).ToList();
                    foreach (Students item in list_unanswer)
                    {
                        string time = "0";
                        result.Add(new StudentInfo { stuname = item.studentname, time = time, lessionid = Config.Instance.CurrentLessionId, studentid = item.studentid, paperid = Config.Instance.CurrentPaperId, questionid = cloudnum });   
                    }                     
                }
            }
            // Response.End throws ThreadAbortException, which Page_Load rethrows, so nothing after
            // this call in the request runs.
            response.Write(JsonConvert.SerializeObject(result));
            response.End();
        }

        /// <summary>
        /// The isShowAnswer parameter shadows the static session property; Page_Load passes the
        /// session value in.
        /// </summary>
        private void LoadData(HttpResponse response, string itemID, bool isShowAnswer = false)
        {
            using (DataContext context = new DataContext())
            {
                List<ExamItemInfo> examItemInfoList = new List<ExamItemInfo>();

                #region 获取当前课程下的试卷，拿到所有的item题
                StudentExamintionContentNew paper = null;
                ExamData exam = context.ExamData.Where(e => e.lessonid == Config.Instance.CurrentLessionId && e.paperid == Config.Instance.CurrentPaperId).OrderByDescending(e => e.time).FirstOrDefault();
                if (exam != null)
                {
                    paper = Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(exam.exampath);
                    if (paper != null)
                    {
                        // Flattens the paper's nested levels into one list, one entry per
                        // question, keyed later by paqamainnum + "." + paqanum.
                        foreach (PaLevelEntity paL in paper.palevel)
                        {
                            foreach (PaContentEntity pacont in paL.pacont)
                            {
                                foreach (PaqaContentEntity paqa in pacont.paqacont)
                                {
                                    foreach (PaqaMainContentEntity paqamain in paqa.paqamaincont)
                                    {
                                        ExamItemInfo exIteminfo = new ExamItemInfo();
                                        exIteminfo.paperid = paper.pauuid;
                                        exIteminfo.papermainnum = paqa.paqamainnum;
                                        exIteminfo.paperquestionnum = paqamain.paqanum;
                                        exIteminfo.paperquestionid = paqamain.paqacloudnum;
                                        // Only the first qans entry is kept as the answer used for
                                        // right/wrong counting below.
                                        exIteminfo.qans = paqamain.paqaitem.qans[0].qaitemcont;
                                        exIteminfo.type = paqa.paqamaintype;
                                        exIteminfo.qaitemlist = new List<OptionsEntity>();
                                        exIteminfo.qaitemlist = paqamain.paqaitem.qaitemlist;
                                        examItemInfoList.Add(exIteminfo);
                                    }
                                }
                            }
                        }
                    }

                }
                #endregion
                ExamItemInfo currentItem = examItemInfoList.Where(
                    item => (item.papermainnum + "." + item.paperquestionnum) == itemID).FirstOrDefault();
                // An unknown item number writes nothing and does not end the response.
                if (currentItem == null)
                    return;
                Dictionary<string, int> itemDic = new Dictionary<string, int>();
                if (currentItem.type == (int)ExamType.EnumMultiChoiceTems || (currentItem.type == (int)ExamType.EnumMultiPleaseChoiceItems 
                    || currentItem.type == (int)ExamType.EnumJudgeExam || currentItem.type == (int)ExamType.EnumMatchingItems))
                {
                    // Right means the stored option equals qans exactly and wrong means any other
                    // option, so for answer "AB" a submitted "BA" counts as wrong.
                    int nRightCount = context.ItemData.Where(d => d.paperid == Config.Instance.CurrentPaperId && d.lessionid == Config.Instance.CurrentLessionId && d.paperquestionid == currentItem.paperquestionid && d.paperoption == currentItem.qans).Count();
                    itemDic.Add(rightText, nRightCount);
                    int nErrorCount = context.ItemData.Where(d => d.paperid == Config.Instance.CurrentPaperId && d.lessionid == Config.Instance.CurrentLessionId && d.paperquestionid == currentItem.paperquestionid && d.paperoption != currentItem.qans).Count();
                    itemDic.Add(wrongText, nErrorCount);
                    List<ItemData> itemstu = context.ItemData.Where(d => d.paperid == Config.Instance.CurrentPaperId && d.lessionid == Config.Instance.CurrentLessionId && d.paperquestionid == currentItem.paperquestionid).ToList();
                    List<Students> studentList = context.Students.Where(s => s.lessonid == Config.Instance.CurrentLessionId && s.paperid == Config.Instance.CurrentPaperId).ToList();
                    // Students with no row for this question id; each row counts once above, so
                    // right + wrong + unanswered covers all enrolled students only if each student
                    // has at most one row.
                    List<Students> unAnswerStuList = (from stu in studentList
                                                   let d = from item in itemstu
                                                           where stu.studentid == item.studentid
                                                           select item
                                                   where d.Any() == false
                                                   select stu).ToList();
                    itemDic.Add(unansweredText, unAnswerStuList.Count);
                }
                else
                {
                    foreach (OptionsEntity opEntity in currentItem.qaitemlist)
                    {
                        // Counts use Contains, so one multi-letter submission adds to several
                        // options, e.g. "AC" increments both A and C.
                        int count = context.ItemData.Where(d => d.paperid == Config.Instance.CurrentPaperId && d.lessionid == Config.Instance.CurrentLessionId && d.paperquestionid == currentItem.paperquestionid && d.paperoption.Contains(opEntity.qachoose)).Count();
                        // Dictionary.Add throws on a duplicate key, so two options with the same
                        // qachoose, or one equal to the unanswered text, fail the request.
                        itemDic.Add(opEntity.qachoose, count);
                    }
                    List<ItemData> itemstu = context.ItemData.Where(d => d.paperid == Config.Instance.CurrentPaperId && d.lessionid == Config.Instance.CurrentLessionId && d.paperquestionid == currentItem.paperquestionid).ToList();
                    List<Students> studentList = context.Students.Where(s => s.lessonid == Config.Instance.CurrentLessionId && s.paperid == Config.Instance.CurrentPaperId).ToList();
                    List<Students> unAnswerStuList = (from stu in studentList
                                                   let d = from item in itemstu
                                                           where stu.studentid == item.studentid
                                                           select item
                                                   where d.Any() == false
                                                   select stu).ToList();
                    itemDic.Add(unansweredText, unAnswerStuList.Count);

                }
                String jsonValue = String.Empty;
                StringBuilder keys = new StringBuilder();
                StringBuilder colors = new StringBuilder();
                keys.Append("[");
                colors.Append("[");
                // index counts the pairs written so far, so a comma goes between entries but not
                // after the last.
                int index = 1;
                foreach (KeyValuePair<string, int> valuePair in itemDic)
                {
                    keys.Append("'");
                    keys.Append(valuePair.Key);
                    keys.Append("'");

                    if (AnswerOptionTypes.Contains(currentItem.type))
                    {
                        bool isRightAnswer = Common.Instance.ItemIsContains(paper, currentItem.paperquestionid, valuePair.Key);
                        // A bar turns green only when its key is part of the correct answer and
                        // the answer has been revealed; before that every bar is red.
                        if (isRightAnswer == true && isShowAnswer != false)
                        {
                            colors.Append(string.Format("'{0}-{1}'", valuePair.Value, "green"));
                        }
                        else
                        {
                            colors.Append(string.Format("'{0}-{1}'", valuePair.Value, "red"));
                        }

                    }
                    else
                    {
                        // For right/wrong items only the right bar can be green; the wrong and
                        // unanswered bars stay red.
                        if (valuePair.Key == rightText && isShowAnswer != false)
                        {
                            colors.Append(string.Format("'{0}-{1}'", valuePair.Value, "green"));
                        }
                        else
                        {
                            colors.Append(string.Format("'{0}-{1}'", valuePair.Value, "red"));
                        }
                    }
                    if (index < itemDic.Count)
                    {
                        keys.Append(",");
                        colors.Append(",");
                    }
                    index++;
                }
                keys.Append("]");
                colors.Append("]");
                // Output is keys;colors;item, e.g. "['A','B','U'];['3-red','5-green','1-red'];1.2"
                // for counts 3, 5 and 1 with B correct and the answer shown.
                jsonValue = keys.ToString() + ";" + colors.ToString() + ";" + itemID;
                response.Write(jsonValue);
                response.End();
            }
        }
        #endregion
        #region 显示答案按钮事件
        protected void btnShowAnswer_Click(object sender, EventArgs e)
        {
            // 显示答案
            string answer = string.Empty;
            using (DataContext context = new DataContext())
            {
                // Looks up the same newest exam as the data requests so the label shows the answer
                // of the paper being charted.
                ExamData exam = context.ExamData.Where(ex => ex.lessonid == Config.Instance.CurrentLessionId && ex.paperid == Config.Instance.CurrentPaperId).OrderByDescending(ex => ex.time).FirstOrDefault();
                if (exam != null)
                {
                    StudentExamintionContentNew paper = Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(exam.exampath);
                    if (paper != null && QuestionAccuracyChartToPad.ItemID != null)
                    {
                        answer = Common.Instance.GetItemAnswer(paper, QuestionAccuracyChartToPad.ItemID);
                    }
                }
            }
            lblAnswer.Text = answer;
            // ItemID yields an empty string rather than null when the session holds nothing, so
            // this sets the flag whenever the button is handled; the next loaddata call for the
            // same item reads it.
            if (QuestionAccuracyChartToPad.ItemID != null)
            {
                QuestionAccuracyChartToPad.isShowAnswer = true;
            }
        } 
        #endregion

        protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
        {
            // Navigates by writing a script into the response instead of a server redirect, so the
            // browser runs the script to go to the paper-level chart.
            Response.Write("<script language=javascript>window.location.href='PaperAccuracyChartToPad.aspx';</script>");
        } 
    }
}
