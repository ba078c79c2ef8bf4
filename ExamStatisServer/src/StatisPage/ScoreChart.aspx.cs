/*
 * Answers two requests chosen by the "oper" value read through CustomResponse.GetResponse.
 * "loaddata" writes JSON counts of students in four score bands, and "getstulist" writes the
 * students in one chosen band. Both build the same per-student list in the same way. They take the
 * newest exam record for the configured lesson and paper and parse its paper. They score each
 * stored answer document. Students with no answer record are scored from their item rows instead.
 * Band labels come from resources set in InitializeCulture, and GetStuList matches the label the
 * client sends back against them.
 */
using ExamStatisServer.Data;
using ExamStatisServer.Data.Model;
using ExamStatisServer.Data.Object;
using ExamStatisServer.Request.Model;
using ExamStatisServer.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ExamStatisServer.Objects.Model;
namespace ExamStatisServer.StatisPage
{
    public class ScoreChart : System.Web.UI.Page
    {
        protected Label Label1;
        protected Label Label2;
        protected Label Label3;
        protected Label Label4;
        /// <summary>
        /// ASP.NET calls this before Page_Load, so every label field already holds the current
        /// culture's text when LoadData builds band names and GetStuList compares against them.
        /// </summary>
        protected override void InitializeCulture()
        {
            base.InitializeCulture();
            scoreDistributionText = Resources.Resource.String16;
            excellentText = Resources.Resource.String17;
            goodText = Resources.Resource.String18;
            passText = Resources.Resource.String19;
            failText = Resources.Resource.String20;
            peopleText = Resources.Resource.String22;
            answerStatisticsText = Resources.Resource.String25;
            analysisText = Resources.Resource.String31;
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
                string choose = CustomResponse.GetResponse("choose");

                // Only oper decides the action. Any other value, including a missing one, falls to
                // default and nothing is written.
                switch (oper)
                {
                    case "loaddata":
                        LoadData(Response);
                        break;
                    case "getstulist":
                        GetStuList(Response, choose, id);
                        break;
                    default:
                        break;
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Response.End inside both handlers raises ThreadAbortException to stop the
                // request. Rethrowing it keeps a normal finish from being logged and turned into a
                // 500 by the catch below.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a bad number in the paper or a choose value without
                // '(', is logged. The buffered output is then dropped and the request ends with an
                // empty 500 response.
                LogerHelper.WriteLog(ex.ToString());
                Response.Clear();
                Response.StatusCode = 500;
                Response.End();
            }
        }
        /// <summary>
        /// These stay empty until InitializeCulture runs, so the band comparisons in GetStuList
        /// depend on that step.
        /// </summary>
        public string scoreDistributionText = string.Empty;
        public string excellentText = string.Empty;
        public string goodText = string.Empty;
        public string passText = string.Empty;
        public string failText = string.Empty;
        public string peopleText = string.Empty;
        public string answerStatisticsText = string.Empty;
        public string analysisText = string.Empty;
        /// <summary>
        /// Builds the same score list as LoadData and writes only the students whose percentage
        /// falls in the band named by choose.
        /// </summary>
        private void GetStuList(HttpResponse response,string choose, string id)
        {
            List<StudentScore> ltstu = new List<StudentScore>();
            using (DataContext hd = new DataContext())
            {

                // The most recent exam by time wins if several match. With no exam, or a paper
                // that fails to parse, the method returns without writing, and the response body
                // stays empty.
                ExamStatisServer.Data.Model.ExamData exam = hd.ExamData.OrderByDescending(e => e.time).FirstOrDefault(e => e.lessonid == ExamStatisServer.Utility.Config.Instance.CurrentLessionId && e.paperid == ExamStatisServer.Utility.Config.Instance.CurrentPaperId);
                double sum = 0;
                if (exam == null)
                    return;
                var paper = Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(exam.exampath);
                if (paper == null)
                    return;
                // The full mark comes from the first content entry of the first level.
                // double.Parse throws on non-numeric text, and Page_Load turns that into a 500.
                sum = double.Parse(paper.palevel[0].pacont[0].pamainallscore);
                var ans = hd.AnswerData.Where(an => an.lessonid == ExamStatisServer.Utility.Config.Instance.CurrentLessionId && an.paperid == ExamStatisServer.Utility.Config.Instance.CurrentPaperId).ToList();
                foreach (var item in ans)
                {
                    var stuan = Common.Instance.ParserTestingJsonObject<StudentExamintionAnswerNew>(item.answerpath);
                    if (stuan == null)
                        continue;
                    double right = 0;
                    // Only the first entry of ans is scored. Each sub-item's score comes from
                    // GetItemScore, using its question number and answer content.
                    foreach (var mainitem in stuan.ans[0].anmainitem)
                    {
                        foreach (var subitem in mainitem.anpaqamainitem)
                        {
                            var itemScore = Common.Instance.GetItemScore(paper, subitem.anpaqacloudnum, subitem.ancont);
                            right += itemScore;
                        }
                    }
                    // The ratio is rounded to two decimals, then scaled to a whole percent. For
                    // example, 17 of 20 gives 0.85 and then 85, which is excellent.
                    var ratio = Math.Round(right / sum, 2);

                    ltstu.Add(new StudentScore()
                    {
                        studentid = stuan.anstuid,
                        studentname = stuan.aname,
                        right = (int)(ratio * 100),
                        score = right
                    });

                }
                var students = hd.Students.Where(s => s.lessonid == ExamStatisServer.Utility.Config.Instance.CurrentLessionId && s.paperid == ExamStatisServer.Utility.Config.Instance.CurrentPaperId).ToList();
                // Students are matched to answer rows by studentid against stuid. Only those with
                // no answer row reach this loop, so a student with an answer document is never
                // scored a second time from item rows.
                foreach (var stu in students.Where(stu => !ans.Any(item => stu.studentid == item.stuid)))
                {
                    var stusc = new StudentScore();
                    stusc.studentid = stu.studentid;
                    stusc.studentname = stu.studentname;


                    double right = 0;
                    // Item rows are selected by student id alone, with no lesson or paper filter.
                    List<ItemData> its = hd.ItemData.Where(i => i.studentid == stu.studentid).ToList();
                    foreach (var it in its)
                    {
                        double itemScore = Common.Instance.GetItemScore(paper, it.paperquestionid, it.paperoption);
                        right += itemScore;
                    }
                    var ratio = Math.Round(right / sum, 2);

                    stusc.right = (int)(ratio * 100);
                    stusc.score = right;

                    ltstu.Add(stusc);
                }
            }
            List<StudentScore> chosen = new List<StudentScore>();
            // The client sends a band name like those LoadData produces, e.g. "Good(25%)". Cutting
            // at '(' leaves "Good" for comparison. If '(' is missing, IndexOf gives -1 and
            // Substring throws.
            choose = choose.Substring(0, choose.IndexOf('('));
            // The thresholds are the same as in LoadData. A label that matches no band leaves
            // chosen empty, so "[]" is written.
            if (choose == excellentText)
               
                chosen = ltstu.Where(rs => rs.right >= 85).ToList();
            else if (choose == goodText)
           
                chosen = ltstu.Where(rs => rs.right >= 70 && rs.right < 85).ToList();
            else if (choose == passText)
               
                chosen = ltstu.Where(rs => rs.right >= 60 && rs.right < 70).ToList();
            else if (choose == failText)
               
                chosen = ltstu.Where(rs => rs.right < 60).ToList();

            // Response.End stops the request here through ThreadAbortException, which Page_Load
            // rethrows.
            response.Write(JsonConvert.SerializeObject(chosen));
            response.End();
        }
        /// <summary>
        /// Writes a JSON array of ScoreLevelInfo, one per non-empty band, for the
        /// score-distribution chart.
        /// </summary>
        private void LoadData(HttpResponse response)
        {
            List<ScoreLevelInfo> result = new List<ScoreLevelInfo>();
            List<StudentScore> ltstu = new List<StudentScore>();
            using (DataContext hd = new DataContext())
            {

                ExamStatisServer.Data.Model.ExamData exam = hd.ExamData.OrderByDescending(e => e.time).FirstOrDefault(e => e.lessonid == ExamStatisServer.Utility.Config.Instance.CurrentLessionId && e.paperid == ExamStatisServer.Utility.Config.Instance.CurrentPaperId);
                double sum = 0;
                if (exam == null)
                    return;
                var paper = Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(exam.exampath);
                if (paper == null)
                    return;
                sum = double.Parse(paper.palevel[0].pacont[0].pamainallscore);
                var ans = hd.AnswerData.Where(an => an.lessonid == ExamStatisServer.Utility.Config.Instance.CurrentLessionId && an.paperid == ExamStatisServer.Utility.Config.Instance.CurrentPaperId).ToList();
                foreach (var item in ans)
                {
                    var stuan = Common.Instance.ParserTestingJsonObject<StudentExamintionAnswerNew>(item.answerpath);
                    if (stuan == null)
                        continue;
                    double right = 0;
                    foreach (var mainitem in stuan.ans[0].anmainitem)
                    {
                        foreach (var subitem in mainitem.anpaqamainitem)
                        {
                            var itemScore = Common.Instance.GetItemScore(paper, subitem.anpaqacloudnum, subitem.ancont);
                            right += itemScore;
                        }
                    }
                    var ratio = Math.Round(right / sum, 2);

                    // Unlike GetStuList, score is not set here. Only right is used for the band
                    // counts.
                    ltstu.Add(new StudentScore()
                    {
                        studentid = stuan.anstuid,
                        studentname = stuan.aname,
                        right = (int)(ratio * 100)
                    });

                }
                var students = hd.Students.Where(s => s.lessonid == ExamStatisServer.Utility.Config.Instance.CurrentLessionId && s.paperid == ExamStatisServer.Utility.Config.Instance.CurrentPaperId).ToList();
                foreach (var stu in students.Where(stu => !ans.Any(item => stu.studentid == item.stuid)))
                {
                    var stusc = new StudentScore();
                    stusc.studentid = stu.studentid;
                    stusc.studentname = stu.studentname;


                    double right = 0;
                    List<ItemData> its = hd.ItemData.Where(i => i.studentid == stu.studentid).ToList();
                    foreach (var it in its)
                    {
                        double itemScore = Common.Instance.GetItemScore(paper, it.paperquestionid, it.paperoption);
                        right += itemScore;
                    }
                    var ratio = Math.Round(right / sum, 2);

                    stusc.right = (int)(ratio * 100);
                    stusc.score = right;

                    ltstu.Add(stusc);
                }
            }

            {
                // The bands are the percentage ranges below 60, 60 to 69, 70 to 84, and 85 and up.
                // Each student falls in exactly one of them.
                int lv1 = ltstu.Where(r => r.right < 60).Count();
                int lv2 = ltstu.Where(r => r.right >= 60 && r.right < 70).Count();
                int lv3 = ltstu.Where(r => r.right >= 70 && r.right < 85).Count();
                int lv4 = ltstu.Where(r => r.right >= 85).Count();

                // Bands with no students are skipped, and the rest are added in order fail, pass,
                // good, excellent. Each name carries its share of all students. For example, 3 of
                // 8 gives 0.375, which becomes "Fail(37.5%)". Each band also has a fixed colour.
                if (lv1 > 0)
                    result.Add(new ScoreLevelInfo()

{ name = failText + "(" + Math.Round(lv1 / (double)ltstu.Count, 4) * 100 + "%)", count = lv1, color = "firebrick" });
                if (lv2 > 0)
                    result.Add(new ScoreLevelInfo()

{ name = passText + "(" + Math.Round(lv2 / (double)ltstu.Count, 4) * 100 + "%)", count = lv2, color = "orange" });
                if (lv3 > 0)
                    result.Add(new ScoreLevelInfo()

{ name = goodText + "(" + Math.Round(lv3 / (double)ltstu.Count, 4) * 100 + "%)", count = lv3, color = "turquoise" });
                if (lv4 > 0)
                    result.Add(new ScoreLevelInfo()

{ name = excellentText + "(" + Math.Round(lv4 / (double)ltstu.Count, 4) * 100 + "%)", count = lv4, color = "green" });
                // When the list is empty every count is zero, so no band is added and "[]" is
                // written.
                response.Write(JsonConvert.SerializeObject(result));
                response.End();
            }
        }
    }
}
