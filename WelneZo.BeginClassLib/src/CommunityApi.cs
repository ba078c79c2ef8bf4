using System;

namespace WelneZo
{
    #region Json枚举定义
    /// <summary>
    /// 请求命令代号
    /// </summary>
    public enum CloudRequestCommandType
    {
        GetSid=400001,//获取sid e001
        StartClass=400002,//开始上课(联网授课)  e002
        GetClassState=400003,//获取课堂状态  e003
        SetImmediateFeedback=400004,//获取课堂快速点评礼物    e004
        SetStatistics=400005,//获取随堂统计    e005 
        SendCurrPage=400006,//发送学生当前页   e006 
        ClassFinished=410001,//下课
        
        /// <summary>
        /// 学生登录
        /// </summary>
        UserLogOn=100002,
        /// <summary>
        /// 本课资源
        /// </summary>
        CurrentLessionResource=100003,
        /// <summary>
        /// 导学资源
        /// </summary>
        GuidanceResource=100004,
        /// <summary>
        /// 测试资源
        /// </summary>
        TestingResource=100005,
        /// <summary>
        /// 讨论资源
        /// </summary>
        DiscussResource=100006,
        /// <summary>
        /// 最近（当日）作业资源
        /// </summary>
        CurrentHomeworkResource=100007,
        /// <summary>
        /// 前次作业资源
        /// </summary>
        PreviousHomeworkResource=100008,
        /// <summary>
        /// 学生导学作业
        /// </summary>
        StudentGuidanceResource=100009,
        /// <summary>
        /// 班级学生信息查询
        /// </summary>
        ClassStudents=100010,
        /// <summary>
        /// 资源共享
        /// </summary>
        SharedResource=100011,
        /// <summary>
        /// 文件上传状态
        /// </summary>
        FileUploadStatus=100012,
        /// <summary>
        /// 推送共享资源
        /// </summary>
        PushSharedResource=100013,
        /// <summary>
        /// 设置课堂状态
        /// </summary>
        SetClassStatus=100014,
        /// <summary>
        /// 获取云端服务器
        /// </summary>
        GetCloudServer=100015,
        /// <summary>
        /// 点赞学生
        /// </summary>
        PrisingStudent=100016,
        /// <summary>
        /// 点评学生
        /// </summary>
        GradeStudent=100017,
        /// <summary>
        /// 点评老师
        /// </summary>
        GradeTeacher=100018,
        /// <summary>
        /// 获取老师PPT(云备课)
        /// </summary>
        TeacherPrivateResource=100019,
        /// <summary>
        /// 老师引导题(私人资源习题)
        /// </summary>
        TeacherPrivateQuestion=100020,
        /// <summary>
        /// 获取老师PPT(其它课程所在云网盘)
        /// </summary>
        TeacherCloudQuestion=100021,
        /// <summary>
        /// 学生本课导学作业提交，获取本课、前课的导学作业资源
        /// </summary>
        StudentGuidanceHomework=100022,
        /// <summary>
        /// 学生当前课题作业作答情况统计
        /// </summary>
        StudentHomeworkAnswering=100023,
        /// <summary>
        /// 学生作业作答情况详情
        /// </summary>
        StudentHomeworkAnsweringDetails=100024,
        /// <summary>
        /// 课堂奖励点
        /// </summary>
        GetPointDic=100025,
        /// <summary>
        /// 更新奖励点
        /// </summary>
        UpdatePoint=100026,

        /// <summary>
        /// 获取分组信息
        /// </summary>
        TeacherGroupInfo = 100030,
        /// <summary>
        /// 云备作业联盟
        /// </summary>
        TeacherPrivateResourceNew=100033
    }

    /// <summary>
    /// 服务器请求错误
    /// </summary>
    [Serializable]
    public enum CloudErrorCode
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        Unknown,
        /// <summary>
        /// 连接错误
        /// </summary>
        ConnectionError,
        /// <summary>
        /// 请求错误
        /// </summary>
        InvalidRequestError,
        /// <summary>
        /// 请求头验证错误
        /// </summary>
        HeaderCloudValidationError,
        /// <summary>
        /// 执行云命令错误
        /// </summary>
        UploadCloudExecutingError,
        /// <summary>
        /// 结果失败
        /// </summary>
        FailureResult,
        /// <summary>
        /// 返回为空结果
        /// </summary>
        EmptyJsonReturn,
        /// <summary>
        /// 网络错误
        /// </summary>
        SocketError,
        /// <summary>
        /// IO存储错误
        /// </summary>
        IOError
    }
    #endregion



    /// <summary>
    /// 接口
    /// </summary>
    public interface IJsonRequestData
    {

        /// <summary>
        /// 文件文件类型
        /// </summary>
        CloudRequestCommandType rpid { get; set; }

        /// <summary>
        /// 获取结果
        /// </summary>
        /// <param name="url">url,如果为空,则从内部读取</param>
        /// <returns>结果，如果url并且结果为空，则返回错误字符串</returns>
        string GetResult(string url);
    }

   
}
