/*
 * Serves data for a per-student, per-question answer chart. When oper=loaddata, LoadData reads the
 * students, the latest exam paper and the submitted answers for the lesson and paper held in
 * Config.Instance. It then writes six semicolon-joined parts: a question-id array, a student-name
 * array, a question-by-student matrix of "seconds-color" cells, and three zoom settings.
 * InitializeCulture fills the localized text fields before Page_Load runs. Any other oper value
 * lets the page render normally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using ExamStatisServer.Data;
using ExamStatisServer.Data.Model;
using ExamStatisServer.Objects.Model;
using ExamStatisServer.Utility;
using Newtonsoft.Json;
using ExamStatisServer.Data.Object;

namespace ExamStatisServer.StatisPage
{
    public class ProcessChartToPad : System.Web.UI.Page
    {
        protected HtmlHead Head1;

        /// <summary>
        /// Localized labels assigned in InitializeCulture; they stay empty until it runs.
        /// </summary>
        public string answerProcessText = string.Empty;
        public string noAnswerText = string.Empty;
        public string studentText = string.Empty;
        //数据区域
        public string dataZoomShow = "false";
        /// <summary>
        /// These defaults cover the whole 0 to 100 range; LoadData overwrites them together with
        /// dataZoomShow on each load.
        /// </summary>
        public int dataZoomStar = 0;
        public int dataZoomEnd = 100;

        protected override void InitializeCulture()
        {
            base.InitializeCulture();
            answerProcessText = Resources.Resource.String21;//学生答题过程
            noAnswerText = Resources.Resource.String12;//没有答案
            studentText = Resources.Resource.String28;//学生
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                string lcparam = CustomResponse.GetResponse("lc");
                string clparam = CustomResponse.GetResponse("cl");
                string oper = CustomResponse.GetResponse("oper");
                string cdparam = CustomResponse.GetResponse("cd");
                string idparam = CustomResponse.GetResponse("id");

                // Only "loaddata" triggers LoadData; any other value falls through and the page
                // renders as usual.
                switch (oper)
                {
                    case "loaddata":
                        LoadData(Page.Response);
                        break;
                    default:
                        break;
                }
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

        /// <summary>
        /// Builds students (column order), legend (question ids from the paper, row order) and
        /// origin (one entry per processed answer record), then renders them as JavaScript-encoded
        /// array literals. With no exam record, paper is null, items is forced empty and legend
        /// stays empty, so 2 students give "[];['A','B'];[];false;0;100".
        /// </summary>
        private void LoadData(HttpResponse response)
        {
            List<string> students = new List<string>();
            List<string> legend = new List<string>();
            List<Legends> origin = new List<Legends>();
            using (var dbcontext = new DataContext())
            {
                List<Students> sts = dbcontext.Students.Where(s => s.lessonid == Config.Instance.CurrentLessionId && s.paperid == Config.Instance.CurrentPaperId).ToList();
                sts.ForEach(s => students.Add(s.studentname));
                // Only the exam record with the largest time for the current lesson and paper is
                // used to load the paper.
                var exam = dbcontext.ExamData.Where(e => e.lessonid == Config.Instance.CurrentLessionId && e.paperid == Config.Instance.CurrentPaperId).OrderByDescending(e => e.time).FirstOrDefault();
                //获取当前测试试卷
                var paper = exam == null ? null : Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(exam.exampath);
                //获取答题文件
                var itemsTmp = dbcontext.ItemData.Where(li => li.lessionid == Config.Instance.CurrentLessionId && li.paperid == Config.Instance.CurrentPaperId);
                // Newest submission first matters: GroupBy keeps this order inside each group, so
                // origin holds each student's records newest first.
                var items = paper == null ? new List<ItemData>() : itemsTmp.OrderByDescending(li => li.submittime).ToList();

                //-------根据【试卷】获取题id,用于生产legend section-------
                if (paper != null)
                foreach (var level in paper.palevel)
                {
                    foreach (var cont in level.pacont)
                    {
                        foreach (var qa in cont.paqacont)
                        {
                            foreach (var mq in qa.paqamaincont)
                            {
                                legend.Add(mq.paqacloudnum);
                            }
                        }
                    }
                }
                //------------------------------------------------------------------------------------------------

                // 按同学分组
                var itemsGroups = items.GroupBy(it => (it.studentname));
                // Groups are keyed by student name, which is later matched against names from the
                // Students table, so records under names absent there never reach the output.
                foreach (var answerinfo in itemsGroups)
                {
                    Dictionary<string, int> pairs = new Dictionary<string, int>();
                    //根据答案集获取当前学生的答题情况
                    List<ItemData> info = answerinfo.ToList();
                    for (int i=0;i<info.Count;i++)
                    {
                        int time = info[i].time;
                        if (!pairs.ContainsKey(info[i].paperquestionid))
                        {
                            Legends legends = new Legends();
                            legends.stuname = answerinfo.Key;
                            legends.legendname = info[i].paperquestionid;
                            legends.time = time;
                            //解析试卷问题类型
                            int type = Common.Instance.GetItemType(paper, info[i].paperquestionid);
                            // Other question types are judged by ItemIsRight; the multiple-choice
                            // type compares ';'-separated answer lists below.
                            if (type != (int)ItemType.ItemMostSelectChoice)
                            {
                                legends.isright = Common.Instance.ItemIsRight(paper, info[i].paperquestionid, info[i].paperoption);
                            }
                            else
                            {
                                string[] stuAnswers = info[i].paperoption.Split(';');
                                string[] rightAnswers = Common.Instance.GetItemAns(paper, info[i].paperquestionid).Split(';');
                                bool allMatch = true;
                                // Order is ignored but counts must agree: "A;C" against key "C;A"
                                // is right, while "A" against "A;C" fails on length.
                                if (stuAnswers.Length == rightAnswers.Length)
                                {
                                    foreach (var answer in stuAnswers)
                                    {
                                        if (!rightAnswers.Contains(answer))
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
                                legends.isright = allMatch;
                            }
                            // Every processed record is appended; the matrix lookup below takes
                            // the first match per student and question.
                            origin.Add(legends);
                        }
                    }
                }
            }
            //组装开始
            StringBuilder sb_legend = new StringBuilder();
            sb_legend.Append("[");
            // The counters only decide whether a comma follows an element, so no trailing comma is
            // written and an empty list yields "[]".
            int i_1 = 1;
            foreach (string le in legend)
            {
                if (i_1 < legend.Count)
                {
                    sb_legend.Append(string.Format("'{0}',", HttpUtility.JavaScriptStringEncode(le)));
                }
                else
                {
                    sb_legend.Append(string.Format("'{0}'", HttpUtility.JavaScriptStringEncode(le)));
                }
                i_1++;
            }
            i_1 = 1;
            sb_legend.Append("]");

            StringBuilder sb_xAxisData = new StringBuilder();
            sb_xAxisData.Append("[");

            StringBuilder sb_data = new StringBuilder();
            sb_data.Append("[");
            foreach (string stu in students)
            {
                if (i_1 < students.Count)
                {
                    sb_xAxisData.Append(string.Format("'{0}',", HttpUtility.JavaScriptStringEncode(stu)));
                }
                else
                {
                    sb_xAxisData.Append(string.Format("'{0}'", HttpUtility.JavaScriptStringEncode(stu)));
                }
                i_1++;
            }
            i_1 = 1;
            // Rows are questions in legend order and columns are students in students order, so
            // row q, column s pairs legend[q] with that student.
            foreach (var legend_item in legend)
            {
                sb_data.Append("[");
                int index = 1;
                foreach (var stu in students)
                {
                    // Thanks to the newest-first ordering carried over from items, the first match
                    // is the student's latest record for this question.
                    var find = origin.Where(st => (st.stuname == stu && st.legendname == legend_item)).FirstOrDefault();
                    if (find != null)
                    {
                        string pcolor = find.isright == true ? "green" : "red"; 
                        // time is divided by 1000 into seconds, zero or less becomes 1, then
                        // Math.Round (half to even) sets the label: 2600 gives "'3-green'" for a
                        // right answer, 2500 gives 2.
                        double seconds = (find.time / 1000.0) <= 0 ? 1 : (find.time / 1000.0);
                        if(index<students.Count)
                            sb_data.Append(string.Format("'{0}-{1}',", (int)Math.Round(seconds),pcolor));
                        else
                            sb_data.Append(string.Format("'{0}-{1}'", (int)Math.Round(seconds), pcolor));
                    }
                    else
                    {
                        // A student with no record still gets a cell, one second in red, so every
                        // row has exactly students.Count entries.
                        if (index < students.Count)
                            sb_data.Append(string.Format("'{0}-{1}',", 1,"red"));
                        else
                            sb_data.Append(string.Format("'{0}-{1}'", 1, "red"));
                    }
                    index++;
                }
                if (i_1 < legend.Count)
                    sb_data.Append("],");
                else
                    sb_data.Append("]");
                i_1++;
            }
            sb_data.Append("]");
            sb_xAxisData.Append("]");
            //解决临床题,显示不全问题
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

            // Parts are joined with ';' as legend, x axis, data, show flag, start, end; the
            // receiver must split them in this order.
            response.Write(string.Format("{0};{1};{2};{3};{4};{5}", sb_legend.ToString(), sb_xAxisData.ToString(), sb_data.ToString(),dataZoomShow,dataZoomStar,dataZoomEnd));
            // Stops here so no page markup follows the data; this raises the ThreadAbortException
            // that Page_Load rethrows.
            response.End();
        }
    }
}
