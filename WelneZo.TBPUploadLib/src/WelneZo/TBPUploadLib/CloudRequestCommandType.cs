/*
 * Numeric command codes for requests to the cloud service. Every member has an explicit value, so
 * its order in the declaration does not matter: SchoolCloudQuestion (100041) sits between 100021
 * and 100022. Most codes fall in the range 100001 to 100045, and the student upload commands use
 * 80008, 80009, 80011 and 80014. Numbers such as 100027, 100031, 100034 to 100040, 100042 and
 * 100043 have no member. Casting one of them gives an unnamed value for which Enum.IsDefined
 * returns false and ToString returns the bare number.
 */
namespace WelneZo.TBPUploadLib
{
    /// <summary>
    /// The underlying type is int. Changing a member's number changes the integer that any cast of
    /// that member produces, while renaming a member keeps its number.
    /// </summary>
    public enum CloudRequestCommandType
    {
        /// <summary>
        /// 登录时获取Sid.
        /// </summary>
        GetSid = 100001,
        /// <summary>
        /// 用户通过随机验证码登录.
        /// </summary>
        UserLogOn = 100002,
        /// <summary>
        /// 教师端当前课件资源.
        /// </summary>
        CurrentLessionResource = 100003,
        /// <summary>
        /// 教师端预习资源列表.
        /// </summary>
        GuidanceResource = 100004,
        /// <summary>
        /// 教师端入堂考资源列表.
        /// </summary>
        TestingResource = 100005,
        /// <summary>
        /// 教师端研讨资源列表.
        /// </summary>
        DiscussResource = 100006,
        /// <summary>
        /// 教师端当前作业(当前课件)列表.
        /// </summary>
        CurrentHomeworkResource = 100007,
        /// <summary>
        /// 教师端往期作业列表.
        /// </summary>
        PreviousHomeworkResource = 100008,
        /// <summary>
        /// 学生预习资源列表.
        /// </summary>
        StudentGuidanceResource = 100009,
        /// <summary>
        /// 班级学生列表.
        /// </summary>
        ClassStudents = 100010,
        /// <summary>
        /// 教师自己的资源列表(不含课件)
        /// </summary>
        SharedResource = 100011,
        /// <summary>
        /// 从云端读取课件上传的状态信息.
        /// </summary>
        FileUploadStatus = 100012,
        /// <summary>
        /// 推送教师自己的资源(不含课件).
        /// </summary>
        PushSharedResource = 100013,
        /// <summary>
        /// 设置班级状态信息(顶端课堂或高倍录播).
        /// </summary>
        SetClassStatus = 100014,
        /// <summary>
        /// 获取当前班级云端资源服务器(FTP地址).
        /// </summary>
        GetCloudServer = 100015,
        /// <summary>
        /// 学生评分.
        /// </summary>
        PrisingStudent = 100016,
        /// <summary>
        /// 教师点评学生.
        /// </summary>
        GradeStudent = 100017,
        /// <summary>
        /// 学生点评教师课件(堂).
        /// </summary>
        GradeTeacher = 100018,
        /// <summary>
        /// 获取教师自己的资源列表.
        /// </summary>
        TeacherPrivateResource = 100019,
        /// <summary>
        /// 教师上传课堂练习.
        /// </summary>
        TeacherPrivateQuestion = 100020,
        /// <summary>
        /// 教师端云端(教师课件、知识库).
        /// </summary>
        TeacherCloudQuestion = 100021,
        /// <summary>
        /// 学校云端(教师课件、习题库、知识库)
        /// </summary>
        SchoolCloudQuestion = 100041,
        /// <summary>
        /// 学生获取当前预习作业.
        /// </summary>
        StudentGuidanceHomework = 100022,
        /// <summary>
        /// 学生获取当前课件习题作业.
        /// </summary>
        StudentHomeworkAnswering = 100023,
        /// <summary>
        /// 学生获取问题详情.
        /// </summary>
        StudentHomeworkAnsweringDetails = 100024,
        /// <summary>
        /// 获取积分类型.
        /// </summary>
        GetPointDic = 100025,
        /// <summary>
        /// 更新积分.
        /// </summary>
        UpdatePoint = 100026,
        /// <summary>
        /// Numerically this follows SchoolCloudQuestion (100041), and GetLessonidByKPid takes the
        /// next code, 100045.
        /// </summary>
        UserLogOnByRuserId = 100044,
        /// <summary>
        /// 通过习题Id，获取课件ID.
        /// </summary>
        GetLessonidByKPid = 100045,
        /// <summary>
        /// 学生笔记上传.
        /// </summary>
        StudentUploadNote = 80008,
        /// <summary>
        /// 学生考试卷上传.
        /// </summary>
        StudentUploadExaminationAnswer = 80009,
        /// <summary>
        /// 活动结果上传.
        /// </summary>
        StudentUploadActivityResult = 80011,
        /// <summary>
        /// 探究结果.
        /// </summary>
        StudentUploadProbeResult = 80014,
        /// <summary>
        /// 教师课件包(TBP)上传；这个号由本项目与云端替身约定.
        /// </summary>
        TeacherUploadTBP = 80015,
        /// <summary>
        /// 获取教师栏目信息(3.0需求).
        /// </summary>
        TeacherNewSubjectInfo = 100028,
        /// <summary>
        /// 修订教师栏目信息(3.0需求).
        /// </summary>
        UpdateTeacherNewSubjectInfo = 100029,
        /// <summary>
        /// 教师获取班组信息.
        /// </summary>
        TeacherGetClassGroupInfo = 100030,
        /// <summary>
        /// 教师获取当前班级中课件的上传情况.
        /// </summary>
        TeacherGetLessonStatus = 100032,
        /// <summary>
        /// 教师获取自己的资源列表（包括唯一的Code）.
        /// </summary>
        TeacherPrivateResourceNew = 100033,
    }
}
