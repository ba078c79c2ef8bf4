/*
 * Classroom-facing operations. Most properties and methods pass straight through to
 * Global.Instance or TimelyTestStatisticeAnswer.Instance, so the class and test state lives in
 * those singletons. This class holds only its own lists and GroupState. SaveFlowerData and
 * WaitAllEvaluationFinish query the database directly, and GetGroupDataByRandom deals students
 * into numbered groups in random order.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Exceptions;
using TraceBoard.Core;

using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using TraceBoard.Models.ClassModel.Data;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Xml.XPath;
using TraceBoard.Internationality;
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.ClassModel
{
    public class ClassRoomActivity : IClassRoomActivity, IHost
    {
        /// <summary>
        /// 奖花\转砖的线程锁
        /// </summary>
        private object SaveFlowerDataLock = new object();
        public IServiceHost Host { get; set; }
        
        #region Constructor

        /// <summary>
        /// Only TeacherTasks and AlerdySendTeacherExam are created here. CurrPhotoPreviews,
        /// PptPageInfo and GroupShareResultList stay null until assigned.
        /// </summary>
        public ClassRoomActivity()
        {
            AlerdySendTeacherExam = new List<TeacherSendExam>();
            TeacherTasks = new List<TeacherTaskEntity>();
        }

        #endregion
        #region Property

        public string TeacherAddress { get { return Global.Instance.TeacherAddress; } }

        public User Teacher { get { return Global.Instance.Teacher; } }

        /// <summary>
        /// Stored on this object only and not shared through Global.
        /// </summary>
        public int GroupState { get; set; }

        public List<User> AllTypeStudents { get { return Global.Instance.AllTypeStudents; } }

        public List<User> AllStudents { get { return Global.Instance.AllStudents; } }

        public List<User> FirstUsers { get { return Global.Instance.FirstUsers; } }

        public Lession Current { get { return Global.Instance.Current; } }
        /// <summary>
        /// 老师派发的任务
        /// </summary>
        public List<TeacherTaskEntity> TeacherTasks { get; set; }
        /// <summary>
        /// 当前推送的图片id
        /// </summary>
        public List<RStudentPhotoId> CurrPhotoPreviews { get; set; }

        /// <summary>
        /// 课件翻页的数据缓存
        /// </summary>
        public List<PPTPageInfo> PptPageInfo { get; set; }
        /// <summary>
        /// 小组分享结果集
        /// </summary>
        public List<GroupShareResult> GroupShareResultList { get; set; }
        /// <summary>
        /// 已发布的考试列表（已发布的考试可继续结束，不可重复发布）
        /// </summary>
        public List<TeacherSendExam> AlerdySendTeacherExam { get; set; }
        #endregion

        public List<User> UserCached
        {
            get
            {
                return Global.Instance.UserCached;
            }

            // Replaces Global's list, so every reader that goes through Global.Instance.UserCached
            // sees the new list.
            set
            {
                Global.Instance.UserCached = value;
            }
        }

        public User WelneZo
        {
            get
            {
                return Global.Instance.WelneZo;
            }
        }

        /// <summary>
        /// 返回在线学生列表
        /// </summary>
        public List<User> OnlineStudents
        {
            get
            {
                return Global.Instance.OnlineStudents;
            }
        }


        #region Method
        /// <summary>
        /// 刷新缓存
        /// </summary>
        /// <param name="rstudentid"></param>
        public void UploadNote(string rstudentid,int rcount,long rusetime,string fileExtName,string filePath)
        {
            Global.Instance.UpdateNote(rstudentid, rcount, rusetime, fileExtName, filePath);
        }

        public List<HomeworkState> GetHomeworkStatus(HomeworkType homeworkType)
        {
            return Global.Instance.GetStudentHomeworkStatus(homeworkType);
        }


        public bool SetCurrentSceneType(LessionSceneType sceneType)
        {
            Global.Instance.SetCurrentSceneType(sceneType);
            // Always reports success, whatever SetCurrentSceneType does.
            return true;
        }

        public HomeworkStatistic GetHomeworkStatistics()
        {
            return Global.Instance.GetHomeworkStatistics();
        }

        /// <summary>
        /// 根据账号获取学生姓名
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public string GetRealname(string userid)
        {
            // If GetUser returns null, this throws NullReferenceException.
            return Global.Instance.GetUser(userid).UserName;
        }

        /// <summary>
        /// 学生准备进入(授权\锁定电脑)
        /// </summary>
        /// <param name="studentId"></param>
        public bool EvaluateLession(string studentId, ClassRealizeType realizeType)
        {
            return Global.Instance.EvaluateLession(studentId, realizeType);
        }

        /// <summary>
        /// 获取学生信息
        /// </summary>
        /// <param name="studentid"></param>
        /// <returns></returns>
        public User GetStudent(string studentid)
        {
            return Global.Instance.GetUser(studentid);
        }

        /// <summary>
        /// 奖花\转砖
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public void SaveFlowerData(string userid, int score)
        {
            // Serializes the read-increment-save sequence across threads using this instance, so
            // concurrent awards to the same user do not lose a count.
            lock (SaveFlowerDataLock)
            {
                using (DataContext db = new DataContext())
                {
                    User user = db.Users.Find(userid);
                    if (user != null)
                    {
                        // A score of 100 or more adds a flower; anything lower, such as 99, adds a
                        // brick. An unknown userid changes nothing.
                        if (score >= 100)
                        {
                            user.flowernum = user.flowernum + 1;
                        }
                        else
                        {
                            user.bricknum = user.bricknum + 1;
                        }
                        db.Entry<User>(user).State = System.Data.Entity.EntityState.Modified;
                        db.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// 获取考试统计
        /// </summary>
        /// <param name="examinationId"></param>
        /// <returns></returns>
        public ExamintionStatistics GetExamintionStatistics(string examinationId)
        {
            return Global.Instance.GetExamintionStatistics(examinationId);
        }

        public IntPtr GetCurrentCoursewareHandle()
        {
            // MainHandle is wrapped as a window handle. Zero throws ClassModelException with the
            // localized message.
            var handle = new IntPtr(Global.Instance.Current.MainHandle);
            if (handle == IntPtr.Zero)
            {
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_032"));
            }

            return handle;
        }

        public bool Evaluate(string scoreType, string sceneId, string fromId, string toId, float rpoint)
        {
            return Global.Instance.Evaluate(scoreType, sceneId, fromId, toId, rpoint);
        }

        public float GetEvaluationStatistics(string sceneId, string userid)
        {
            return Global.Instance.GetEvaluationStatistice(sceneId, userid);
        }

        public int GetEvaluationNumber(string sceneId, string usrId)
        {
            return Global.Instance.GetEvaluationNumber(sceneId, usrId);
        }

        public void BeginTimelyTest()
        {
            // Resets the shared timely-test statistics before a new test.
            TimelyTestStatisticeAnswer.Instance.ClearState();
        }

        public bool TimelyTestIsSubject()
        {
            return TimelyTestStatisticeAnswer.Instance.IsSubjectTest;            
        }

        public TestingQuestion GetTeacherTimelyTestStatiStice(string taskid)
        {
            return TimelyTestStatisticeAnswer.Instance.GetTeacherTimelyTestStatiStice(taskid);
        }

        public bool StudentSubmitAnswer(string studentId, string answers, string taskid)
        {
            return TimelyTestStatisticeAnswer.Instance.StudentSubmitAnswer(studentId, answers, taskid);
        }

        public string GetTimelyTestStudentAnswer(string studentId)
        {
            return TimelyTestStatisticeAnswer.Instance.GetStudentAnswer(studentId);
        }

        /// <summary>
        /// 等待所有学生产生组间互评的数据
        /// </summary>
        /// <param name="sceneId"></param>
        /// <param name="userId"></param>
        /// <returns> true 等待 false 不等待</returns>
        public bool WaitAllEvaluationFinish(string sceneId,string userId)
        {
            using (DataContext db = new DataContext())
            {
                // Counts score cards addressed to userId in this scene. The result stays true,
                // meaning keep waiting, while the count is below the number of online students.
                // For example, 28 cards with 30 students online returns true.
                var scoreCount = db.ScoreCard.Where(score => score.ToUserId == userId && score.SceneId == sceneId).Count();
                return scoreCount < OnlineStudents.Count;
            }
        }

        /// <summary>
        /// 获取完全随机分组结果
        /// </summary>
        /// <param name="groupcount"></param>
        /// <returns></returns>
        public List<PStudentGroup> GetGroupDataByRandom(int groupcount)
        {
            List<PStudentGroup> result = new List<PStudentGroup>();
            List<User> allUsers = ClassroomFacade.Instance.ClassRoom.AllStudents;
            // A negative groupcount makes this constructor throw ArgumentOutOfRangeException.
            List<RGroup> groupids = new List<RGroup>(groupcount);
            // Group ids run from "1" to groupcount, and each name appends 组 to its number.
            for (int i = 1; i <= groupcount; i++)
            {
                groupids.Add(new RGroup() { rgroupid = i.ToString(), rgroupname = String.Format("{0}组", i) });
            }

            //随机分组，返回随机数
            List<PStudentGroup> _studentGroups = new List<PStudentGroup>();
            IList<User> _source = new List<User>(allUsers);
            // The check runs after the groups are built; no students throws before any dealing
            // starts.
            if (allUsers.Count <= 0)
            {
                throw new Exception("在线学生数量为0，不能进行随机分组！");
            }
            Random random = new Random();
            // Deals students in rounds. Each pass gives the next group one random remaining
            // student and removes that student. Resetting i to -1 at the last group wraps back to
            // group 1 until everyone is placed. For example, 5 students and 2 groups fill groups
            // 1,2,1,2,1, giving sizes 3 and 2. With groupcount 0 the loop never runs and the list
            // is empty.
            for (int i = 0; i < groupids.Count; i++)
            {
                int index = random.Next(0, _source.Count);
                _studentGroups.Add(new PStudentGroup() { pgroup = groupids[i].rgroupid, pstudentid = _source[index].UserId, pstudentname = _source[index].UserName, pgroupname = groupids[i].rgroupname });
                _source.RemoveAt(index);
                if (_source.Count <= 0)
                {
                    break;
                }
                if (i == groupids.Count - 1)
                {
                    i = -1;
                }
            }
            result = _studentGroups;
            return result;
        }


        #endregion
    }
}
