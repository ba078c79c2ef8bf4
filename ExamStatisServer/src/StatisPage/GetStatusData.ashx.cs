/*
 * Answers a chart-refresh request for one paper and lesson with plain text of the form
 * "[accuracies];[hand-in count];html". ProcessRequest loads two resource texts into the instance
 * fields, then joins GetStatusChartData, built from the request's paperid and lessionid, with
 * RefreshSubmitCount, built from the paper and lesson in Config.Instance. GetStatusChartData
 * rebuilds the question list from the newest exam's parsed JSON, scores each question against the
 * stored student items, and adds how many answer rows exist. RefreshSubmitCount lists each
 * submitter with time since the exam started and ends with the completion rate.
 */
namespace ExamStatisServer.StatisPage
{
    using ExamStatisServer.Data;
    using ExamStatisServer.Data.Model;
    using ExamStatisServer.Objects.Model;
    using ExamStatisServer.Utility;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Web;
    using System.Web.SessionState;

    public class GetStatusData : IHttpHandler
    {
        /// <summary>
        /// Filled from resources at the start of each request; RefreshSubmitCount reads both, so
        /// they must be set before it runs.
        /// </summary>
        public string handedInTimeText = string.Empty;
        public string completionRateText = string.Empty;

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            this.handedInTimeText = Resources.Resource.String5;
            this.completionRateText = Resources.Resource.String6;
            string paperid = context.Request["paperid"];
            string lessionid = context.Request["lessionid"];
            // The chart part runs first and ends in the hand-in count, so the HTML always comes
            // after the second semicolon.
            string data = this.GetStatusChartData(paperid, lessionid) +
                ";" + this.RefreshSubmitCount();
            context.Response.Write(data);
        }

        private string GetStatusChartData(string paperid, string lessionid)
        {
            Dictionary<string, double> chartData = new Dictionary<string, double>();
            using (DataContext context = new DataContext())
            {
                List<ExamItemInfo> examItems = new List<ExamItemInfo>();
                // Picks the most recent exam row for this lesson and paper; with none, the
                // question list stays empty and the chart is "[]".
                ExamData exam = context.ExamData.Where(e => e.lessonid == lessionid && e.paperid == paperid).OrderByDescending(e => e.time).FirstOrDefault<ExamData>();
                if (exam != null)
                {
                    StudentExamintionContentNew testingPaperContent =
                        Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(exam.exampath);
                    if (testingPaperContent != null)
                    {
                        foreach (PaLevelEntity level in testingPaperContent.palevel)
                        {
                            foreach (PaContentEntity pacont in level.pacont)
                            {
                                foreach (PaqaContentEntity paqacont in pacont.paqacont)
                                {
                                    foreach (PaqaMainContentEntity main in paqacont.paqamaincont)
                                    {
                                        ExamItemInfo item = new ExamItemInfo();
                                        item.paperid = testingPaperContent.pauuid;
                                        item.papermainnum = paqacont.paqamainnum;
                                        item.paperquestionnum = main.paqanum;
                                        item.paperquestionid = main.paqacloudnum;
                                        // The first qans entry's content is taken as the correct
                                        // answer and is later compared with each student's
                                        // paperoption.
                                        item.qans = main.paqaitem.qans[0].qaitemcont;
                                        examItems.Add(item);
                                    }
                                }
                            }
                        }
                    }
                }

                // All item rows for the paper and lesson are read once, then filtered per question
                // in memory.
                var stuItems = context.ItemData.Where(d => d.paperid == paperid && d.lessionid == lessionid).ToList<ItemData>();
                LogerHelper.WriteLog("调试调试stuItems:" + stuItems.Count);
                LogerHelper.WriteLog("调试调试paperid:" + paperid + "---lessionid:" + lessionid);
                foreach (ExamItemInfo ei in examItems)
                {
                    int submitCount = stuItems.Where(item => item.paperquestionid == ei.paperquestionid).Count();
                    LogerHelper.WriteLog("调试调试submitCount:" + submitCount);
                    int rightCount = stuItems.Where(item => item.paperquestionid == ei.paperquestionid &&
                        item.paperoption == ei.qans).Count();
                    LogerHelper.WriteLog("调试调试rightCount:" + rightCount);
                    double accuracy = 0.0;
                    if (submitCount != 0)
                    {
                        // Example: 2 correct of 3 submitted gives 0.67, stored as 67; a question
                        // nobody answered stays at 0.
                        accuracy = Math.Round((double)rightCount / submitCount, 2);
                    }
                    // Keys are "main.question"; Dictionary.Add throws if two questions share the
                    // same main and question numbers.
                    chartData.Add(string.Format("{0}.{1}", ei.papermainnum, ei.paperquestionnum), accuracy * 100.0);
                }
            }

            StringBuilder keys = new StringBuilder();
            StringBuilder values = new StringBuilder();
            keys.Append("[");
            values.Append("[");
            int index = 1;
            foreach (KeyValuePair<string, double> pair in chartData)
            {
                keys.Append(pair.Key);
                values.Append(pair.Value.ToString());
                // A comma goes only between entries, so two values give "[67,100]" and none gives
                // "[]".
                if (index < chartData.Count)
                {
                    keys.Append(",");
                    values.Append(",");
                }
                index++;
            }
            index = 1;
            keys.Append("]");
            values.Append("]");
            string chartText = keys.ToString() + ";" + values.ToString();
            int handinCount = 0;
            using (DataContext context = new DataContext())
            {
                int studentCount = context.Students.Count<Students>();
                // Counts answer rows for this lesson and paper; that number becomes the second
                // bracketed part of the response.
                handinCount = context.AnswerData.Where(ans => ans.lessonid == lessionid
                    && ans.paperid == paperid).Count();
            }
            StringBuilder optionBuilder = new StringBuilder();
            optionBuilder.Append("['']");
            optionBuilder.Append(";");
            optionBuilder.Append(string.Format("[{0}]", handinCount));
            optionBuilder.ToString();
            return (values.ToString() + ";" + string.Format("[{0}]", handinCount));
        }

        private string RefreshSubmitCount()
        {
            string html = string.Empty;
            using (DataContext context = new DataContext())
            {
                // Uses the paper and lesson from Config.Instance, not the request values, and
                // takes the first matching exam without ordering by time.
                ExamData exam = context.ExamData.Where(e => e.paperid ==
                    Config.Instance.CurrentPaperId && e.lessonid == Config.Instance.CurrentLessionId)
                    .FirstOrDefault<ExamData>();
                List<AnswerData> answers = context.AnswerData.Where(d => d.paperid == Config.Instance.CurrentPaperId
                    && d.lessonid == Config.Instance.CurrentLessionId).ToList<AnswerData>();
                // Only students registered for this paper and lesson count toward the rate's
                // denominator.
                int studentCount = context.Students.Where(s => s.paperid == Config.Instance.CurrentPaperId && s.lessonid ==
                    Config.Instance.CurrentLessionId).Count<Students>();
                foreach (AnswerData answer in answers)
                {
                    // With no exam row the elapsed time is zero; otherwise both stored time
                    // strings go through DateTime.Parse.
                    TimeSpan span = exam == null ? TimeSpan.Zero : DateTime.Parse(answer.time) - DateTime.Parse(exam.time);
                    // The resource text becomes part of the format string, so a {1} in it receives
                    // the elapsed span; the name is HTML-encoded as {0}.
                    html = html + string.Format("<font color=\"#0000FF\">{0}</font>" + this.handedInTimeText + "<br/>", HttpUtility.HtmlEncode(answer.stuname), span.ToString());
                }
                double submitRate = 0.0;
                if (studentCount != 0)
                {
                    // Example: 15 answers from 20 students gives 0.75, shown as 75%.
                    submitRate = Math.Round((double)answers.Count / studentCount, 2);
                }
                html = html + string.Format("<br/>" + this.completionRateText + "<font color=\"#FF0000\">{0}%</font>", submitRate * 100.0);
            }
            return html;
        }

        /// <summary>
        /// Returning false gets a new instance per request, so the text fields are never shared
        /// between requests.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
