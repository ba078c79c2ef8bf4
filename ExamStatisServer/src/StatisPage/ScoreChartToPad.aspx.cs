/*
 * Serves score statistics for the exam of the lesson and paper held in Config.Instance, with the
 * "oper" query value choosing the handler. Both handlers load the exam paper and every stored
 * answer sheet, sum each student's item scores through Common.GetItemScore, and turn the sum into
 * a whole percentage of full marks; enrolled students with no answer record are added at 0.
 * LoadData writes the head count of four grade bands as JSON, and GetStuList writes the students
 * of the one band whose label equals "choose". The labels are localized in InitializeCulture,
 * which ASP.NET runs before Page_Load.
 */
using ExamStatisServer.Data;
using ExamStatisServer.Data.Model;
using ExamStatisServer.Data.Object;
using ExamStatisServer.Objects.Model;
using ExamStatisServer.Request.Model;
using ExamStatisServer.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;

namespace ExamStatisServer.StatisPage
{
    /// <summary>
    /// 得分统计表（面板发送）
    /// </summary>
    public class ScoreChartToPad : System.Web.UI.Page
    {
        /// <summary>
        /// Localized labels, empty until InitializeCulture fills them; the four band labels are
        /// both the names LoadData returns and the values GetStuList compares "choose" against.
        /// </summary>
        public string scoreDistributionText = string.Empty;
        public string excellentText = string.Empty;       
        public string goodText = string.Empty;
        public string passText = string.Empty;
        public string failText = string.Empty;
        
        public string peopleText = string.Empty;
        public string answerStatisticsText = string.Empty;
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected override void InitializeCulture()
        {
            base.InitializeCulture();
            // Filled after base.InitializeCulture so the resource lookup uses the culture chosen
            // for this request.
            scoreDistributionText = Resources.Resource.String16;
            excellentText = Resources.Resource.String17;
            goodText = Resources.Resource.String18;
            passText = Resources.Resource.String19;
            failText = Resources.Resource.String20;
            peopleText = Resources.Resource.String22;
            answerStatisticsText = Resources.Resource.String25;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Only "oper", "choose" and "id" feed the handlers; the exam and students are
                // selected from Config.Instance instead of these query values.
                var LessionId = CustomResponse.GetResponse("lc");
                var PaperId = CustomResponse.GetResponse("cl");
                var oper = CustomResponse.GetResponse("oper");
                var ClientId = CustomResponse.GetResponse("cd");
                var id = CustomResponse.GetResponse("id");
                var choose = CustomResponse.GetResponse("choose");
                // Any other or absent "oper" value writes nothing, leaving an empty response.
                switch (oper)
                {
                    case "loaddata": LoadData(Page.Response); break;
                    case "getstulist": GetStuList(Page.Response, choose, id); break;
                }               
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Both handlers end with Response.End, which aborts the thread with this
                // exception; rethrowing lets ASP.NET finish the request instead of logging it as
                // an error.
                throw;
            }
            catch (Exception ex)
            {
                // Other failures, such as a full-marks value that does not parse, are only logged,
                // so the client gets whatever was written before the failure, usually nothing.
                ExamStatisServer.Utility.LogerHelper.WriteLog(ex.ToString());
            }

        }

        /// <summary>
        /// 获取得分对应的学生
        /// </summary>
        /// <param name="response"></param>
        /// <param name="choose"></param>
        private void GetStuList(System.Web.HttpResponse response,string choose,string id)
        {
            // Holds one entry per scored answer sheet plus one per enrolled student without an
            // answer record.
            var rightScores = new List<StudentScore>();
            using (DataContext db = new DataContext())
            {
                double score = 0;
                var exam = (from e in db.ExamData
                            where e.lessonid == Config.Instance.CurrentLessionId
                                && e.paperid == Config.Instance.CurrentPaperId
                            select e).FirstOrDefault();
                // With no exam or an unparsable paper the method returns before writing, so the
                // response is empty rather than an empty JSON array.
                if (exam == null)
                {
                    return;
                }
                var exampaper = ExamStatisServer.Utility.Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(exam.exampath);
                if (exampaper == null)
                {
                    return;
                }
                // Full marks come from the first main entry of the first level of the paper; every
                // percentage below divides by this value.
                score = double.Parse(exampaper.palevel[0].pacont[0].pamainallscore);
                var ans = (from an in db.AnswerData
                           where an.lessonid == Config.Instance.CurrentLessionId
                               && an.paperid == Config.Instance.CurrentPaperId
                           select an).ToList();
                foreach (var item in ans)
                {
                    var answerSheet = Utility.Common.Instance.ParserTestingJsonObject<StudentExamintionAnswerNew>(item.answerpath);
                    if (answerSheet == null)
                    {
                        continue;
                    }
                    double total = 0;
                    // Only the first answer set of a sheet is scored; each sub-item's score is
                    // looked up against the paper by its number and the student's answer content.
                    foreach (var anmainitem in answerSheet.ans[0].anmainitem)
                    {
                        foreach (var subitem in anmainitem.anpaqamainitem)
                        {
                            var itemscore = ExamStatisServer.Utility.Common.Instance.GetItemScore(exampaper, subitem.anpaqacloudnum, subitem.ancont);
                            total += itemscore;
                        }
                    }
                    // Percentage rounded to two decimals, then scaled and truncated; for example
                    // 30 out of 40 gives 0.75 and right 75, the good band.
                    var r = Math.Round(total / score, 2);
                    rightScores.Add(new StudentScore (){
                    studentid =answerSheet.anstuid,
                    studentname = answerSheet.aname,
                    right = (int)(r * 100),
                        score = total
                    });
                }  
                var lstStu = db.Students.Where(s => s.lessonid == Config.Instance.CurrentLessionId
                    && s.paperid == Config.Instance.CurrentPaperId).ToList();
                // A student counts as unanswered only when no answer record carries their id; a
                // student whose record exists but fails to parse is skipped above and not added
                // here.
                var noans = lstStu.Where(stu => 
                    !ans.Any(item => stu.studentid == item.stuid)).ToList();
                noans.ForEach(us => rightScores.Add(new StudentScore(){
                studentid =us.studentid,
                    studentname = us.studentname,
                right = 0
                }));               
            }
            List<StudentScore> result = new List<StudentScore>();
            // Bands are inclusive at their lower bound: 85 and up, 70 to 84, 60 to 69, below 60; a
            // "choose" value matching no label yields an empty list, written as "[]".
            if (choose==excellentText)
            {
               result= rightScores.Where(rs=>rs.right>=85).ToList();
            }
            else if (choose == goodText)
            {
                result = rightScores.Where(rs => rs.right >= 70 && rs.right < 85).ToList();
            }
            else if (choose == passText)
            {
                result = rightScores.Where(rs => rs.right >= 60 && rs.right < 70).ToList();
            }
            else if (choose == failText)
            {
                result = rightScores.Where(rs => rs.right < 60).ToList();
            }

            // Each entry carries id, name, the whole percentage and, for answered students, the
            // raw total score.
            response.Write(JsonConvert.SerializeObject(result));
            response.End();
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="response"></param>
        private void LoadData(System.Web.HttpResponse response)
        {
            // Computes the same percentages as GetStuList but returns only how many students fall
            // in each band.
            var statis = new List<ScoreLevelInfo>();
            var rightScores = new List<StudentScore>();
            using (DataContext db = new DataContext())
            {
                double score = 0;
                var exam = (from e in db.ExamData where e.lessonid == Config.Instance.CurrentLessionId 
                                && e.paperid == Config.Instance.CurrentPaperId select e).FirstOrDefault();
                if (exam == null){
                    return;
                }
                var exampaper = ExamStatisServer.Utility.Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(exam.exampath);
                if (exampaper == null){
                    return;
                }
                score = double.Parse(exampaper.palevel[0].pacont[0].pamainallscore);
                var ans = (from an in db.AnswerData where an.lessonid == Config.Instance.CurrentLessionId 
                                && an.paperid == Config.Instance.CurrentPaperId select an).ToList();
                foreach (var item in ans){
                    var answerSheet = Utility.Common.Instance.ParserTestingJsonObject<StudentExamintionAnswerNew>(item.answerpath);
                    if (answerSheet == null){
                        continue;
                    }
                    double total = 0;
                    foreach (var anmainitem in answerSheet.ans[0].anmainitem){
                        foreach (var subitem in anmainitem.anpaqamainitem){
                            var itemscore = ExamStatisServer.Utility.Common.Instance.GetItemScore(exampaper, subitem.anpaqacloudnum, subitem.ancont);
                            total += itemscore;
                        }
                    }
                    // For example a total of 20 out of 40 rounds to 0.5 and becomes right 50,
                    // which falls in the fail band.
                    var r = Math.Round(total / score,2);
                    rightScores.Add(new StudentScore (){
                    studentid =answerSheet.anstuid,
                    studentname = answerSheet.aname,
                    right = (int)(r * 100)
                    });
                }
                var lstStu = db.Students.Where(s => s.lessonid == Config.Instance.CurrentLessionId
                    && s.paperid == Config.Instance.CurrentPaperId).ToList();
                // Enrolled students without any answer record are counted in the fail band with
                // right 0.
                var noans = lstStu.Where(stu => !ans.Any(item => stu.studentid == item.stuid)).ToList();
                noans.ForEach(us => rightScores.Add(new StudentScore(){
                studentid =us.studentid,
                    studentname = us.studentname,
                right = 0
                }));               
            }
            // The four entries are written in the order excellent, good, pass, fail, and their
            // counts add up to the size of rightScores.
            statis.Add(new ScoreLevelInfo(){ name = excellentText, count = rightScores.Where(r => r.right >= 85).Count() });
            statis.Add(new ScoreLevelInfo(){ name = goodText, count = rightScores.Where(r => r.right >= 70 && r.right < 85).Count() });
            statis.Add(new ScoreLevelInfo(){ name = passText, count = rightScores.Where(r => r.right >= 60 && r.right < 70).Count() });
            statis.Add(new ScoreLevelInfo(){ name = failText, count = rightScores.Where(r => r.right < 60).Count() });
            response.Write(JsonConvert.SerializeObject(statis));
            response.End();
        }

	}
}
