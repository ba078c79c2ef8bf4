using System.Collections.Generic;
using System.Linq;
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.ClassModel
{
    /// <summary>
    /// 当前随堂测试（选择、判断）的学生答案和统计
    /// </summary>
    public class TimelyTestStatisticeAnswer
    {
        private static readonly TimelyTestStatisticeAnswer _instance = new TimelyTestStatisticeAnswer();

        private readonly object sync = new object();

        private string _taskId;

        /// <summary>
        /// 学生Id -> 答案
        /// </summary>
        private Dictionary<string, string> _answers = new Dictionary<string, string>();

        public static TimelyTestStatisticeAnswer Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 当前测试是否为主观题（答案为文件）
        /// </summary>
        public bool IsSubjectTest { get; set; }

        /// <summary>
        /// 开始新的测试
        /// </summary>
        public void ClearState()
        {
            lock (sync)
            {
                _taskId = null;
                _answers.Clear();
                IsSubjectTest = false;
            }
        }

        /// <summary>
        /// 记录学生的答案；学生第一次提交时返回 true
        /// </summary>
        public bool StudentSubmitAnswer(string studentId, string answers, string taskid)
        {
            lock (sync)
            {
                if (_taskId != taskid)
                {
                    _taskId = taskid;
                    _answers.Clear();
                }
                bool first = !_answers.ContainsKey(studentId);
                _answers[studentId] = answers;
                return first;
            }
        }

        public string GetStudentAnswer(string studentId)
        {
            lock (sync)
            {
                string answer;
                return _answers.TryGetValue(studentId, out answer) ? answer : string.Empty;
            }
        }

        /// <summary>
        /// 各答案的人数百分比（75 即 75%）和学生；该测试还没有答案时为 null
        /// </summary>
        public TestingQuestion GetTeacherTimelyTestStatiStice(string taskid)
        {
            lock (sync)
            {
                if (_taskId != taskid || _answers.Count == 0)
                    return null;
                var question = new TestingQuestion() { panswer = new List<TestingAnswer>() };
                foreach (var group in _answers.GroupBy(a => a.Value).OrderBy(g => g.Key))
                {
                    question.panswer.Add(new TestingAnswer()
                    {
                        pcontent = group.Key,
                        pcontent_text = group.Key,
                        pscale = (float)System.Math.Round(100.0 * group.Count() / _answers.Count),
                        pstudent = group.Select(a => ToStudent(a.Key)).ToList()
                    });
                }
                return question;
            }
        }

        private static Student ToStudent(string studentId)
        {
            var user = Global.Instance.GetUser(studentId);
            return new Student()
            {
                pstudentid = studentId,
                pstudentname = user == null ? string.Empty : user.UserName,
                pstudentgender = user == null ? 0 : user.Gender
            };
        }
    }
}
