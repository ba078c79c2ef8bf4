/*
 * Builds per-question answer statistics for the default pre-homework package. The teacher's latest
 * resource in that package is parsed as the exam, and every question with a cloud number is
 * collected. Each student's latest answer resource is then parsed into one flat record per student
 * per question, with blank records for questions the student did not answer. The records are
 * grouped by question and then by answer text, each ratio is divided by the total student count,
 * and the groups are copied into Question, QuestionAnswer and Student objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Models.Data;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Objects.NewExamAnswerFormat;
using TraceBoard.Models.Objects.NewExamFormat;
using TraceBoard.Models.Objects;
using System.Data.Entity;
using TraceBoard.Internationality;
using TRACEBoard.Logger;
using NewExamFormat = TraceBoard.Models.Objects.NewExamFormat;
using NewExamAnswerFormat = TraceBoard.Models.Objects.NewExamAnswerFormat;

namespace TraceBoard.Models.ClassModel
{
    internal partial class Global
    {
        /// <summary>
        /// カテゴリイベント：予習課題状況の取得
        /// </summary>
        /// <exception cref="ClassModelException"></exception>
        /// <returns>予習課題三画面状況</returns>
        public HomeworkStatistic GetHomeworkStatistics()
        {
            Logger.Instance.Debug("Global::GetHomeworkStatistics()");
            try
            {
                using (DataContext context = new DataContext())
                {

                    // The package must exist and must not have the NotExists status, otherwise a
                    // ClassModelException with a localized message is thrown.
                    Package package = context.Packages.Find(PackageIds.PreHomeworkDefaultPackageId);
                    if (package == null || package.Status == PackageStatusType.NotExists)
                    {
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_061"));
                    }
                    // The teacher resource with the highest Order in the pre-homework package is
                    // used as the exam definition. Older resources are ignored.
                    Resource lastResource = context.Resources.Where(r => (r.UserId == Teacher.UserId) && (r.PackageId == PackageIds.PreHomeworkDefaultPackageId)).OrderByDescending(r => r.Order).FirstOrDefault();
                    
                    if (lastResource == null)
                    {
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_027"));
                    }

                    // The exam is loaded from the resource's file path and then walked level,
                    // content, QA content and main content down to each question entity.
                    NewExamFormat.StudentExamintionContentNew result = Utility.Common.GetNewExam(lastResource.Path);

                    Dictionary<string, NewExamFormat.QuestionEntity> questions = new Dictionary<string, NewExamFormat.QuestionEntity>();
                    foreach (NewExamFormat.PaLevelEntity pal in result.palevel)
                    {
                        foreach (NewExamFormat.PaContentEntity pac in pal.pacont)
                        {
                            foreach (NewExamFormat.PaqaContentEntity paq in pac.paqacont)
                            {
                                foreach (NewExamFormat.PaqaMainContentEntity paqamain in paq.paqamaincont)
                                {
                                    // Only entries with a non-null cloud number become questions,
                                    // and that number is the key used to match student answers. A
                                    // repeated number makes Dictionary.Add throw, and the general
                                    // catch below wraps that exception.
                                    if (paqamain.paqacloudnum != null)
                                    {
                                        Logger.Instance.Debug("GetExamintionStatistics: add {0}", paqamain.paqacloudnum);
                                        questions.Add(paqamain.paqacloudnum, paqamain.paqaitem);
                                    }
                                }
                            }
                        }
                    }

                    if (questions.Count == 0)
                    {
                        // An exam with no numbered questions yields null rather than an empty
                        // statistic, so callers must check for null.
                        return null;
                    }

                    List<dynamic> answerContent = new List<dynamic>();
                    // Every user of Student type is included, whether or not they submitted
                    // anything. This count is later the denominator for all ratios.
                    var students = context.Users.Where(u => (u.UserType== (int)UserType.Student)).ToList();

                    // get answer

                    foreach (User user in students)
                    {
                        // The same rule as for the teacher applies here: only the student's
                        // resource with the highest Order counts as their answer.
                        Resource answer = context.Resources.Where(r =>
                             (r.UserId == user.UserId) &&
                            (r.PackageId == PackageIds.PreHomeworkDefaultPackageId))
                            .OrderByDescending(r => r.Order)
                            .FirstOrDefault();

                        if (answer == null)
                        {
                            // A student without any answer resource still gets one record per
                            // question with an empty answer. They are counted in the blank answer
                            // group, which keeps each question's group sizes summing to the
                            // student count.
                            foreach (KeyValuePair<string, NewExamFormat.QuestionEntity> question in questions)
                            {
                                dynamic record = new System.Dynamic.ExpandoObject();
                                record.questionId = question.Key;
                                record.answerContent = question.Value.GetContent();
                                record.studentId = user.UserId;
                                record.answer = "";
                                record.studentName = user.UserName;
                                record.studentGender = user.Gender;
                                answerContent.Add(record);
                            }
                            continue;
                        }

                        // The answer file is parsed from its path, and answeredIds records which
                        // question numbers it covered.
                        NewExamAnswerFormat.StudentExamintionAnswerNew studentanswer = Utility.Common.GetNewAnswer(answer.Path);
                        List<string> answeredIds = new List<string>();

                        foreach (NewExamAnswerFormat.Answer ans in studentanswer.ans)
                        {
                            if (ans.anmainitem != null)
                            {
                                foreach (NewExamAnswerFormat.AnswerMainItem amain in ans.anmainitem)
                                {
                                    foreach (NewExamAnswerFormat.AnswerItem item in amain.anpaqamainitem)
                                    {
                                        // Items without a cloud number are skipped. The studentId
                                        // comes from the answer file's anstuid, not from
                                        // user.UserId. An id that is not among the exam's
                                        // questions makes the later questions[item.id] lookup
                                        // throw, and the general catch wraps that exception.
                                        if (!String.IsNullOrEmpty(item.anpaqacloudnum))
                                        {
                                            dynamic record = new System.Dynamic.ExpandoObject();
                                            record.questionId = item.anpaqacloudnum;
                                            record.answerContent = item.ancont;
                                            record.answer = item.ancont;
                                            record.studentId = studentanswer.anstuid;
                                            record.studentName = user.UserName;
                                            record.studentGender = user.Gender;
                                            answerContent.Add(record);
                                            answeredIds.Add(item.anpaqacloudnum);
                                        }
                                    }
                                }
                            }
                        }

                        // Each exam question the student's file did not mention is added as a
                        // blank answer under the student's UserId.
                        foreach (KeyValuePair<string, NewExamFormat.QuestionEntity> question in questions)
                        {
                            dynamic record = new System.Dynamic.ExpandoObject();
                            if (!answeredIds.Contains(question.Key))
                            {
                                record.questionId = question.Key;
                                record.answerContent = question.Value.GetContent();
                                record.studentId = user.UserId;
                                record.answer = "";
                                record.studentName = user.UserName;
                                record.studentGender = user.Gender;
                                answerContent.Add(record);
                            }
                        }
                    }

                    // If there are no students, answerContent is empty and no groups are formed,
                    // so this zero is never used as a divisor.
                    int usersTotal = students.Count();


                    // The records are grouped by question id. The outer ratio counts
                    // non-whitespace answers over all students: with 40 students and 30 non-blank
                    // answers it is 0.75. The inner groups split each question by exact answer
                    // string, so 12 students answering "A" out of 40 gives 0.3 for that answer.
                    var questionGroups = from q1 in answerContent
                                  group q1 by q1.questionId into g
                                  select new
                                  {
                                      id = g.Key,
                                      right = (double)g.Count(a => !String.IsNullOrWhiteSpace(a.answer)) / usersTotal,
                                      ans = from a in g
                                            group a by a.answer into ga
                                            select new
                                            {
                                                cont = ga.Key,
                                                right = (double)ga.Count() / usersTotal,
                                                students = from s in ga
                                                           select new
                                                           {
                                                               studentId = s.studentId,
                                                               studentName = s.studentName,
                                                               studentGender = s.studentGender
                                                           }
                                            }
                                  };

                    HomeworkStatistic statistics = new HomeworkStatistic();
                    statistics.phomework = new List<Question>();

                    // Anonymous types are read through dynamic here, which binds because they are
                    // declared in the same assembly.
                    foreach (dynamic item in questionGroups)
                    {
                        string question = questions[item.id].GetContent();
                        // Long question text is cut to 15 characters plus "...", so a 20-character
                        // question is shown as 18 characters.
                        if (question.Length > 15)
                        {
                            question = question.Substring(0, 15) + "...";
                        }

                        Question mquestion = new Question()
                            {
                                pquestionid = item.id,
                                pquestion = question,
                                prightscale = (float)item.right,
                                prightanswer = questions[item.id].GetChoiseContent(),
                                panswer = new List<QuestionAnswer>()
                            };
                        // The answer groups are sorted by answer text, so the empty-string group
                        // of non-answers sorts before any real answer.
                        foreach (dynamic ans in ((IEnumerable<dynamic>)item.ans).OrderBy(s => s.cont))
                        {
                            // A null or whitespace answer is shown as the localized
                            // classmodel_message_036 label in both fields. Otherwise pcontent
                            // keeps the raw answer and pcontent_text is resolved through the
                            // question's GetChoiseContent.
                            QuestionAnswer qa = new QuestionAnswer()
                                {
                                    pscale = (float)ans.right,
                                    pcontent = ans.cont != null ? (ans.cont.Trim() != "" ? ans.cont : TraceBoard.Internationality.ResourceCulture.Instance.GetString("classmodel_message_036")) : TraceBoard.Internationality.ResourceCulture.Instance.GetString("classmodel_message_036"),
                                    pcontent_text = ans.cont != null ? ans.cont.Trim() != "" ? questions[item.id].GetChoiseContent(ans.cont) : TraceBoard.Internationality.ResourceCulture.Instance.GetString("classmodel_message_036") : TraceBoard.Internationality.ResourceCulture.Instance.GetString("classmodel_message_036"),
                                    pstudent = new List<Student>(),
                                };

                            // Every student whose answer fell into this group is listed, including
                            // students who had no answer resource at all.
                            foreach (dynamic s in ans.students)
                            {
                                Student current = new Student()
                                    {
                                        pstudentid = s.studentId,
                                        pstudentname = s.studentName,
                                        pstudentgender = s.studentGender
                                    };

                                qa.pstudent.Add(current);
                            }
                            mquestion.panswer.Add(qa);
                        }
                        statistics.phomework.Add(mquestion);
                    }

                    return statistics;
                }

            }
            catch (ClassModelException)
            {

                // Errors that are already ClassModelException, such as the missing package or
                // missing exam cases, are rethrown unchanged.
                throw;
            }
            catch (Exception e)
            {

                // Any other failure, including file parsing, duplicate keys or lookups, is wrapped
                // with the localized classmodel_message_028 text, and the original exception is
                // kept as the inner exception.
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_028"), e);

            }
        }

    }
}
