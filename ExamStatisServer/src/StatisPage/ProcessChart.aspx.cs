/*
 * Serves the answer-process chart data for the current lesson and paper as one text response. When
 * the request's oper parameter is loaddata, Page_Load calls LoadData. LoadData reads the students,
 * the newest exam structure and all submitted item records from the DataContext, and grades each
 * record into a Legends entry. It then builds three JavaScript-style array literals: question
 * numbers, student names, and one row of 'seconds-color' cells per question. It also sets the data
 * zoom fields from the student count, writes six values joined by semicolons and ends the
 * response.
 */
using ExamStatisServer.Data;
using ExamStatisServer.Data.Model;
using ExamStatisServer.Data.Object;
using ExamStatisServer.Objects.Model;
using ExamStatisServer.Utility;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;

namespace ExamStatisServer.StatisPage
{
    /// <summary>
    /// 答题过程
    /// </summary>
    public class ProcessChart : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label2;

        /// <summary>
        /// Localized captions start empty and are filled from the resource file in
        /// InitializeCulture, which runs before Page_Load.
        /// </summary>
        public string answerProcessText = string.Empty;
        public string noAnswerText = string.Empty;
        public string studentText = string.Empty;
        public string expandAnswerText = string.Empty;
        public string collapseAnswerText = string.Empty;
        //初始化语言
        protected override void InitializeCulture()
        {
            base.InitializeCulture();
            answerProcessText = Resources.Resource.String21;
            noAnswerText = Resources.Resource.String12;
            studentText = Resources.Resource.String28;
            expandAnswerText = Resources.Resource.String29;
            collapseAnswerText = Resources.Resource.String30;
        }

        /// <summary>
        /// 当前datazoom显示状态
        /// </summary>
        public string dataZoomShow = "false";

        /// <summary>
        /// 当前datazoom的起始位置
        /// </summary>
        public int dataZoomStar = 0;

        /// <summary>
        /// 当前datazoom的终止位置
        /// </summary>
        public int dataZoomEnd = 100;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                string chartTitle = CustomResponse.GetResponse("lc");
                string showLegend = CustomResponse.GetResponse("cl");
                string oper = CustomResponse.GetResponse("oper");
                string chartTitleSize = CustomResponse.GetResponse("cd");
                string chartTitleId = CustomResponse.GetResponse("id");

                // Only oper=loaddata calls LoadData; any other value, including a missing one,
                // does nothing further here.
                switch (oper)
                {
                    case "loaddata":
                        //加载数据
                        LoadData(Page.Response);
                        break;
                     default:break;
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Response.End in LoadData stops the thread with ThreadAbortException, and
                // rethrowing it keeps that normal ending out of the error log below.
                throw;
            }
            catch (Exception ex)
            {
                LogerHelper.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData(HttpResponse response)
        {
            List<string> questions = new List<string>();//题目列表
            List<string> students = new List<string>();//学生列表
            List<Legends> legends = new List<Legends>();

            using (DataContext entity = new DataContext())
            {
                // Student names keep query order, which fixes the column order of the output and
                // the number of cells in each data row.
                var allstudents = entity.Students.Where(s => s.lessonid == Config.Instance.CurrentLessionId && s.paperid == Config.Instance.CurrentPaperId).ToList();
                allstudents.ForEach(s => { students.Add(s.studentname); });

                //获取试卷结构
                var exam = entity.ExamData.Where(e => e.lessonid == Config.Instance.CurrentLessionId && e.paperid == Config.Instance.CurrentPaperId).OrderByDescending(e => e.time).FirstOrDefault();
                // With no exam record the structure stays null, and the later steps treat that as
                // a paper with no questions.
                StudentExamintionContentNew stuHomeworkContent = exam == null ? null : Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(exam.exampath);

                // Records are sorted newest first by submittime, and GroupBy keeps that order
                // within each student. So the first Legends entry later found for a student and
                // question comes from the latest submission.
                var itemsdata = entity.ItemData.Where(id => id.lessionid == Config.Instance.CurrentLessionId && id.paperid == Config.Instance.CurrentPaperId).OrderByDescending(li => li.submittime).ToList();
                // Without a paper structure there is no answer key to grade against, so all
                // submissions are dropped and the output holds no questions and an empty data
                // array.
                if (stuHomeworkContent == null)
                    itemsdata.Clear();

                // Questions are flattened across the four nesting levels in document order, and
                // this order fixes both the legend array and the row order of the data array.
                if (stuHomeworkContent != null)
                foreach (var le in stuHomeworkContent.palevel)
                {
                    foreach (var pa in le.pacont)
                    {
                        foreach (var paqa in pa.paqacont)
                        {
                            foreach (var main in paqa.paqamaincont)
                            {
                                questions.Add(main.paqacloudnum);
                            }
                        }
                    }
                }

                //分组转换题目成绩
                var group_itemsdata = itemsdata.GroupBy(it => it.studentname);
                foreach (var t in group_itemsdata)
                {
                    Dictionary<string, int> items = new Dictionary<string, int>();
                    var itemvalues = t.ToList();
                    for(int il=0;il<itemvalues.Count;il++)
                    {
                        // The record's time is carried into the cell, where it is later treated as
                        // milliseconds.
                        int minusvalue = itemvalues[il].time;
                        //获取当前items的类型.
                        if(!items.ContainsKey(itemvalues[il].paperquestionid))
                        {
                            Legends le = new Legends();
                            le.stuname = t.Key;
                            le.legendname = itemvalues[il].paperquestionid;
                            le.time = minusvalue;

                            // The type looked up by question id in the paper structure decides how
                            // the answer is graded.
                            int itemtype = Common.Instance.GetItemType(stuHomeworkContent, itemvalues[il].paperquestionid);
                            if (itemtype != UQustionType.MultipleChoice)
                            {
                                //客观题
                                le.isright = Common.Instance.ItemIsRight(stuHomeworkContent, itemvalues[il].paperquestionid, itemvalues[il].paperoption);
                            }
                            else
                            {
                                //主观题
                                string[] stuanses = itemvalues[il].paperoption.Split(';');
                                string[] rightanses = Common.Instance.GetItemAns(stuHomeworkContent, itemvalues[il].paperquestionid).Split(';');
                                // A multiple-choice answer is right only when both ';'-separated
                                // lists have the same length and each student option appears in
                                // the key, so order does not matter. For example, 'B;A' against
                                // 'A;B' is right, while 'A' against 'A;B' fails on length.
                                bool allMatch = true;
                                if (stuanses.Length == rightanses.Length)
                                {
                                    foreach (var stuans in stuanses)
                                    {
                                        if (!rightanses.Contains(stuans))
                                        {
                                            allMatch = false;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    allMatch = false;
                                }

                                le.isright = allMatch;
                            }

                            legends.Add(le);
                        }
                    }
                }
            }

            StringBuilder legendString = new StringBuilder();
            legendString.Append("[");
            int legendsCount = 1;
            foreach (var t in questions)
            {

                // Each item except the last is followed by a comma, giving a literal such as
                // ['1','2','3']; an empty list yields [].
                if (legendsCount < questions.Count)
                {
                    legendString.Append(string.Format("'{0}',", t));
                }
                else
                {
                    legendString.Append(string.Format("'{0}'", t));
                }
                legendsCount++;
            }
            // legendsCount is reused as a running position, first for the student list and then
            // for the question rows, so it is reset to 1 before each loop.
            legendsCount = 1;
            legendString.Append("]");

            StringBuilder stuString = new StringBuilder();
            stuString.Append("[");
            StringBuilder dataString = new StringBuilder();
            dataString.Append("[");
            foreach (var t in students)
            {
                if (legendsCount < students.Count)
                {
                    stuString.Append(string.Format("'{0}',", t));
                }
                else
                {
                    stuString.Append(string.Format("'{0}'", t));
                }
                legendsCount++;
            }
            legendsCount = 1;
            // Each question gets one inner array with one cell per student in student order, so
            // data[q][s] matches legend[q] and student[s].
            foreach (var legend in questions)
            {
                dataString.Append("[");
                int stucount = 1;
                foreach (var stu in students)
                {
                    var l = legends.Where(st => st.stuname == stu && st.legendname == legend).FirstOrDefault();
                    if (l != null)
                    {
                        // A cell reads 'seconds-color', with green when isright is true and
                        // firebrick otherwise.
                        string curDiffColor = l.isright == true ? "green" : "firebrick";
                        // Milliseconds become seconds, with zero or negative times raised to 1,
                        // and Math.Round then applies banker's rounding. For example, 2600 gives
                        // 3, 2500 gives 2 and 0 gives 1.
                        double seconds = (l.time / 1000d) <= 0 ? 1 : (l.time / 1000d);
                        if (stucount < students.Count)
                        {
                            dataString.Append(string.Format("'{0}-{1}',", (int)Math.Round(seconds), curDiffColor));
                        }
                        else
                        {
                            dataString.Append(string.Format("'{0}-{1}'", (int)Math.Round(seconds), curDiffColor));
                        }
                    }
                    else
                    {
                        // A student with no submission for this question gets '1-firebrick', which
                        // looks the same as a wrong answer taking one second.
                        if (stucount < students.Count)
                        {
                            dataString.Append(string.Format("'{0}-{1}',", 1, "firebrick"));
                        }
                        else
                        {
                            dataString.Append(string.Format("'{0}-{1}'", 1, "firebrick"));
                        }
                    }

                    stucount++;
                }

                if (legendsCount < questions.Count)
                {
                    dataString.Append("],");
                }
                else
                {
                    dataString.Append("]");
                }
                legendsCount++;
            }
            dataString.Append("]");
            stuString.Append("]");

            // With more than 30 students the data zoom is shown with a window from 20 to 60;
            // otherwise it is hidden and spans 0 to 100.
            if (students.Count > 30)
            {
                dataZoomShow = "true";
                dataZoomStar = 20;
                dataZoomEnd = 60;
            }
            else
            {
                dataZoomShow = "false";
                dataZoomStar = 0;
                dataZoomEnd = 100;
            }

            // The client gets six ';'-separated fields in this order: question array, student
            // array, data array, zoom flag, zoom start and zoom end.
            response.Write(string.Format("{0};{1};{2};{3};{4};{5}", legendString.ToString(), stuString.ToString(), dataString.ToString(), dataZoomShow, dataZoomStar, dataZoomEnd));
            // Ending the request here keeps page markup from following the data, and it raises the
            // ThreadAbortException that Page_Load rethrows.
            response.End();
        }
    }
}
