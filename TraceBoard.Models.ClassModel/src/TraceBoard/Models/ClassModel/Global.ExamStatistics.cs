/*
 * Builds answer statistics for each question of one examination package. The teacher's exam file,
 * found through the package's resources, yields the questions keyed by cloud number. Each
 * submitting student's answer file is then flattened into dynamic records, with a blank record
 * added for every question the student skipped. The records are grouped by question and then by
 * answer text, and percentages are taken over the number of students who submitted. The groups are
 * then copied into an ExamintionStatistics object, and the database context is disposed in every
 * case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.ClassModel.Utility;


using TRACEBoard.Logger;

using TraceBoard.Internationality;
using TraceBoard.Models.Exceptions;

namespace TraceBoard.Models.ClassModel
{
    partial class Global
    {
        /// <summary>
        /// 取得習題統計資料
        /// </summary>
        /// <param name="examinationId">習題ID</param>
        /// <returns></returns>
        public TraceBoard.Models.Objects.ExamintionStatistics GetExamintionStatistics(string examinationId)
        {
            Logger.Instance.Debug("Global::GetExamintionStatistics(examinationId={0})", examinationId);

            // The context is created before the try so that the finally block can always dispose
            // it, including on early return or exception.
            DataContext db = new DataContext();
            try
            {
                // 取得資料來源
                var package = db.Packages.First(p => p.PackageType == "examination" && p.PackageId == examinationId);
                // This query is deferred, so Count, the teacher lookup and each per-student filter
                // run it again. The descending Order means First() picks the resource with the
                // highest Order for a user.
                var coursewares = (
                        from r in db.Resources
                        join p in db.Packages on r.PackageId equals p.PackageId
                        where p.PackageType == "examination" && p.PackageId == examinationId
                        orderby r.Order descending
                        select r
                        );

                // This ClassModelException is caught by the first catch below and rethrown
                // unchanged, so it keeps its own message instead of the generic one.
                if (coursewares.Count() == 0)
                {
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_029"));
                }

                // First() throws when the teacher has no resource in the package, and that ends in
                // the generic catch with message_045.
                string path = coursewares.Where(r => r.UserId == Teacher.UserId).First().Path;
                Objects.NewExamFormat.StudentExamintionContentNew work = Common.GetNewExam(path);

                // 取得題庫快照
                Dictionary<string, Objects.NewExamFormat.QuestionEntity> questions = new Dictionary<string, Objects.NewExamFormat.QuestionEntity>();
                // Walks level, content, qa content and main content. Only entries with a non-null
                // cloud number are kept, and for a duplicate number the first item found wins.
                foreach (Objects.NewExamFormat.PaLevelEntity level in work.palevel)
                {
                    foreach (Objects.NewExamFormat.PaContentEntity pa in level.pacont)
                    {
                        foreach (Objects.NewExamFormat.PaqaContentEntity paqa in pa.paqacont)
                        {
                            foreach (Objects.NewExamFormat.PaqaMainContentEntity para in paqa.paqamaincont)
                            {
                                if (para.paqacloudnum != null)
                                {
                                    Logger.Instance.Debug("GetExamintionStatistics: add {0}", para.paqacloudnum);
                                    if (!questions.ContainsKey(para.paqacloudnum))
                                    {
                                        questions.Add(para.paqacloudnum, para.paqaitem);
                                    }
                                }
                            }
                        }
                    }
                }

                // With no identifiable questions the method returns null rather than an empty
                // statistics object, so callers must check for null.
                if (questions.Count == 0)
                {
                    return null;
                }

                var answerList = new List<dynamic>();

                // Denominator for every percentage below. It counts only students with at least
                // one resource. If it stays zero, answerList is empty, no groups exist and no
                // division happens.
                int users_total = 0;
                foreach (var user in AllStudents)
                {
                    var studentAnswers = (
                            from r in coursewares
                            where r.UserId == user.UserId
                            select r
                            );

                    // Students without a resource are left out entirely instead of being counted
                    // as blank.
                    if (studentAnswers.Count() != 0)
                    {
                        users_total++;
                        string studentId = user.UserId;
                        string studentName = user.UserName;
                        int studentGender = user.Gender;
                        // Uses the student's resource with the highest Order, because of the
                        // descending sort.
                        Objects.NewExamAnswerFormat.StudentExamintionAnswerNew answer = Common.GetNewAnswer(studentAnswers.First().Path);

                        // Tracks which question ids this student answered, so the loop below can
                        // add blanks for the rest.
                        List<string> ids = new List<string>();
                        foreach (var questionAnswer in answer.ans)
                        {
                            if (questionAnswer.anmainitem != null)
                            {
                                foreach (var item in questionAnswer.anmainitem)
                                {
                                    //取出item裡面的anpaqamainitem (item.anpaqamainitem)
                                    foreach (var mainItem in item.anpaqamainitem)
                                    {
                                        // Answers without a cloud number are dropped. An answered
                                        // id that is missing from the question snapshot still
                                        // becomes a record, and later questions[item.id] throws,
                                        // ending in message_045.
                                        if (!string.IsNullOrEmpty(mainItem.anpaqacloudnum))
                                        {
                                            dynamic ans = new System.Dynamic.ExpandoObject();
                                            ans.questionId = mainItem.anpaqacloudnum;
                                            ans.answerContent = mainItem.ancont;
                                            ans.studentId = studentId;
                                            // answer and answerContent hold the same text, but
                                            // only answer is read when grouping.
                                            ans.answer = mainItem.ancont;
                                            ans.studentName = studentName;
                                            ans.studentGender = studentGender;

                                            answerList.Add(ans);
                                            ids.Add(mainItem.anpaqacloudnum);
                                        }
                                    }
                                }
                            }
                        }

                        // Adds an empty-answer record for each snapshot question this student did
                        // not answer. For example, with three questions and only q1 answered, two
                        // blank records are added, so every submitter appears under every
                        // question.
                        foreach (var kv in questions)
                        {
                            dynamic ans = new System.Dynamic.ExpandoObject();

                            if (!ids.Contains(kv.Key))
                            {
                                ans.questionId = kv.Key;
                                ans.answerContent = kv.Value.GetContent();
                                ans.studentId = studentId;
                                ans.answer = "";
                                ans.studentName = studentName;
                                ans.studentGender = studentGender;
                                answerList.Add(ans);
                            }

                        }
                    }
                }

                // right is the share of non-blank answers, not of correct ones. With 4 submitters
                // and 3 non-blank answers it is Math.Round(75.0) = 75. Math.Round uses banker's
                // rounding, so 5 of 8 (62.5) gives 62.
                var questionGroups = (from s in answerList
                         group s by s.questionId into g
                         select new
                         {
                             id = g.Key,
                             label = g.Key + ".",
                             right = System.Math.Round(100.0 * g.Count(a => !string.IsNullOrWhiteSpace(a.answer)) / users_total),
                             ans = from a1 in g
                                   group a1 by a1.answer into ga
                                   select new
                                   {
                                       // Groups by the exact answer text, so all blank answers
                                       // ("") form a single group.
                                       cont = ga.Key,
                                       right = System.Math.Round(100.0 * ga.Count() / users_total),
                                       students = from a2 in ga
                                                  select new
                                                  {
                                                      studentId = a2.studentId,
                                                      studentName = a2.studentName,
                                                      studentGender = a2.studentGender
                                                  }
                                   }
                         });

                TraceBoard.Models.Objects.ExamintionStatistics stat = new TraceBoard.Models.Objects.ExamintionStatistics();
                stat.phomework = new List<TraceBoard.Models.Objects.ExaminationQuestion>();
                // item is dynamic because the groups are anonymous types, and enumerating here is
                // what runs the grouping query.
                foreach (dynamic item in questionGroups)
                {
                    // Builds the label from the question's sequence number and text. Beyond 15
                    // characters it is cut to 15 and "..." is added, so a 20-character label
                    // becomes 18 characters.
                    string qContent = work.GetContentSequence(item.id) + "." + questions[item.id].GetContent();
                    if (qContent.Length > 15)
                    {
                        qContent = qContent.Substring(0, 15) + "...";
                    }
                    Objects.ExaminationQuestion examQuestion = new Objects.ExaminationQuestion();
                    examQuestion.pquestionid = item.id;
                    examQuestion.pquestion = qContent;
                    examQuestion.panswer = new List<Objects.ExaminationAnswer>();

                    // The percentage is a double from Math.Round and is narrowed to float for the
                    // output object.
                    examQuestion.prightscale = (float)item.right;

                    examQuestion.prightanswer = questions[item.id].GetChoiseContent();

                    // Sorting by answer text puts the empty-string group first, so the no-answer
                    // entry leads the list.
                    var ans = from s in (IEnumerable<dynamic>)item.ans
                              orderby s.cont
                              select s;

                    foreach (var answerGroup in ans)
                    {
                        Objects.ExaminationAnswer examAnswer = new Objects.ExaminationAnswer();

                        examAnswer.pscale = (float)answerGroup.right;

                        // Whitespace-only answers were also counted as blank in the question's
                        // right value, and here they get the localized no-answer label.
                        if (!string.IsNullOrWhiteSpace(answerGroup.cont))
                        {
                            examAnswer.pcontent = answerGroup.cont;
                            // The raw answer text is passed to GetChoiseContent to get the
                            // displayable text for that choice.
                            examAnswer.pcontent_text = questions[item.id].GetChoiseContent(examAnswer.pcontent);
                        }
                        else
                        {
                            examAnswer.pcontent = ResourceCulture.Instance.GetString("classmodel_message_036");
                            examAnswer.pcontent_text = ResourceCulture.Instance.GetString("classmodel_message_036");
                        }

                        examAnswer.pstudent = new List<Objects.Student>();
                        // Lists every student whose answer fell into this group, with id, name and
                        // gender copied over.
                        foreach (var s in answerGroup.students)
                        {
                            Objects.Student student = new Objects.Student();

                            student.pstudentid = s.studentId;
                            student.pstudentname = s.studentName;
                            student.pstudentgender = s.studentGender;

                            examAnswer.pstudent.Add(student);
                        }

                        examQuestion.panswer.Add(examAnswer);
                    }
                    stat.phomework.Add(examQuestion);
                }

                return stat;
            }
            catch (ClassModelException)
            {
                // Rethrowing with throw keeps the original stack trace and message.
                throw;
            }
            catch (Exception e)
            {
                Logger.Instance.Error("GetExamintionStatistics:{0}" + e.ToString());
                // Every other failure is logged in full and replaced by the generic localized
                // message_045.
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_045"));
            }
            finally
            {
                // Runs after a return, including the null return, and after either catch, so the
                // context never leaks.
                db.Dispose();
            }
        }
    }
}
