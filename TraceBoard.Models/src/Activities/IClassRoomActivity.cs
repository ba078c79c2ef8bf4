/*
 * Contract for the classroom state, bound to a service host through IHost: the teacher, several
 * user lists, tasks, photo previews, PPT page info, share results and the GroupState code. Its
 * methods read homework, examination and evaluation statistics, record evaluations and flower
 * scores, and drive the timely test from its start to student answers. Several lists have public
 * setters, so any holder of the activity can replace them.
 */
using System;
using System.Collections.Generic;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.Activities
{
    public interface IClassRoomActivity : IHost
    {
        /// <summary>
        /// Read-only here, so the teacher's address and User object can only be supplied by the
        /// implementation.
        /// </summary>
        string TeacherAddress { get; }
        User Teacher { get; }

        /// <summary>
        /// Returns the courseware as a raw native handle, the same IntPtr form that
        /// IPreviewPage.PageHandle uses.
        /// </summary>
        IntPtr GetCurrentCoursewareHandle();

        //上传锦囊笔记
        void UploadNote(string rstudentid, int rcount, long rusetime,string fileExtName, string filePath);
        /// <summary>
        /// AllTypeStudents, FirstUsers and OnlineStudents below are separate lists of the same User
        /// type, so a caller must pick the one whose filter it needs.
        /// </summary>
        List<User> AllStudents { get; }
        /// <summary>
        /// 返回学生(含状态)/听课用户/试题回答情况列表
        /// </summary>
        List<User> AllTypeStudents { get; }
        List<User> FirstUsers { get; }
        /// <summary>
        /// Unlike the read-only lists above, this one has a setter, so a caller can assign a whole
        /// new list.
        /// </summary>
        List<User> UserCached { get; set; }
        /// <summary>
        /// These lists can also be assigned whole through their setters.
        /// </summary>
        List<TeacherTaskEntity> TeacherTasks { get; set; }
        List<RStudentPhotoId> CurrPhotoPreviews { get; set; }
        List<PPTPageInfo> PptPageInfo { get; set; }
        /// <summary>
        /// 学生共享结果列表
        /// </summary>
        List<GroupShareResult> GroupShareResultList { get; set; }
        /// <summary>
        /// 是否开启会话接受（客户端状态）
        /// 此对象为了让每次开启时判断是否已开启最后一次课堂数据是否能被接受
        /// 如果开启，则会清除本地定时器，如果由于网速慢，下个锦囊还未开启，
        /// 上个定时器不清除则会产生上个锦囊的数据被累加到当前锦囊的显示中。
        /// 老师端状态  1 开始上课  2布置锦囊  3 分组讨论  4全班分享  5计时考试 6抢答 7 选人  8 评分
        /// </summary>
        int GroupState { get; set; }
        /// <summary>
        /// 存储分享标注信息
        /// </summary>
        List<TeacherSendExam> AlerdySendTeacherExam { get; set; }
        /// <summary>
        /// 获取当前课程信息
        /// </summary>
        Lession Current { get; }
        /// <summary>
        /// 获取备课班的用户信息
        /// </summary>
        User WelneZo { get; }

        /// <summary>
        /// 获取在线学生
        /// </summary>
        List<User> OnlineStudents { get; }

        /// <summary>
        /// The HomeworkType argument selects which kind of homework the returned per-student states
        /// cover.
        /// </summary>
        List<HomeworkState> GetHomeworkStatus(HomeworkType homeworkType);
        /// <summary>
        /// Returns bool, so a caller learns whether the scene type was applied.
        /// </summary>
        bool SetCurrentSceneType(LessionSceneType scenetype);
        HomeworkStatistic GetHomeworkStatistics();
        /// <summary>
        /// Maps a user id string to a display name string.
        /// </summary>
        string GetRealname(string userid);
        bool EvaluateLession(string studentId,ClassRealizeType realizeType);
        /// <summary>
        /// The score is a float here, while SaveFlowerData takes an int and
        /// ILessionActivity.SetScore takes an int point.
        /// </summary>
        bool Evaluate(string scoreType, string sceneId, string fromId, string toId, float rpoint);
        User GetStudent(string studentid);
        void SaveFlowerData(string userid, int score);
        /// <summary>
        /// Aggregates results for a single examination id.
        /// </summary>
        ExamintionStatistics GetExamintionStatistics(string examinationId);
        /// <summary>
        /// Keyed by the same kind of sceneId string that Evaluate takes, plus a user id.
        /// </summary>
        float GetEvaluationStatistics(string sceneId,string userid);
        //判断该场景的评分是否完毕，如果评分完毕则发送给学生收获数据
        bool WaitAllEvaluationFinish(string sceneId,string userid);

        //获取该场景的评分数量
        int GetEvaluationNumber(string sceneId, string usrId);

        //教师端开始计时题统计结果（显示数量）
        void BeginTimelyTest();

        //计时题是否为主观题
        bool TimelyTestIsSubject();

        //教师端查看计时题学生答题情况
        TestingQuestion GetTeacherTimelyTestStatiStice(string taskid);

        //学生答题
        bool StudentSubmitAnswer(string   studentId, string   answers, string   taskid);

        /// <summary>
        /// Read side of StudentSubmitAnswer, returning one student's answer as a string.
        /// </summary>
        string GetTimelyTestStudentAnswer(string studentId);
        /// <summary>
        /// groupcount is a plain int with no range in the signature, so callers should pass a
        /// positive count that fits the number of students.
        /// </summary>
        List<PStudentGroup> GetGroupDataByRandom(int groupcount);
    }
}
