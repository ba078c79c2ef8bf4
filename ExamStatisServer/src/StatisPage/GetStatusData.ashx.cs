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
        public string string5 = string.Empty;
        public string string6 = string.Empty;

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            this.string5 = Resources.Resource.String5;
            this.string6 = Resources.Resource.String6;
            string paperid = context.Request["paperid"];
            string lessionid = context.Request["lessionid"];
            string data = this.GetStatusChartData(paperid, lessionid) +
                ";" + this.RefreshSubmitCount();
            context.Response.Write(data);
        }

        private string GetStatusChartData(string paperid, string lessionid)
        {
            Dictionary<string, double> dictionary = new Dictionary<string, double>();
            string str = string.Empty;
            string str2 = string.Empty;
            using (DataContext context = new DataContext())
            {
                List<ExamItemInfo> list = new List<ExamItemInfo>();
                ExamData data = context.ExamData.Where(e => e.lessonid == lessionid && e.paperid == paperid).OrderByDescending(e => e.time).FirstOrDefault<ExamData>();
                if (data != null)
                {
                    StudentExamintionContentNew testingPaperContent =
                        Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(data.exampath);
                    if (testingPaperContent != null)
                    {
                        foreach (PaLevelEntity entity2 in testingPaperContent.palevel)
                        {
                            foreach (PaContentEntity entity3 in entity2.pacont)
                            {
                                foreach (PaqaContentEntity entity4 in entity3.paqacont)
                                {
                                    foreach (PaqaMainContentEntity entity5 in entity4.paqamaincont)
                                    {
                                        ExamItemInfo item = new ExamItemInfo();
                                        item.paperid = testingPaperContent.pauuid;
                                        item.papermainnum = entity4.paqamainnum;
                                        item.paperquestionnum = entity5.paqanum;
                                        item.paperquestionid = entity5.paqacloudnum;
                                        item.qans = entity5.paqaitem.qans[0].qaitemcont;
                                        list.Add(item);
                                    }
                                }
                            }
                        }
                    }
                }

                var stuItems = context.ItemData.Where(d => d.paperid == paperid && d.lessionid == lessionid).ToList<ItemData>();
                LogerHelper.WriteLog("调试调试stuItems:" + stuItems.Count);
                LogerHelper.WriteLog("调试调试paperid:" + paperid + "---lessionid:" + lessionid);
                foreach (ExamItemInfo ei in list)
                {
                    int submitCount = stuItems.Where(item => item.paperquestionid == ei.paperquestionid).Count();
                    LogerHelper.WriteLog("调试调试submitCount:" + submitCount);
                    int rightCount = stuItems.Where(item => item.paperquestionid == ei.paperquestionid &&
                        item.paperoption == ei.qans).Count();
                    LogerHelper.WriteLog("调试调试rightCount:" + rightCount);
                    double num3 = 0.0;
                    if (submitCount != 0)
                    {
                        num3 = Math.Round((double)(((double)rightCount) / ((double)submitCount)), 2);
                    }
                    dictionary.Add(string.Format("{0}.{1}", ei.papermainnum, ei.paperquestionnum), num3 * 100.0);
                }
            }

            StringBuilder builder = new StringBuilder();
            StringBuilder builder2 = new StringBuilder();
            builder.Append("[");
            builder2.Append("[");
            int num4 = 1;
            foreach (KeyValuePair<string, double> pair in dictionary)
            {
                builder.Append(pair.Key);
                builder2.Append(pair.Value.ToString());
                if (num4 < dictionary.Count)
                {
                    builder.Append(",");
                    builder2.Append(",");
                }
                num4++;
            }
            num4 = 1;
            builder.Append("]");
            builder2.Append("]");
            string str3 = builder.ToString() + ";" + builder2.ToString();
            int num5 = 0;
            using (DataContext context2 = new DataContext())
            {
                int num = context2.Students.Count<Students>();
                num5 = context2.AnswerData.Where(ans => ans.lessonid == lessionid
                    && ans.paperid == paperid).Count();
            }
            StringBuilder builder3 = new StringBuilder();
            builder3.Append("['']");
            builder3.Append(";");
            builder3.Append(string.Format("[{0}]", num5));
            builder3.ToString();
            return (builder2.ToString() + ";" + string.Format("[{0}]", num5));
        }

        private string RefreshSubmitCount()
        {
            string str = string.Empty;
            using (DataContext context = new DataContext())
            {
                ExamData data = context.ExamData.Where(e => e.paperid ==
                    Config.Instance.CurrentPaperId && e.lessonid == Config.Instance.CurrentLessionId)
                    .FirstOrDefault<ExamData>();
                List<AnswerData> list = context.AnswerData.Where(d => d.paperid == Config.Instance.CurrentPaperId
                    && d.lessonid == Config.Instance.CurrentLessionId).ToList<AnswerData>();
                int num = context.Students.Where(s => s.paperid == Config.Instance.CurrentPaperId && s.lessonid ==
                    Config.Instance.CurrentLessionId).Count<Students>();
                foreach (AnswerData data2 in list)
                {
                    TimeSpan span = data == null ? TimeSpan.Zero : (TimeSpan)(DateTime.Parse(data2.time) - DateTime.Parse(data.time));
                    str = str + string.Format("<font color=\"#0000FF\">{0}</font>" + this.string5 + "<br/>", HttpUtility.HtmlEncode(data2.stuname), span.ToString());
                }
                double num2 = 0.0;
                if (num != 0)
                {
                    num2 = Math.Round((double)(((double)list.Count) / ((double)num)), 2);
                }
                str = str + string.Format("<br/>" + this.string6 + "<font color=\"#FF0000\">{0}%</font>", num2 * 100.0);
            }
            return str;
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
