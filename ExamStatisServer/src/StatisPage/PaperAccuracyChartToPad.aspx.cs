/*
 * Serves per-question accuracy for one paper as plain text when the request carries oper=loaddata.
 * Lesson and paper come from the shared Config.Instance values, which the result handler
 * overwrites on each call, so this page reports whichever lesson and paper were last requested
 * there. LoadData flattens the newest exam definition into one ExamItemInfo per question. It then
 * counts stored answers that equal each question's answer and divides by the number of student
 * rows. InitializeCulture fills the label fields from localized resources before Page_Load runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ExamStatisServer.Data.Model;
using ExamStatisServer.Utility;
using ExamStatisServer.Data;
using Resources;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ExamStatisServer.Objects.Model;

namespace ExamStatisServer.StatisPage
{
    /// <summary>
    /// 正确率
    /// </summary>
    public class PaperAccuracyChartToPad : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        /// <summary>
        /// Label texts set in InitializeCulture from the resource file, after the base call has
        /// applied the request culture.
        /// </summary>
        public string paperAccuracyText = string.Empty;
        public string questionNumberText = string.Empty;
        public string accuracyText = string.Empty;

        protected override void InitializeCulture()
        {
            base.InitializeCulture();
            paperAccuracyText = global::Resources.Resource.String7;
            questionNumberText = global::Resources.Resource.String3;
            accuracyText = global::Resources.Resource.String2;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Only oper decides what happens; the other query values are read but never used
                // below.
                string questionId = CustomResponse.GetResponse("lc");
                string paperId = CustomResponse.GetResponse("cl");
                string oper = CustomResponse.GetResponse("oper");
                string classId = CustomResponse.GetResponse("cd");
                string scId = CustomResponse.GetResponse("id");

                switch (oper)
                {
                    case "loaddata":
                        this.LoadData(this.Page.Response);
                        break;
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Any other error, including a duplicate question key in LoadData, is logged and
                // swallowed, leaving an empty or partial response.
                LogerHelper.WriteLog(ex.ToString());
            }
        }
        /// <summary>
        /// Writes "[keys];[values]" where each key is "section.question" and each value is a
        /// percentage, e.g. "[1.1,1.2];[78,-10]", then ends the response.
        /// </summary>
        private void LoadData(HttpResponse response)
        {
            Dictionary<string, double> dic = new Dictionary<string, double>();
            string returnstr = string.Empty;
            using (DataContext data = new DataContext())
            {
                List<ExamItemInfo> examItemInfoList = new List<ExamItemInfo>();
                // Only the newest exam record (highest time) for the current lesson and paper is
                // used; if none exists, the list stays empty and "[];[]" is written.
                var examData = data.ExamData.Where(e => e.lessonid == Config.Instance.CurrentLessionId && e.paperid == Config.Instance.CurrentPaperId).OrderByDescending(e => e.time).FirstOrDefault();
                if (examData != null)
                {
                    // exampath is the path of the exam JSON file; a null parse result also yields
                    // an empty list.
                    StudentExamintionContentNew studentExamintionModel = Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(examData.exampath);
                    if (studentExamintionModel != null)
                    {
                        foreach (var palevelItem in studentExamintionModel.palevel)
                        {
                            foreach (var pacontItem in palevelItem.pacont)
                            {
                                foreach (var paqacontItem in pacontItem.paqacont)
                                {
                                    foreach (var paqamainitem in paqacontItem.paqamaincont)
                                    {
                                        ExamItemInfo exam = new ExamItemInfo();
                                        exam.paperid = studentExamintionModel.pauuid;
                                        exam.papermainnum = paqacontItem.paqamainnum;
                                        exam.paperquestionnum = paqamainitem.paqanum;
                                        exam.paperquestionid = paqamainitem.paqacloudnum;
                                        // Takes the first entry of qans as the question's answer
                                        // text; a question with an empty qans list throws here.
                                        exam.qans = paqamainitem.paqaitem.qans[0].qaitemcont;
                                        exam.type = paqacontItem.paqamaintype;
                                        examItemInfoList.Add(exam);
                                    }
                                }
                            }
                        }
                    }
                }
                // Loads all answer rows for the paper and lesson once, so each question below
                // filters them in memory.
                var itemDatas = data.ItemData.Where(d => d.paperid == Config.Instance.CurrentPaperId && d.lessionid == Config.Instance.CurrentLessionId).ToList();
                var studentCount = data.Students.Where(s => s.paperid == Config.Instance.CurrentPaperId && s.lessonid == Config.Instance.CurrentLessionId).Count();
                foreach (var ei in examItemInfoList)
                {
                    int itemCounts = 0;
                    // Single-answer types count rows whose chosen option equals the answer string
                    // exactly.
                    if (ei.type != UQustionType.MultipleChoice)
                        itemCounts = itemDatas.Where(item => item.paperquestionid == ei.paperquestionid && item.paperoption == ei.qans).Count();
                    else
                    {
                        //多选,根据相交情况和相同程度来方案
                        List<ItemData> multiItems = itemDatas.Where(item => item.paperquestionid == ei.paperquestionid).ToList();
                        foreach (var mItem in multiItems)
                        {
                            // Both answers are ';'-separated option lists. A row matches when it
                            // has as many parts as the answer and each of its parts appears in the
                            // answer. For example, "C;A" matches "A;C", while "A" does not,
                            // because the lengths differ.
                            string[] mItemSplit = mItem.paperoption.Split(new char[] { ';' });
                            string[] eiSplit = ei.qans.Split(new char[] { ';' });
                            bool isMatch = true;
                            if (mItemSplit.Length == eiSplit.Length)
                            {
                                foreach (var item in mItemSplit)
                                {
                                    if (!eiSplit.Contains(item))
                                    {
                                        isMatch = false;
                                        break;
                                    }
                                }
                            }
                            else
                                isMatch = false;
                            if (isMatch) itemCounts++;
                        }
                    }
                    double accuracy = 0;
                    // Rounded to two decimals, e.g. 7 correct out of 9 students gives 0.777...,
                    // which rounds to 0.78 and is stored as 78.
                    if (studentCount != 0) accuracy = Math.Round(itemCounts / (double)studentCount, 2);
                    // Zero accuracy, or no students at all, becomes -0.1, so the value written is
                    // -10 rather than 0.
                    if (accuracy <= 0) accuracy = -0.1;
                    // Key is "section.question", e.g. "2.3"; a repeated pair makes Add throw.
                    dic.Add(string.Format("{0}.{1}", ei.papermainnum, ei.paperquestionnum), accuracy * 100);
                }

                StringBuilder keys = new StringBuilder();
                StringBuilder values = new StringBuilder();
                keys.Append("[");
                values.Append("[");
                int i = 1;
                foreach (var pair in dic)
                {
                    keys.Append(pair.Key);
                    values.Append(pair.Value);
                    // A separator goes after every pair except the last, so neither list has a
                    // trailing comma.
                    if (i < dic.Count)
                    {
                        keys.Append(",");
                        values.Append(",");
                    }
                    i++;
                }
                keys.Append("]");
                values.Append("]");
                returnstr = keys.ToString() + ";" + values.ToString();
                response.Write(returnstr);
                // Throws ThreadAbortException, which disposes the DataContext on its way out and
                // is rethrown by Page_Load.
                response.End();
            }
        }
    }
}
