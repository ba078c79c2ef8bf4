/*
 * Looks up one student's answer to one question: it takes that student's resources for the exam,
 * reads the answer data at the path of the one with the highest Order, and scans the answer's
 * nested groups for the item whose anpaqacloudnum equals the question id.
 */
using System;
using System.Linq;
using TraceBoard.Internationality;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Models.Data;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Objects.NewExamAnswerFormat;

namespace TraceBoard.Models.ClassModel
{
    /// <summary>
    /// 全局用
    /// </summary>
    internal partial class Global
    {
        
        /// <summary>
        /// 根据学生id和试卷id，获取某题目的学生作答内容
        /// </summary>
        /// <param name="studentId">学生id</param>
        /// <param name="examinationId">试卷id</param>
        /// <param name="questionId">问题id</param>
        /// <returns></returns>
        public string GetExaminationQuestionAnswer(string studentId, string examinationId, string questionId)
        {
            TRACEBoard.Logger.Logger.Instance.Debug("Global::GetExaminationQuestionAnswer(studentId={0}, examinationId={1}, questionId={2})", studentId, examinationId, questionId);
            // Stays empty and is returned when no item matches, so a missing answer gives ""
            // instead of an exception.
            string title = string.Empty;
            using (DataContext dataContext = new DataContext())
            {
                // Sorting by Order descending makes First() below take the resource with the
                // largest Order.
                var resources = dataContext.Resources.Where(r => r.UserId == studentId 
                    && r.PackageId == examinationId).OrderByDescending(r => r.Order);
                // No resource at all is an error; the message carries the student id.
                if (resources.Count() <= 0) 
                {
                    throw new ClassModelException(string.Format(ResourceCulture.Instance.GetString("classmodel_message_046"), studentId));
                }
                var answer = Common.GetNewAnswer(resources.First().Path);
                foreach (var question in answer.ans)
                {
                    foreach (var group in question.anmainitem)
                    {
                        foreach (var item in group.anpaqamainitem)
                        {
                            // The first match ends the search, so later items with the same id are
                            // never read.
                            if (item.anpaqacloudnum == questionId)
                            {
                                return item.ancont;
                            }
                        }
                    }
                }
                return title;
            }
        }
    }
}
