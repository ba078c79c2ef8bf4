/*
 * Renders one student's answered exam as an HTML file and replies with a URL to that file. The
 * query names the lesson, student, paper and an optional question. The lesson and paper are also
 * stored in Config.Instance, which the accuracy chart page reads later. The newest exam record and
 * the student's answer record are parsed, and answers are keyed by question cloud id. The exam
 * JSON plus those answers go to Tb7ExamHelper, which renders either the whole paper or one
 * question. The POST body is read only to be logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using WelneZo.Datas;
using Newtonsoft.Json;
using System.IO;
using ExamStatisServer.Objects.Model;
using RequestModel = ExamStatisServer.Request.Model;
using ObjectsModel = ExamStatisServer.Objects.Model;
using ExamStatisServer.Data;
using ExamStatisServer.Data.Model;
using ExamStatisServer.Utility;

namespace ExamStatisServer
{
    public class result : System.Web.UI.Page, System.Web.IHttpHandler
    {
        /// <summary>
        /// Per-request values; IsReusable is false, so an instance and these fields are not shared
        /// between requests.
        /// </summary>
        string _lessionid = string.Empty;
        string _studentid = string.Empty;
        string _paperid = string.Empty;
        string _questionid = string.Empty;
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain;charset=utf-8";
            context.Response.Clear();

            //一个键值如果对互有多个值，可用context.Request["键"]以逗号的方式一次列出。
            _lessionid = context.Request["lessonid"];
            _studentid = context.Request["studentid"];
            _paperid = context.Request["paperid"];
            _questionid = context.Request["questionid"];
            // Shared state: this overwrites the lesson and paper that PaperAccuracyChartToPad
            // reports on.
            Config.Instance.CurrentLessionId = _lessionid;
            Config.Instance.CurrentPaperId = _paperid;

            LogerHelper.WriteLog(string.Format("result接口调用,Get传值:lessonid={0},studentid={1},paperid={2},questionid={3}", _lessionid, _studentid, _paperid, _questionid));

            // PostInput returns the exception message instead of the body when reading fails, so
            // this log line may show error text.
            string json = PostInput(context.Request);
            LogerHelper.WriteLog(string.Format("result接口调用,Post传值:Json={0}", json));

            string resultHtml = string.Empty;
            using (DataContext data = new DataContext())
            {
                var examInfo = data.ExamData.Where(e => e.lessonid == _lessionid && e.paperid == _paperid).OrderByDescending(e => e.time).FirstOrDefault();
                // Takes the first answer record for this student with no ordering, unlike the exam
                // lookup, which picks the newest.
                var answerInfo = data.AnswerData.Where(an => an.lessonid == _lessionid && an.paperid == _paperid && an.stuid == _studentid).FirstOrDefault();
                if (examInfo != null && answerInfo != null)
                {
                    StudentExamintionContentNew studentExamintionModel = Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(examInfo.exampath);
                    RequestModel.StudentExamintionAnswerNew newAnsInfo = Common.Instance.ParserTestingJsonObject<RequestModel.StudentExamintionAnswerNew>(answerInfo.answerpath);
                    //问卷Json
                    string examJson = string.Empty;
                    // FileShare.ReadWrite lets the file be read while another process holds it
                    // open for writing.
                    using (FileStream fs = File.Open(examInfo.exampath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            examJson = sr.ReadToEnd();
                            sr.Close();
                            fs.Close();
                        }
                    }
                    //拿到所有题目的答案
                    Dictionary<string, string> answer = new Dictionary<string, string>();
                    foreach (var item in newAnsInfo.ans)
                    {
                        foreach (var asItem in item.anmainitem)
                        {
                            foreach (var aItem in asItem.anpaqamainitem)
                            {
                                // Keyed by cloud id; a later answer for the same id overwrites the
                                // earlier one.
                                answer[aItem.anpaqacloudnum] = aItem.ancont;
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(examJson))
                    {
                        // With no questionid the whole paper is rendered; otherwise only that
                        // question is rendered.
                        if (string.IsNullOrEmpty(_questionid))
                            resultHtml = Tb7ExamHelper.ExamToHtml(examJson, answer);
                        else
                            resultHtml = Tb7ExamHelper.QuestionToHtml(examJson, answer, _questionid);
                    }
                }
            }

            // When the exam or answer record is missing, resultHtml is still empty here, so an
            // empty HTML file is written and its URL returned.
            string random = Guid.NewGuid().ToString("N");
            string htmlFileName = string.Format("{0}.html", random);
            string htmlPath = Path.Combine(Config.Instance.DataDir, "htmlfiles", htmlFileName);
            if (!Directory.Exists(Path.Combine(Config.Instance.DataDir, "htmlfiles")))
                Directory.CreateDirectory(Path.Combine(Config.Instance.DataDir, "htmlfiles"));
            using (StreamWriter sw = File.CreateText(htmlPath))
            {
                sw.Write(resultHtml);
                sw.Flush();
            }
            // Local_Addr is the server address the request arrived on, so the returned URL points
            // back through the same interface.
            string localAddr = context.Request.ServerVariables.Get("Local_Addr").ToString();
            string path = string.Format(@"http://{0}:{1}/htmlfiles/{2}", localAddr, Config.Instance.ServerPort, htmlFileName);
            context.Response.Write(path);
            LogerHelper.WriteLog(string.Format("result接口调用,返回值={0}", path));
        }

        /// <summary>
        /// 读取请求的Post内容
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private string PostInput(HttpRequest request)
        {
            try
            {
                Stream s = request.InputStream;
                int count = 0;
                // The buffer is sized to the whole stream length, and each chunk read is decoded
                // as UTF-8.
                byte[] buffer = new byte[s.Length];
                StringBuilder builder = new StringBuilder();
                while ((count = s.Read(buffer, 0, (int)s.Length)) > 0)
                {
                    builder.Append(Encoding.UTF8.GetString(buffer, 0, count));
                }
                s.Flush(); s.Close(); s.Dispose();
                return builder.ToString();

            }
            catch (Exception exp)
            {
                LogerHelper.WriteLog(exp.ToString());
                // Errors never propagate; the caller receives the message text as if it were the
                // posted body.
                return exp.Message;
            }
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
