/*
 * Builds the data for a per-question accuracy chart for the current lesson and paper from the
 * shared Config instance. Page_Load acts only when the "oper" request value is "loaddata". In that
 * case LoadData flattens the newest stored exam into an answer key and counts the saved student
 * answers that match each key entry. It divides each count by the number of students registered
 * for the paper and writes two bracketed lists as plain text. Label texts are loaded from the
 * resource file during InitializeCulture for the page markup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using ExamStatisServer.Data;
using ExamStatisServer.Data.Model;
using ExamStatisServer.Objects.Model;
using ExamStatisServer.Utility;

namespace ExamStatisServer.StatisPage
{
    public partial class PaperAccuracyChart : System.Web.UI.Page
    {
        /// <summary>
        /// These fields are public so the page markup can read them. They are filled in
        /// InitializeCulture, which runs before Page_Load.
        /// </summary>
        public string paperAccuracyText = string.Empty;
        public string questionNumberText = string.Empty;
        public string accuracyText = string.Empty;
        public string expandAnswerText = string.Empty;
        public string collapseAnswerText = string.Empty;
        protected override void InitializeCulture()
        {
            base.InitializeCulture();
            // Resource lookups follow the current UI culture, so these texts match the culture in
            // effect for the request.
            paperAccuracyText  = Resources.Resource.String7 ;
            questionNumberText  = Resources.Resource.String3 ;
            accuracyText  = Resources.Resource.String2 ;
            expandAnswerText = Resources.Resource.String29;
            collapseAnswerText = Resources.Resource.String30;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                var limit = CustomResponse.GetResponse("lc");
                var lastclicktype = CustomResponse.GetResponse("cl");
                var oper = CustomResponse.GetResponse("oper");
                var gridClickData = CustomResponse.GetResponse("cd");
                var gridId = CustomResponse.GetResponse("id");
                // Any other "oper" value, or none at all, leaves the page to render normally.
                switch (oper)
                {
                    case "loaddata":
                        LoadData(Page.Response);
                        break;
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Response.End in LoadData raises this exception. Rethrowing it here keeps it out
                // of the error log below.
                throw;
            }
            catch (Exception ex)
            {
                // Other failures are only logged, and the page then renders as usual.
                LogerHelper.WriteLog(ex.ToString());
            }
        }

        private void LoadData(HttpResponse response)
        {
            var chartData = new Dictionary<string, double>();
            string jsonData = string.Empty;
            string xValues = string.Empty;
            using (var db = new DataContext())
            {
                #region 由云端数据转为统计数据格式
                var examItemList = new List<ExamItemInfo>();

                // Only the newest exam record by time is used. If none exists, the answer key
                // stays empty and the output is "[];[]".
                var exam = db.ExamData
                    .Where(e => e.lessonid == Config.Instance.CurrentLessionId && e.paperid == Config.Instance.CurrentPaperId)
                    .OrderByDescending(e => e.time)
                    .FirstOrDefault();
                if (exam != null)
                {
                    var paper = Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(exam.exampath);
                    if (paper != null)
                    {
                        foreach (var palevelEntity in paper.palevel)
                        {
                            foreach (var paContentEntity in palevelEntity.pacont)
                            {
                                foreach (var paQaContentEntity in paContentEntity.paqacont)
                                {
                                    foreach (var paQaMainContentEntity in paQaContentEntity.paqamaincont)
                                    {
                                        // Builds one entry per sub-question across four levels of
                                        // nesting. The entry keeps the group number, the question
                                        // number, the cloud id, the type and the text of the first
                                        // answer item.
                                        var ei = new ExamItemInfo();
                                        ei.paperid = paper.pauuid;
                                        ei.papermainnum = paQaContentEntity.paqamainnum;
                                        ei.paperquestionnum = paQaMainContentEntity.paqanum;
                                        ei.paperquestionid = paQaMainContentEntity.paqacloudnum;
                                        ei.qans = paQaMainContentEntity.paqaitem.qans[0].qaitemcont;
                                        ei.type = paQaContentEntity.paqamaintype;
                                        examItemList.Add(ei);
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                #region 将stuItem转为Title_Accuracy for Chart
                // All stored answers for the paper are loaded once with ToList, and each question
                // then filters them in memory.
                var stuItem = db.ItemData.Where(d => d.paperid == Config.Instance.CurrentPaperId
                                                     && d.lessionid == Config.Instance.CurrentLessionId).ToList();

                // The divisor is the count of students registered for the paper, not the count of
                // students who answered. A missing answer therefore lowers accuracy.
                int total = db.Students.Count(s => s.paperid == Config.Instance.CurrentPaperId
                                                    && s.lessonid == Config.Instance.CurrentLessionId);

                
                foreach (var ei in examItemList)
                {
                    int optionCount = 0;
                    if (ei.type != UQustionType.MultipleChoice)
                    {
                        // For other question types the stored option must equal the answer text
                        // exactly.
                        optionCount = stuItem.Where(item => item.paperquestionid == ei.paperquestionid && item.paperoption == ei.qans).Count();
                    }
                    else
                    {
                        // A multiple-choice answer counts when both strings, split on ';', have
                        // the same length and every student part appears in the key. For example,
                        // the key "A;C" accepts "C;A" but rejects "A".
                        var multi = stuItem.Where(item => item.paperquestionid == ei.paperquestionid).ToList();
                        foreach (var stuOption in multi)
                        {
                            var items = stuOption.paperoption.Split(';');
                            var ansStr = ei.qans.Split(';');
                            bool equal = true;
                            if (items.Length == ansStr.Length)
                            {
                                foreach (var s in items)
                                {
                                    if (!ansStr.Contains(s))
                                    {
                                        equal = false;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                equal = false;
                            }
                            if (equal)
                            {
                                optionCount++;
                            }
                        }
                    }
                    double accuracy = 0;
                    if (total != 0)
                    {
                        // The ratio is rounded to two decimals. For example, 15 of 30 students
                        // gives 0.5, which is stored below as 50.
                        accuracy = Math.Round((double) optionCount/(double)total,2);
                    }

                    if (accuracy <= 0)
                    {
                        // A zero score becomes -0.1, stored as -10, so the output step can give it
                        // its own bar.
                        accuracy = -0.1;//决定让零分拥有颜色表示
                    }

                    // Keys look like "2.5" (group.question). Dictionary.Add throws on a repeated
                    // key, and Page_Load catches and logs that exception.
                    chartData.Add($"{ei.papermainnum}.{ei.paperquestionnum}", accuracy*100);
                }
                #endregion
            }

            StringBuilder sb = new StringBuilder();
            StringBuilder colorsb = new StringBuilder();
            // The output is two lists joined by ';': unquoted keys, then 'value@colour' entries.
            // For example, "[1.1,1.2];['50@green','100@firebrick']".
            sb.Append("[");
            colorsb.Append("[");
            var i = 1;
            foreach (var item in chartData)
            {
                sb.Append(item.Key);
                // Positive scores get a green bar at their own percentage. Zero scores, stored as
                // negative, get a firebrick bar drawn at full height.
                if (item.Value > 0)
                    colorsb.Append($"'{item.Value}@{"green"}'");
                else
                    colorsb.Append($"'{100}@{"firebrick"}'");
                // The counter adds commas between entries but not after the last one.
                if (i < chartData.Count)
                {
                    sb.Append(",");
                    colorsb.Append(",");
                }
                i++;
            }
            sb.Append("]");
            colorsb.Append("]");
            jsonData = sb.ToString() + ";" + colorsb.ToString();

            response.Write(jsonData);

            // Ends the response so no page markup follows the data. This throws
            // ThreadAbortException, which Page_Load rethrows.
            response.End();
        }
    }
}
