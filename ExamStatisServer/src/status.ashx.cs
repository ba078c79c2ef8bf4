/*
 * An ASP.NET handler that receives classroom exam events as JSON in the POST body, with lessonid
 * and paperid taken from the request. It first parses the body only to read its status, then
 * parses the same text again into the type for that event. Send events store the student roster
 * and the paper file. Next, Prev and StudentSubmit events upsert one answer row with its timing.
 * Handin and Collect events upsert every answer, write the whole submission to a file and record
 * its path. The caller gets status 1 on success, or 2 when parsing fails or anything throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using ExamStatisServer.Data;
using ExamStatisServer.Data.Model;
using ExamStatisServer.Objects.Model;
using ExamStatisServer.Objects.RequestData;
using ExamStatisServer.Request.Model;
using ExamStatisServer.Utility;
using Newtonsoft.Json;

namespace ExamStatisServer
{
    /// <summary>
    /// status 的摘要说明
    /// </summary>
    public class statusHandler : System.Web.UI.Page, System.Web.IHttpHandler
    {
        /// <summary>
        /// 返回消息结构
        /// </summary>
        StatisticsServiceReturn responseRet = new StatisticsServiceReturn();

        /// <summary>
        /// 课程Id
        /// </summary>
        private string _lessionid = string.Empty;

        /// <summary>
        /// 试卷Id
        /// </summary>
        private string _paperid = string.Empty;

        /// <summary>
        /// 主处理程序
        /// </summary>
        /// <param name="context"></param>
        public void ProcessRequest(HttpContext context)
        {
            // Any exception from parsing, database or file work is caught below and answered with
            // status 2; responseRet lives on the instance, which IsReusable false keeps to a
            // single request.
            try
            {
                context.Response.ContentType = "text/plain;charset=utf-8";
                // Clears any buffered output so that the reply body holds only the serialized
                // responseRet.
                context.Response.Clear();

                // The HttpRequest indexer looks in the query string, form, cookies and server
                // variables, and gives null when the key is absent.
                this._lessionid = context.Request["lessonid"];
                this._paperid = context.Request["paperid"];

                // StudentSendNext reads these values back from Config.Instance when it looks up
                // ExamData, so they must be set before dispatch.
                Config.Instance.CurrentLessionId = this._lessionid;
                Config.Instance.CurrentPaperId = this._paperid;

                LogerHelper.WriteLog(string.Format("status接口调用,Get传值:lessonid={0},paperid={1}", this._lessionid, this._paperid));

                // If reading fails, PostInput returns the exception message instead of JSON, and
                // that text is parsed here like any other body.
                var jsonText = this.PostInput(context.Request);

                LogerHelper.WriteLog(string.Format("status接口调用,Post传值:Json={0}", jsonText));

                // Json.NET returns null for an empty body or the literal null, which is answered
                // with status 2 and nothing stored.
                var statusData = JsonConvert.DeserializeObject<StatusData>(jsonText);
                if (statusData == null)
                {
                    this.responseRet.status = 2;
                    context.Response.Write(JsonConvert.SerializeObject(this.responseRet));
                    LogerHelper.WriteLog("PostJson解析错误：" + jsonText);

                    return;
                }

                //发试卷
                if (statusData.status == StatusType.Send)
                {
                    // The same JSON text is parsed again into the richer type for each branch; a
                    // status that matches no branch stores nothing but still gets status 1.
                    this.SendExem(JsonConvert.DeserializeObject<SendExamData>(jsonText));
                }
                else if (statusData.status == StatusType.Next
                    || statusData.status == StatusType.Prev
                    || statusData.status == StatusType.StudentSubmit)
                {
                    this.StudentSendNext(JsonConvert.DeserializeObject<StudentSendNextData>(jsonText));
                }
                else if (statusData.status == StatusType.Handin
                    || statusData.status == StatusType.Collect)
                {
                    this.StuSubmitExam(JsonConvert.DeserializeObject<StuSubmitExamData>(jsonText));
                }

                // Reached after any branch returns, including the early returns those methods take
                // when data is null.
                this.responseRet.status = 1;
                context.Response.Write(JsonConvert.SerializeObject(this.responseRet));

                LogerHelper.WriteLog(string.Format("status接口调用,返回={0}", JsonConvert.SerializeObject(this.responseRet)));
            }
            catch (Exception ex)
            {
                this.responseRet.status = 2;
                context.Response.Write(JsonConvert.SerializeObject(this.responseRet));

                LogerHelper.WriteLog(ex.ToString());
            }
        }

        /// <summary>
        /// 学生交卷（活动结束）
        /// </summary>
        /// <param name="examData"></param>
        private void StuSubmitExam(StuSubmitExamData examData)
        {
            // A hand-in without data stores nothing, and ProcessRequest still replies with status
            // 1.
            if (examData.data == null)
            {
                return;
            }

            var studAnswer = examData.data;

            Config.Instance.CurrentLessionId = this._lessionid;
            Config.Instance.CurrentPaperId = this._paperid;

            #region 转换 drac html
            // Normalizes multiple-choice answers before they are saved or written to file, so that
            // the database row and the file both hold the trimmed text. For example, "A;C;"
            // becomes "A;C", and a null answer becomes an empty string.
            foreach (var ans in studAnswer.ans)
            {
                foreach (var anmainItem in ans.anmainitem)
                {
                    if (anmainItem.anpaqamaintype == UQustionType.MultipleChoice)
                    {
                        foreach (var item in anmainItem.anpaqamainitem)
                        {
                            //去除 SUB的多余,
                            if (!string.IsNullOrEmpty(item.ancont) && item.ancont.Substring(item.ancont.Length - 1) == ";")
                            {
                                item.ancont = item.ancont.Substring(0, item.ancont.Length - 1);
                            }

                            if (string.IsNullOrEmpty(item.ancont))
                            {
                                item.ancont = string.Empty;
                            }
                        }
                    }
                }
            }
            #endregion

            #region 保存学生答案到数据库
            // The first context upserts one ItemData row per answered item, matched by lesson,
            // paper, student and the item's cloud question id.
            using (DataContext dbContext = new DataContext())
            {
                foreach (Answer ans in studAnswer.ans)  //answer
                {
                    foreach (AnswerMainItem anmainitem in ans.anmainitem)  //maintype
                    {
                        foreach (AnswerItem ai in anmainitem.anpaqamainitem)  //item
                        {
                            var itemData = dbContext.ItemData.Where(d => d.lessionid == this._lessionid && d.paperid == this._paperid && d.studentid == examData.data.anstuid && d.paperquestionid == ai.anpaqacloudnum).FirstOrDefault();
                            if (itemData != null)
                            {
                                // Only the option text changes on an existing row; its time and
                                // submittime are kept.
                                itemData.paperoption = ai.ancont;

                                dbContext.Entry<ItemData>(itemData).State = System.Data.Entity.EntityState.Modified;
                            }
                            else
                            {
                                // The .Value calls throw when a main or question number is null;
                                // the exception reaches the catch in ProcessRequest before
                                // SaveChanges, so none of this submission's item rows are saved.
                                dbContext.ItemData.Add(new ItemData()
                                {
                                    KeyID = Guid.NewGuid().ToString("N"),
                                    studentid = examData.data.anstuid,
                                    studentname = examData.data.aname,
                                    gender = 1,
                                    lessionid = this._lessionid,
                                    paperid = studAnswer.anuuid,
                                    papermainnum = anmainitem.anpaqamainnum.Value,
                                    paperquestionnum = ai.anpaqanum.Value,
                                    paperquestionid = ai.anpaqacloudnum,
                                    paperoption = ai.ancont,
                                    time = 1000,
                                    submittime = 2000,
                                });
                            }
                        }
                    }
                }
                // One SaveChanges commits every update and insert from the loops above together.
                dbContext.SaveChanges();
            }
            #endregion

            #region 保存答题结果到文件
            using (DataContext dbContext = new DataContext())
            {
                // Each hand-in writes a file under a fresh GUID name, so a repeated hand-in
                // creates a new file, and AnswerData is pointed at the newest one below.
                var guid = Guid.NewGuid();
                var answerId = guid.ToString("N");
                var resultFileName = string.Format("{0}.json", answerId);
                var resultFilePath = Path.Combine(Config.Instance.DataDir, "Answer", resultFileName);
                if (!Directory.Exists(Path.Combine(Config.Instance.DataDir, "Answer")))
                {
                    Directory.CreateDirectory(Path.Combine(Config.Instance.DataDir, "Answer"));
                }

                // Serializes the submission after the trimming above, so the file holds the
                // normalized options.
                var jsonData = JsonConvert.SerializeObject(examData.data);

                // File.CreateText creates or overwrites the file, writing UTF-8 text.
                using (var sw = File.CreateText(resultFilePath))
                {
                    sw.Write(jsonData);
                    sw.Flush();
                }

                // Adds a roster row for a student who handed in without an earlier Send listing
                // them; gender and photourl get fixed values.
                var countStudent = dbContext.Students.Count(s => s.lessonid == this._lessionid && s.paperid == this._paperid && s.studentid == examData.data.anstuid);
                if (countStudent <= 0)
                {
                    dbContext.Students.Add(new Students()
                    {
                        KeyID = Guid.NewGuid().ToString("N"),
                        lessonid = this._lessionid,
                        paperid = this._paperid,
                        studentid = examData.data.anstuid,
                        studentname = examData.data.aname,
                        gender = 1,
                        photourl = ""
                    });
                }

                // One AnswerData row is kept per student, lesson and paper; an existing row gets
                // only the new file path, and its time is kept.
                var countAnswer = dbContext.AnswerData.Count(a => a.lessonid == this._lessionid && a.paperid == this._paperid && a.stuid == examData.data.anstuid);
                if (countAnswer <= 0)
                {
                    dbContext.AnswerData.Add(new AnswerData()
                    {
                        KeyID = Guid.NewGuid().ToString("N"),
                        lessonid = this._lessionid,
                        paperid = this._paperid,
                        time = examData.time,
                        answerpath = resultFilePath,
                        stuid = examData.data.anstuid,
                        stuname = examData.data.aname
                    });
                }
                else
                {
                    var ans = dbContext.AnswerData.Where(a => a.lessonid == this._lessionid && a.paperid == this._paperid && a.stuid == examData.data.anstuid).FirstOrDefault();
                    if (ans != null)
                    {
                        ans.answerpath = resultFilePath;

                        dbContext.Entry<AnswerData>(ans).State = System.Data.Entity.EntityState.Modified;
                    }
                }

                // Saved separately from the item rows, so if the file write or this save throws,
                // the item rows stay committed while the file record is not.
                dbContext.SaveChanges();
            }
            #endregion
        }

        /// <summary>
        /// 学生答题
        /// </summary>
        /// <param name="examData"></param>
        private void StudentSendNext(StudentSendNextData examData)
        {
            // Without data nothing is stored, and the caller still receives status 1.
            if (examData.data == null)
            {
                return;
            }

            var student = examData.data;

            // Stays -1 when no exam record or question type is found, which leaves the trailing
            // semicolon in place below.
            int int_itemtype = -1;
            //老师本地活动结束后，老师点击已开始作答按钮时，若无隐藏域参数，默认取课堂id和试卷id参数
            Config.Instance.CurrentLessionId = this._lessionid;
            Config.Instance.CurrentPaperId = this._paperid;

            using (DataContext dbContext = new DataContext())
            {
                // Takes the most recent exam sent for the lesson and paper stored in
                // Config.Instance, ordered by its time value.
                var examEntity = dbContext.ExamData.Where(e => e.lessonid == Config.Instance.CurrentLessionId && e.paperid == Config.Instance.CurrentPaperId).OrderByDescending(e => e.time).FirstOrDefault();
                if (examEntity != null)
                {
                    // Loads the stored paper JSON from the file path saved by SendExem, in order
                    // to find the type of the answered question.
                    var examcontent = Common.Instance.ParserTestingJsonObject<StudentExamintionContentNew>(examEntity.exampath);//获取试卷类型
                    if (examcontent != null)
                    {
                        int_itemtype = Common.Instance.GetItemType(examcontent, student.paperquestionid);
                    }
                }
            }

            // Only multiple-choice answers drop one trailing semicolon; for example, "B;D;" is
            // saved as "B;D".
            if (int_itemtype == UQustionType.MultipleChoice && !string.IsNullOrEmpty(student.paperoption) && student.paperoption.Substring(student.paperoption.Length - 1) == ";")
            {
                student.paperoption = student.paperoption.Substring(0, student.paperoption.Length - 1);
            }

            using (DataContext dbContext = new DataContext())
            {
                // Counts the row for this exact question, to decide between update and insert.
                var itemDataCount = dbContext.ItemData.Count(itd => itd.lessionid == this._lessionid && itd.paperid == this._paperid && itd.paperquestionid == student.paperquestionid && itd.studentid == student.studentid);
                // All of this student's rows in the lesson and paper; the query runs when Count
                // and OrderByDescending are called below.
                var items = dbContext.ItemData.Where(itd => itd.lessionid == this._lessionid && itd.paperid == this._paperid && itd.studentid == student.studentid);

                //以最后一个itemdata作为用时上一个的时间起点
                var time = int.Parse(examData.time);
                // Time spent is measured from the student's latest saved submittime. For example,
                // examData.time "95000" with a latest submittime of 60000 gives 35000, and a first
                // answer stores the full 95000. The latest row may be this same question's row
                // when it is answered again. int.Parse throws on a non-numeric time, and that
                // exception is answered with status 2.
                if (items.Count() > 0)
                {
                    time = int.Parse(examData.time) - items.OrderByDescending(li => li.submittime).First().submittime;
                }

                if (itemDataCount > 0)
                {

                    // If duplicate rows exist, FirstOrDefault updates only one of them.
                    var item = dbContext.ItemData.Where(itd => itd.lessionid == this._lessionid && itd.paperid == this._paperid && itd.paperquestionid == student.paperquestionid && itd.studentid == student.studentid).FirstOrDefault();

                    item.paperoption = student.paperoption;
                    item.time = time;//时间起点重置
                    // Stores the raw client time, which becomes the starting point for the next
                    // answer's duration.
                    item.submittime = int.Parse(examData.time);  //提交时间数值

                    dbContext.Entry<ItemData>(item).State = System.Data.Entity.EntityState.Modified;
                }
                else
                {
                    dbContext.ItemData.Add(new ItemData()
                    {
                        KeyID = Guid.NewGuid().ToString("N"),
                        studentid = student.studentid,
                        studentname = student.studentname,
                        gender = student.gender,
                        lessionid = this._lessionid,
                        paperid = student.paperid,
                        papermainnum = student.papermainnum,
                        paperquestionnum = student.paperquestionnum,
                        paperquestionid = student.paperquestionid,
                        paperoption = student.paperoption,
                        time = time,
                        submittime = int.Parse(examData.time),
                    });
                }


                // A single save commits either the update or the insert.
                dbContext.SaveChanges();
            }
        }

        /// <summary>
        /// 发送试卷给学生
        /// </summary>
        /// <param name="examData"></param>
        private void SendExem(SendExamData examData)
        {
            // A send without data stores nothing, and the caller still receives status 1.
            var exam = examData.data;
            if (exam == null)
            {
                return;
            }

            //老师本地活动开始后，点击开始作答按钮后设置当前课程id为隐藏域
            Config.Instance.CurrentLessionId = this._lessionid;
            Config.Instance.CurrentPaperId = this._paperid;

            using (DataContext dbContext = new DataContext())
            {
                #region 保存学生信息到数据库
                // Inserts only students with no existing row for this lesson and paper; existing
                // rows are not updated. Count queries the database and not the pending adds, so a
                // student id listed twice in one request is added twice.
                foreach (var stu in exam.students)  //遍历学生，写入数据库基本表
                {
                    var stuCount = dbContext.Students.Count(s => s.lessonid == this._lessionid && s.paperid == this._paperid && s.studentid == stu.studentid);  //学生记录不存在时写入

                    if (stuCount <= 0)
                    {
                        dbContext.Students.Add(new Students()
                        {
                            KeyID = Guid.NewGuid().ToString("N"),
                            lessonid = this._lessionid,
                            paperid = this._paperid,
                            studentid = stu.studentid,
                            studentname = stu.studentname,
                            gender = stu.gender,
                            photourl = stu.photourl,
                        });
                    }
                }

                #endregion

                #region 保存试卷到文件
                {
                    // Every send writes a new file and a new ExamData row, and StudentSendNext
                    // uses the latest one by time.
                    var guid = Guid.NewGuid();
                    var examId = guid.ToString("N");
                    var examFileName = string.Format("{0}.json", examId);
                    var examFilePath = Path.Combine(Config.Instance.DataDir, "Exam", examFileName);
                    if (!Directory.Exists(Path.Combine(Config.Instance.DataDir, "Exam")))
                    {
                        Directory.CreateDirectory(Path.Combine(Config.Instance.DataDir, "Exam"));
                    }
                    var jsonData = JsonConvert.SerializeObject(exam.paper);
                    // Turns [img]url[/img] markers in the serialized paper into img tags, with the
                    // URL attribute-encoded. For example, "[img]a.png[/img]" becomes "<img
                    // src='a.png' />". Markers whose URL contains a square bracket are not
                    // matched.
                    jsonData = System.Text.RegularExpressions.Regex.Replace(jsonData, @"\[img\]([^\[\]]+)\[/img\]", m => "<img src='" + HttpUtility.HtmlAttributeEncode(m.Groups[1].Value) + "' />");

                    using (var sw = File.CreateText(examFilePath))
                    {
                        sw.Write(jsonData);
                        sw.Flush();
                    }

                    dbContext.ExamData.Add(new ExamData()
                    {
                        KeyID = Guid.NewGuid().ToString("N"),
                        lessonid = this._lessionid,
                        paperid = this._paperid,
                        time = examData.time,
                        exampath = examFilePath,
                    });
                    // Commits the roster inserts and the exam record together, after the file has
                    // been written.
                    dbContext.SaveChanges();
                }
                #endregion

            }
        }

        /// <summary>
        /// 接口调用接收Post的参数值
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private string PostInput(HttpRequest request)
        {
            try
            {
                Stream stream = request.InputStream;
                int len = 0;
                // The buffer is sized to the whole body, so each Read call can fill it in one
                // pass; the loop stops when Read returns 0.
                byte[] result = new byte[stream.Length];
                StringBuilder strbuilder = new StringBuilder();

                while ((len = stream.Read(result, 0, (int)stream.Length)) > 0)
                {
                    // Each chunk that is read is decoded as UTF-8 and appended.
                    strbuilder.Append(Encoding.UTF8.GetString(result, 0, len));
                }

                stream.Flush();
                stream.Close();
                stream.Dispose();

                return strbuilder.ToString();
            }
            catch (Exception ex)
            {
                LogerHelper.WriteLog(ex.ToString());
                // On failure, the exception message is returned as if it were the body, and
                // ProcessRequest then tries to parse it as JSON.
                return ex.Message;
            }
        }

        /// <summary>
        /// Returning false tells ASP.NET not to reuse this instance, so the per-request fields are
        /// never shared between requests.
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
