/*
 * Serves a page that charts how students answered one question of the current lesson's paper and
 * lists the students behind each chart bar. Page_Load reads an "oper" command. "loaddata" writes
 * chart data as plain text, and "getstulist" writes a JSON student list. Both end the response.
 * Otherwise a requested "id" renders that question's HTML. All queries use
 * Config.Instance.CurrentLessionId and CurrentPaperId and the newest ExamData record for them. The
 * session-backed ItemID and isShowAnswer link the answer button's postback to later chart loads.
 */
using ExamStatisServer.Data;
using ExamStatisServer.Data.Model;
using ExamStatisServer.Data.Object;
using ExamStatisServer.Objects.Model;
using ExamStatisServer.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using WelneZo.Datas;
using OptionsEntity = ExamStatisServer.Objects.Model.OptionsEntity;


namespace ExamStatisServer.StatisPage
{ 
    public  partial class QuestionAccuracyChart : System.Web.UI.Page
    {
        /// <summary>
        /// Static, but the value lives in the caller's session through HttpContext.Current, so each
        /// user keeps their own item. It returns an empty string when unset and is written only by
        /// the "loaddata" command.
        /// </summary>
        private static string ItemID
        {
            get { object v = HttpContext.Current.Session["QuestionAccuracyChart.ItemID"]; return v == null ? string.Empty : (string)v; }
            set { HttpContext.Current.Session["QuestionAccuracyChart.ItemID"] = value; }
        }
        /// <summary>
        /// Absent means false. btnShowAnswer_Click sets it to true, and Page_Load clears it when a
        /// different id is requested. LoadData reads it to decide whether any bar is drawn green.
        /// </summary>
        private static bool isShowAnswer
        {
            get { object v = HttpContext.Current.Session["QuestionAccuracyChart.isShowAnswer"]; return v != null && (bool)v; }
            set { HttpContext.Current.Session["QuestionAccuracyChart.isShowAnswer"] = value; }
        }
        /// <summary>
        /// These localized texts are filled in InitializeCulture. rightText, wrongText and
        /// unansweredText become chart labels in LoadData, and GetStuList compares its "choose"
        /// value with them. The client must therefore send back exactly the label it was given.
        /// </summary>
        public string noLessonDataText = string.Empty;//No this lesson        
        public string noPaperDataText = string.Empty;//No this paper        
        public string noQuestionContentText = string.Empty;// No question content        
        public string noAnswerText = string.Empty;//No answer        
        public string answerStatisticsText = string.Empty;//A        
        public string rightText = string.Empty;//Right        
        public string wrongText = string.Empty;//Wrong
        public string unansweredText = string.Empty; //Unanswer
        public string expandAnswerText = string.Empty;//Deploy answer
        public string collapseAnswerText = string.Empty;//Packup answer
        public string analysisText = string.Empty;//Deploy analyse
        public string showAnswerText = string.Empty;//Show answer

        /// <summary>
        /// Runs earlier in the page lifecycle than Page_Load, so every handler below already sees
        /// the localized texts.
        /// </summary>
        protected override void InitializeCulture()
        {
            base.InitializeCulture();
            noLessonDataText = Resources.Resource.String8;
            noPaperDataText = Resources.Resource.String10;
            noQuestionContentText = Resources.Resource.String9;
            noAnswerText = Resources.Resource.String12;
            answerStatisticsText = Resources.Resource.String25;
            rightText = Resources.Resource.String26;
            wrongText = Resources.Resource.String27;
            unansweredText = Resources.Resource.String11; 
            expandAnswerText = Resources.Resource.String29;
            collapseAnswerText = Resources.Resource.String30;          
            analysisText = Resources.Resource.String31;
            showAnswerText = Resources.Resource.String32;         
           
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {

                // Request's indexer looks the key up across the query string, form, cookies and
                // server variables. "id" is read here and again through CustomResponse for
                // clickItemID.
                string itemID = this.Request["id"];

                //Get Page state      
                CustomResponse.GetResponse("lc");
                CustomResponse.GetResponse("cl");
                
                //The operation command
                string operString = CustomResponse.GetResponse("oper");

                //Get Client id
                CustomResponse.GetResponse("cd");

                //Get the current subject to answer
                string clickItemID = CustomResponse.GetResponse("id");

                //Get the Library name
                string choose = CustomResponse.GetResponse("choose");

                // Moving to another question resets the answer flag, so its first chart shows
                // every bar in firebrick. This runs before the switch so the reset reaches the
                // LoadData call below.
                if (itemID != QuestionAccuracyChart.ItemID)
                {
                    isShowAnswer = false;
                }

                // Both handlers finish with Response.End, which stops the request with a
                // ThreadAbortException. The code after the switch therefore runs only for other
                // commands, or when LoadData returns early because the item is not found.
                switch (operString)
                {
                    case "loaddata":
                        // Only a chart load records the current item. btnShowAnswer_Click later
                        // reads it back from the session.
                        ItemID = itemID;
                        LoadData(Page.Response, itemID,isShowAnswer);
                        break;
                    case "getstulist":
                        GetStuList(Page.Response, choose, clickItemID);
                        break;                   
                }

                // A plain page request with an id renders the question body into divsubject.
                if (this.Request["id"] != null)
                {
                    LoadItemInfo(itemID);

                }

                btnShowAnswer.Text = showAnswerText;

            }
            catch (System.Threading.ThreadAbortException)
            {
                // Response.End raises this exception to stop the page. Rethrowing it keeps the
                // general handler below from logging a normal end of response as an error.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is only logged. The page then continues with whatever had been
                // set before the exception.
                LogerHelper.WriteLog(ex.ToString());

            }
        }
        /// <summary>
        /// Load request item information
        /// </summary>
        /// <param name="itemID"></param>
        private void LoadItemInfo(string itemID)
        {
            // This uses the "itemid" session key, which is separate from the
            // "QuestionAccuracyChart.ItemID" key behind the ItemID property. It stores the id
            // before "0" is mapped.
            Session["itemid"] = itemID;
            using (DataContext dc = new DataContext())
            {
                // Takes the newest exam record by time for the current lesson and paper. Its
                // exampath points to the paper definition.
                var examdata = dc.ExamData.OrderByDescending(e => e.time).FirstOrDefault(e => e.lessonid == Config.Instance.CurrentLessionId && e.paperid == Config.Instance.CurrentPaperId);
                var paper = Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(examdata.exampath);

               

                // Item numbers are matched in "main.question" form, so a bare "0" is treated as
                // "0.0". LoadData and btnShowAnswer_Click apply the same mapping.
                if (itemID == "0")
                {                 
                    itemID = "0.0";
                }

                var examstr = JsonCache.ReadFile(examdata.exampath);

                // The item number is first turned into the question id inside the parsed paper.
                // That id selects the question's HTML from the raw exam file text.
                String html = Tb7ExamHelper.GetItemHtml(examstr, Common.Instance.GetQuestionidByItemnum(paper, itemID));  
                divsubject.InnerHtml = html;


            }
        }

        /// <summary>
        /// Get student list
        /// </summary>
        /// <param name="response"></param>
        ///  <param name="id"></param>
        ///  <param name="choose"></param>
        private void GetStuList(HttpResponse response, string choose, string id)
        {
          
            // Collects StudentInfo rows for the students behind one chart bar, then writes them as
            // a JSON array and ends the response. "choose" is the clicked bar's label and "id" is
            // the item number.
            List<StudentInfo> stuinfos = new List<StudentInfo>();
            using (DataContext dc = new DataContext())
            {
                // Every answer row for the lesson and paper is loaded into memory. The loop below
                // then filters them by item number.
                var answeredItems = dc.ItemData.Where(data => data.lessionid == Config.Instance.CurrentLessionId && data.paperid == Config.Instance.CurrentPaperId).ToList();

                StudentExamintionContentNew paper = null;
                // Stays 0 when no exam record or paper is found, and the switch below then
                // branches on that value.
                int itemtype = 0;
                string cloudnum = string.Empty;

                var examdata = dc.ExamData.OrderByDescending(ex => ex.time).FirstOrDefault(ex => ex.lessonid == Config.Instance.CurrentLessionId && ex.paperid == Config.Instance.CurrentPaperId);
                if (examdata != null)
                {
                    paper = Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(examdata.exampath);
                    if (paper != null)
                    {
                        cloudnum = Common.Instance.GetQuestionidByItemnum(paper, id);
                    }
                }

                // Any label other than the localized unanswered text means students who did
                // answer.
                if (choose != unansweredText) // not in unanswer state
                {
                    
                    if (examdata != null && paper != null)
                    {
                        itemtype = Common.Instance.GetItemType(paper, cloudnum);
                    }

                    List<ItemData> itemdata = new List<ItemData>();
                    foreach (var item in answeredItems)
                    {
                        // Builds the same "main.question" key as the chart. For example,
                        // papermainnum 2 and paperquestionnum 3 give "2.3".
                        var tempid = item.papermainnum + "." + item.paperquestionnum;
                        // For choice, judge and matching questions, "right" means GetItemScore is
                        // above 0 and "wrong" means 0 or less. Any other label adds nobody for
                        // these types.
                        switch (itemtype)
                        {                         
                            case (int)ExamType.EnumMultiChoiceTems:
                            case (int)ExamType.EnumMultiPleaseChoiceItems:
                            case (int)ExamType.EnumJudgeExam:
                            case (int)ExamType.EnumMatchingItems:
                                //just for select
                                if (choose == rightText) //Right
                                {                                   
                                    if (tempid == id && Common.Instance.GetItemScore(paper, cloudnum, item.paperoption) > 0)
                                    {
                                        itemdata.Add(item);
                                    }
                                }
                                else if (choose == wrongText) //Wrong
                                {                                 
                                    if (tempid == id && Common.Instance.GetItemScore(paper, cloudnum, item.paperoption) <= 0)
                                    {
                                        itemdata.Add(item);
                                    }
                                }
                                break;
                            default:
                                // For other types the label is an option value from LoadData. A
                                // row matches when its stored answer contains it, so "B" matches
                                // an answer of "AB".
                                if (tempid == id && item.paperoption.Contains(choose))
                                {
                                    itemdata.Add(item);
                                }
                                break;
                        }
                    }
                    foreach (var item in itemdata)
                    {
                        // The stored time is in milliseconds and is shown in seconds with two
                        // decimals, so 12340 becomes "12.34". ToString uses the current culture's
                        // decimal separator.
                        string time = (Math.Round(item.time / 1000d, 2).ToString());
                        stuinfos.Add(new StudentInfo() { stuname = item.studentname, time = time, lessionid = Config.Instance.CurrentLessionId, studentid = item.studentid, paperid = Config.Instance.CurrentPaperId,questionid=cloudnum});

                    }
                }
                else //In unanswer state
                {
                    // Students count as unanswered when they are registered for the lesson and
                    // paper but have no answer row for this question id. Their time is reported as
                    // "0".
                    var itemstu = dc.ItemData.Where(d => d.paperid == Config.Instance.CurrentPaperId && d.lessionid == Config.Instance.CurrentLessionId && d.paperquestionid == cloudnum).ToList();//此题已经选择的人 

                    var allstu = dc.Students.Where(s => s.lessonid == Config.Instance.CurrentLessionId && s.paperid == Config.Instance.CurrentPaperId).ToList();
                    allstu = allstu.Where(stu => !itemstu.Any(item => stu.studentid == item.studentid)).ToList();// Students in the class who have not answered this question          

                    foreach (var item in allstu)
                    {
                        string time = "0";
                        stuinfos.Add(new StudentInfo() { stuname = item.studentname, time = time, lessionid = Config.Instance.CurrentLessionId, studentid = item.studentid, paperid = Config.Instance.CurrentPaperId, questionid = cloudnum });

                    }
                }

            }

            // Response.End stops the page here, so this JSON is the whole response body.
            response.Write(JsonConvert.SerializeObject(stuinfos));

            response.End();

        
        
        }

        /// <summary>
        /// Load the chart data
        /// </summary>
        /// <param name="response"></param>
        /// <param name="itemID"></param>
        private void LoadData(HttpResponse response,string itemID,bool isShowAnswer=false)
        {
            // Returns without writing anything when the item is not found. Otherwise it writes
            // "labels;colours;itemID" and ends the response. The finally block disposes the
            // context in both cases.
            var db = new DataContext();
            try
            {
                List<ExamItemInfo> model = new List<ExamItemInfo>();
                StudentExamintionContentNew paper = null;

                var examdata = db.ExamData.OrderByDescending(e => e.time).FirstOrDefault(e => e.lessonid == Config.Instance.CurrentLessionId && e.paperid == Config.Instance.CurrentPaperId);
                if (examdata != null)
                {
                    paper = Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(examdata.exampath);
                    if (paper != null)
                    {
                        // Walks the paper's nested levels and keeps one ExamItemInfo per question.
                        // Each one carries the main and question numbers, the cloud id, the type
                        // and the option list.
                        foreach (var level in paper.palevel)
                        {
                            foreach (var pacont in level.pacont)
                            {
                                foreach (var paqa in pacont.paqacont)
                                {
                                    foreach (var main in paqa.paqamaincont)
                                    {
                                        var item = new ExamItemInfo();
                                        item.paperid = paper.pauuid;
                                        item.papermainnum = paqa.paqamainnum; //main id
                                        item.paperquestionnum = main.paqanum;  //item num        
                                        item.paperquestionid = main.paqacloudnum; //item cloudnum
                                        // Only the first answer entry is taken as the correct
                                        // answer, and the right/wrong counts below compare against
                                        // it.
                                        item.qans = main.paqaitem.qans[0].qaitemcont; //item answer
                                        item.type = paqa.paqamaintype; //item type
                                        item.qaitemlist = new List<OptionsEntity>();
                                        item.qaitemlist = main.paqaitem.qaitemlist;
                                        model.Add(item);
                                    }
                                }
                            }
                        }
                    }
                }

                if (itemID == "0")
                {
                    itemID = "0.0";
                }

                // Finds the question whose "main.question" key equals the requested item, for
                // example "1.2".
                var currentItem = model.Where(item => item.papermainnum + "." + item.paperquestionnum == itemID).FirstOrDefault();

                if (currentItem == null)
                {
                    // The response is not ended on this path, so Page_Load goes on to render the
                    // page normally.
                    return;
                }

                // Keys become chart labels and values become counts. Add throws if a key repeats,
                // for example two options with the same qachoose or an option equal to the
                // unanswered text.
                Dictionary<string, int> dic = new Dictionary<string, int>();
                if (currentItem.type == (int)ExamType.EnumMultiChoiceTems ||
                    currentItem.type == (int)ExamType.EnumMultiPleaseChoiceItems ||
                    currentItem.type == (int)ExamType.EnumJudgeExam ||
                    currentItem.type == (int)ExamType.EnumMatchingItems)
                {
                    // Right counts rows whose answer equals qans exactly, and wrong counts every
                    // other row. Each answer row lands in exactly one of the two, and rows are
                    // counted rather than distinct students.
                    int rightCount = db.ItemData.Count(d => d.paperid == Config.Instance.CurrentPaperId && d.lessionid == Config.Instance.CurrentLessionId && d.paperquestionid == currentItem.paperquestionid && d.paperoption == currentItem.qans);
                    dic.Add(rightText, rightCount);

                    int errorCount = db.ItemData.Count(d => d.paperid == Config.Instance.CurrentPaperId && d.lessionid == Config.Instance.CurrentLessionId && d.paperquestionid == currentItem.paperquestionid && d.paperoption != currentItem.qans);
                    dic.Add(wrongText, errorCount);

                    var itemstu = db.ItemData.Where(d => d.paperid == Config.Instance.CurrentPaperId && d.lessionid == Config.Instance.CurrentLessionId && d.paperquestionid == currentItem.paperquestionid).ToList();//此题已经选择的人 

                    var allstu = db.Students.Where(s => s.lessonid == Config.Instance.CurrentLessionId && s.paperid == Config.Instance.CurrentPaperId).ToList();
                    // Unanswered is every registered student with no answer row for this question
                    // id.
                    allstu = allstu.Where(stu => !itemstu.Any(item => stu.studentid == item.studentid)).ToList();// Students in the class who have not answered this question          
                    dic.Add(unansweredText, allstu.Count);
                }
                else //Fill in the blank
                {
                    //Right
                    foreach (var j in currentItem.qaitemlist)
                    {
                        // Contains is used, so one row counts for every option it includes. An
                        // answer "AC" adds one to both "A" and "C".
                        int rightCount = db.ItemData.Count(d => d.paperid == Config.Instance.CurrentPaperId && d.lessionid == Config.Instance.CurrentLessionId && d.paperquestionid == currentItem.paperquestionid && d.paperoption.Contains(j.qachoose));
                        dic.Add(j.qachoose, rightCount);
                    }

                    var itemstu = db.ItemData.Where(d => d.paperid == Config.Instance.CurrentPaperId && d.lessionid == Config.Instance.CurrentLessionId && d.paperquestionid == currentItem.paperquestionid).ToList();//All people have selected   

                    var allstu = db.Students.Where(s => s.lessonid == Config.Instance.CurrentLessionId && s.paperid == Config.Instance.CurrentPaperId).ToList();
                    allstu = allstu.Where(stu => !itemstu.Any(item => stu.studentid == item.studentid)).ToList();//Students who have not answered this question     
                    dic.Add(unansweredText, allstu.Count);
                }

                //Chart
                StringBuilder json = new StringBuilder();
                StringBuilder color = new StringBuilder();

                json.Append("[");
                color.Append("[");

                int count = 1;
                foreach (var item in dic)
                {
                    json.Append("'");
                    json.Append(item.Key);
                    json.Append("'");

                    //For fill in blank question unedited, all shown wrong
                    if (currentItem.type == 10 ||
                        currentItem.type == 20 ||
                        currentItem.type == 30)
                    {
                        bool isContains = Common.Instance.ItemIsContains(paper, currentItem.paperquestionid, item.Key);
                        if (isContains && isShowAnswer==true)
                        {
                            color.Append(string.Format("'{0}-{1}'", item.Value, "green"));
                        }
                        else
                        {
                            color.Append(string.Format("'{0}-{1}'", item.Value, "firebrick"));
                        }
                    }
                    else //For select question
                    {
                        if (item.Key == rightText && isShowAnswer == true)
                        {
                            color.Append(string.Format("'{0}-{1}'", item.Value, "green"));
                        }
                        else
                        {
                            color.Append(string.Format("'{0}-{1}'", item.Value, "firebrick"));
                        }
                    }

                    // A separator follows every entry except the last, so three entries give two
                    // commas in each array.
                    if (count < dic.Count)
                    {
                        json.Append(",");
                        color.Append(",");
                    }
                    count++;
                }
                json.Append("]");
                color.Append("]");

                // The mapped id is sent back, so a request for "0" is answered with "0.0".
                string data = json.ToString() + ";" + color.ToString() + ";" + itemID;
                response.Write(data);
                response.End();
            }
            finally
            {
                // Runs even when Response.End aborts the thread, so the context is released on
                // every path.
                db?.Dispose();
            }
        }       

        /// <summary>
        /// A postback handler. It looks up the stored item's answer, shows it in lblAnswer and sets
        /// isShowAnswer. Later "loaddata" requests for the same item then colour the correct bars
        /// green.
        /// </summary>
        protected void btnShowAnswer_Click(object sender, EventArgs e)
        {
            string answer = string.Empty;
            // Reads the item recorded by the last chart load from the session. An unset value
            // arrives as an empty string.
            string id = QuestionAccuracyChart.ItemID;
            if (id == "0")
            {              
                id = "0.0";                
            }

            using (DataContext dc = new DataContext())
            {
                StudentExamintionContentNew paper = null;
                //查找答案
              
                var examdata = dc.ExamData.OrderByDescending(ex => ex.time).FirstOrDefault(ex => ex.lessonid == Config.Instance.CurrentLessionId && ex.paperid == Config.Instance.CurrentPaperId);
                if (examdata != null)
                {
                    paper = Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(examdata.exampath);

                    if (paper != null && QuestionAccuracyChart.ItemID != null)
                    {
                        answer = Common.Instance.GetItemAnswer(paper, id);
                    }
                }
            }

            lblAnswer.Text = answer;
            if (QuestionAccuracyChart.ItemID != null)
            {
                QuestionAccuracyChart.isShowAnswer = true;
            }

        }

        protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
        {
            // Writes a client-side script that navigates the browser to PaperAccuracyChart.aspx,
            // rather than redirecting on the server.
            Response.Write("<script language=javascript>window.location.href='PaperAccuracyChart.aspx';</script>");
        }
    }
}
