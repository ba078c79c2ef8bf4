/*
 * Serves the per-question accuracy chart for the currently configured paper and lesson. When the
 * request's oper value is "statuschartdata", the page loads the newest matching exam and flattens
 * its nested paper structure into one entry per question, each with its first listed answer. It
 * then counts stored item answers per question and writes a semicolon-separated text reply of
 * bracketed lists and counts before ending the response. Culture setup loads the localized labels
 * used in HTML summaries and starts a five-second timer, which unload stops and disposes.
 */
using ExamStatisServer.Data;
using ExamStatisServer.Data.Model;
using ExamStatisServer.Objects.Model;
using ExamStatisServer.Objects.RequestData;
using ExamStatisServer.Request.Model;
using ExamStatisServer.Resources;
using ExamStatisServer.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Timers;
using System.Text;
using System.Web.UI;

namespace ExamStatisServer.StatisPage
{
    public class StatusChart : Page
    {
        /// <summary>
        /// Server-side element that RefreshSubmitCount appends its HTML summary lines to.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl submitStatis;

        /// <summary>
        /// Localized label texts, filled in InitializeCulture, which runs before Page_Load, so
        /// markup built from them must come after culture setup.
        /// </summary>
        public string completionText = string.Empty;
        public string accuracyText = string.Empty;
        public string questionNumberText = string.Empty;
        public string handedInCountText = string.Empty;
        public string handedInTimeText = string.Empty;
        public string completionRateText = string.Empty;
        /// <summary>
        /// Interval is 5000 ms; AutoReset keeps it firing until OnUnload stops it, and Elapsed runs
        /// on a thread-pool thread rather than the request thread.
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer(5000);



        protected override void InitializeCulture()
        {
            base.InitializeCulture();
            completionText = Resource.String1;
            accuracyText = Resource.String2;
            questionNumberText = Resource.String3;
            handedInCountText = Resource.String4;
            handedInTimeText = Resource.String5;
            completionRateText = Resource.String6;
            timer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            timer.AutoReset = true;
            timer.Enabled = true;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                string lc = CustomResponse.GetResponse("lc");
                string cl = CustomResponse.GetResponse("cl");
                string oper = CustomResponse.GetResponse("oper");
                string cd = CustomResponse.GetResponse("cd");
                string id = CustomResponse.GetResponse("id");
                // Only "statuschartdata" produces output; any other oper value falls through and
                // this method writes nothing.
                switch (oper)
                {
                    case "statuschartdata":
                        LoadStatusChartData(Page.Response);
                        break;
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Response.End in LoadStatusChartData ends the request by raising
                // ThreadAbortException; rethrowing it keeps that normal exit out of the error log
                // below.
                throw;
            }
            catch (Exception ex)
            {
                // Other failures, such as two questions sharing one key or a question without
                // answers, are written to the daily log and not rethrown.
                Utility.LogerHelper.WriteLog(ex.ToString());
            }
        }

        protected override void OnUnload(EventArgs e)
        {
            timer.Stop();
            // A new delegate for the same instance and method compares equal, so this removes the
            // handler added in InitializeCulture.
            timer.Elapsed -= new ElapsedEventHandler(OnTimedEvent);
            timer.Dispose();
            base.OnUnload(e);
        }

        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
          
        }

        /// <summary>
        /// Appends one line per stored submission for the current paper and lesson, with the
        /// student name and the time elapsed since the exam's recorded time, then a completion rate
        /// of submissions over enrolled students.
        /// </summary>
        private void RefreshSubmitCount() {
            using (DataContext context = new DataContext())
            {
                ExamData exam = context.ExamData.Where(e => e.paperid == Config.Instance.CurrentPaperId && e.lessonid == Config.Instance.CurrentLessionId).FirstOrDefault();
                List<AnswerData> answers = context.AnswerData.Where(d => d.paperid == Config.Instance.CurrentPaperId && d.lessonid == Config.Instance.CurrentLessionId).ToList();
                int totalCount = context.Students.Where(s => s.paperid == Config.Instance.CurrentPaperId && s.lessonid == Config.Instance.CurrentLessionId).Count();
                foreach (AnswerData answerData in answers)
                {
                    // Both times are stored as strings and parsed here; an exam at 10:00:00 and an
                    // answer at 10:12:30 give a span of 00:12:30.
                    TimeSpan span = DateTime.Parse(answerData.time) - DateTime.Parse(exam.time);
                    // The span is the second format argument, so it appears only where the
                    // localized handedInTimeText places it.
                    submitStatis.InnerHtml += string.Format("<font color=\"#0000FF\">{0}</font>" + handedInTimeText + "<br/>", answerData.stuname, span.ToString());
                }
                // Example: 18 submissions from 24 students gives 0.75, shown as 75%.
                double percent = Math.Round((double)answers.Count / (double)totalCount, 2);
                submitStatis.InnerHtml += string.Format("<br/>" + completionRateText + "<font color=\"#FF0000\">{0}%</font>", percent * 100);
            }
        }

        private void LoadStatusChartData(HttpResponse response)
        {
            // Keyed by "main.question" labels; Add throws if two questions share the same pair,
            // which aborts the method and is logged by Page_Load.
            Dictionary<string, double> keyValues = new Dictionary<string, double>();
            string resultStr = string.Empty;
            string optionStr = string.Empty;
            using (DataContext context = new DataContext())
            {
                List<ExamItemInfo> infos = new List<ExamItemInfo>();
                // When several exams match the lesson and paper, the one with the greatest time
                // value is used.
                ExamData exam = context.ExamData.Where(e => e.lessonid == Config.Instance.CurrentLessionId && e.paperid == Config.Instance.CurrentPaperId).OrderByDescending(e => e.time).FirstOrDefault();
                if (exam != null)
                {
                    // With no exam, or when parsing yields null, infos stays empty and both chart
                    // lists come out as [].
                    StudentExamintionContentNew content = Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(exam.exampath);
                    if (content != null)
                    {
                        foreach (PaLevelEntity level in content.palevel)
                        {
                            foreach (PaContentEntity pacont in level.pacont)
                            {
                                foreach (PaqaContentEntity paqacont in pacont.paqacont)
                                {
                                    foreach (PaqaMainContentEntity main in paqacont.paqamaincont)
                                    {
                                        ExamItemInfo info = new ExamItemInfo();
                                        info.paperid = content.pauuid;
                                        info.papermainnum = paqacont.paqamainnum;
                                        info.paperquestionnum = main.paqanum;
                                        info.paperquestionid = main.paqacloudnum;
                                        // The first entry of qans is taken as the correct answer
                                        // text; a question with no entries raises an exception
                                        // that Page_Load logs.
                                        info.qans = main.paqaitem.qans[0].qaitemcont;
                                        infos.Add(info);
                                    }
                                }
                            }
                        }
                    }
                }
                // All stored item answers for the paper and lesson are fetched once, then filtered
                // in memory for each question.
                List<ItemData> result = context.ItemData.Where(d => d.paperid == Config.Instance.CurrentPaperId && d.lessionid == Config.Instance.CurrentLessionId).ToList();
                foreach (ExamItemInfo ei in infos)
                {
                    int totalCount = result.Where(item => item.paperquestionid == ei.paperquestionid).Count();
                    // An answer counts as correct only when its option string equals qans exactly.
                    int correctCount = result.Where(item => item.paperquestionid == ei.paperquestionid && item.paperoption == ei.qans).Count();
                    double per = 0;
                    // Questions nobody has answered yet get 0 instead of a division by zero.
                    if (totalCount != 0)
                    {
                        per = Math.Round((double)correctCount / (double)totalCount, 2);
                    }
                    // Example: question 2 of main part 1 answered by 4 students, 3 correctly,
                    // gives 3/4 = 0.75 and the entry "1.2" with value 75.
                    keyValues.Add(string.Format("{0}.{1}", ei.papermainnum, ei.paperquestionnum), per * 100);
                }
            }
            StringBuilder sbKeys = new StringBuilder();
            StringBuilder sbValues = new StringBuilder();
            sbKeys.Append("[");
            sbValues.Append("[");
            int index = 1;
            foreach (KeyValuePair<string, double> kv in keyValues)
            {
                sbKeys.Append(kv.Key);
                sbValues.Append(kv.Value);
                // Commas go only between items, so two questions yield [1.1,1.2] and [75,50].
                if (index < keyValues.Count)
                {
                    sbKeys.Append(",");
                    sbValues.Append(",");
                }
                index++;
            }
            index = 1;
            sbKeys.Append("]");
            sbValues.Append("]");
            resultStr = sbKeys.ToString() + ";" + sbValues.ToString();


            int studentsCount = 0;
            int submitCount = 0;
            using (DataContext context = new DataContext())
            {
                studentsCount = context.Students.Where(s => s.paperid == Config.Instance.CurrentPaperId && s.lessonid == Config.Instance.CurrentLessionId).Count();
                submitCount = context.AnswerData.Where(ans => ans.lessonid == Config.Instance.CurrentLessionId && ans.paperid == Config.Instance.CurrentPaperId).Count();
            }
            StringBuilder sbOption = new StringBuilder();
            // The options list is a single empty-string entry, and the following list holds only
            // the submission count.
            sbOption.Append("['']");
            sbOption.Append(";");
            sbOption.Append(string.Format("[{0}]", submitCount));
            optionStr = sbOption.ToString();
            // Reply layout is keys;values;options;submissions;student total;paper id;lesson id,
            // for example [1.1,1.2];[75,50];[''];[18];24;P;L, where P and L are the current paper
            // and lesson ids.
            response.Write(resultStr + ";" + optionStr + ";" + studentsCount + ";" + Config.Instance.CurrentPaperId + ";" + Config.Instance.CurrentLessionId);
            // Ends the page here by throwing ThreadAbortException, which Page_Load rethrows.
            response.End();
        }

        /// <summary>
        /// Reads the whole request body in 1024-byte chunks, decodes each chunk as UTF-8 and joins
        /// the text, then closes the input stream, so the body can be read only once this way.
        /// </summary>
        private string PostInput()
        {
            try
            {
                System.IO.Stream stream = Request.InputStream;
                int count = 0;
                Byte[] buffer = new Byte[1024];
                StringBuilder sb = new StringBuilder();
                // Read returns 0 at the end of the stream, which ends the loop.
                while ((count = stream.Read(buffer, 0, 1024)) > 0)
                {
                    sb.Append(System.Text.Encoding.UTF8.GetString(buffer, 0, count));
                }
                stream.Flush();
                stream.Close();
                stream.Dispose();
                return sb.ToString();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

    }
}
