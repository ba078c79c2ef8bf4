namespace TraceBoard.Models.Enums
{
    public enum ResponseCommandType
    {
        /// <summary>
        /// 服务端给教师Pad端发送ping信息 ，用来判断教师Pad端是否已连接到服务器
        /// </summary>
        SendPingToPad = 310010,

        /// <summary>
        /// 服务端给教师Pad端发送学生连接状态信息 
        /// </summary>
        StudentState = 110001,

        /// <summary>
        /// 服务端给教师Pad端发送学生截屏预览图片
        /// </summary>
        SendToPadScreenPreviewInfoSync  = 110101,
        /// <summary>
        /// 服务端给教师Pad端发送学生抢答，举手
        /// </summary>
        PreemptiveAnswerAndHandUpState  = 110002,
        /// <summary>
        /// 1.1新增功能点
        /// 学生提交点赞或者表扬服务端中转给教师端
        /// </summary>
        StudentFeedback = 110003,
        /// <summary>
        /// Pad端发送给学生终端翻页
        /// </summary>
        TurnPageByTeacher = 110005,

        /// <summary>
        /// 教师端发送翻页命令至学生端
        /// </summary>
        TurnPageNormal = 210043,
        /// <summary>
        /// 教师总控台启动，要求教师授课界面
        /// </summary>
        RequestTeachingInterface = 100006,
        /// <summary>
        /// 教师授课界面启动，要求白板授课界面
        /// </summary>
        BeginClass = 210001,
        /// <summary>
        /// 教师授课界面遥控学生端显示器幕布
        /// </summary>
        ChangeScreen = 210002,
        /// <summary>
        /// 教师授课界面结束遥控
        /// </summary>
        EndChangeScreen = 210003,
        /// <summary>
        /// 教师授课界面同步旁听信息到白板授课界面
        /// </summary>
        Watching = 210004,
        /// <summary>
        /// 教师进行表扬 
        /// </summary>
        Prising = 210005,
        /// <summary>
        /// 教师授课界面—锁屏
        /// </summary>
        LockScreen = 210006,
        /// <summary>
        /// 教师授课界面—解除锁屏
        /// </summary>
        UnlockScreen = 210007,
        /// <summary>
        /// 教师授课界面-发布抢答
        /// </summary>
        TimelyQuestion = 210010,
        /// <summary>
        /// 教师授课界面-学生授课界面答题
        /// </summary>
        TimelyQuestion_StudentGrade = 210011,
        /// <summary>
        /// 白板授课界面收到教师授课界面-归档
        /// </summary>
        TimelyQuestion_ReceiveGrade = 210012,
        /// <summary>
        /// 白板授课界面收到教师授课界面-展示成绩单
        /// </summary>
        TimelyQuestion_ShowScore = 210013,
        /// <summary>
        /// 白板授课界面-教师授课界面-发布随堂检测
        /// </summary>
        TimelyTesting = 210015,
        /// <summary>
        /// 发送关闭正在进行的检测 通知
        /// </summary>
        TimelyTesting_Close = 210016,
        /// <summary>
        /// 教师发起课堂考试
        /// </summary>
        LessionExamination = 210020,
        /// <summary>
        /// 发送关闭正在进行的检测 通知
        /// </summary>
        LessionExamination_Close = 210021,
        /// <summary>
        /// 发布探索卷
        /// </summary>
        Probe = 210025,
        /// <summary>
        /// 关闭探索卷
        /// </summary>
        Probe_Close = 210026,
        /// <summary>
        /// 开始发布合作探究
        /// </summary>
        ProbeGroup = 210030,
        /// <summary>
        /// 关闭合作探究
        /// </summary>
        ProbeGroupClose = 210031,
        /// <summary>
        /// 设置组长命令
        /// </summary>
        ProbeSettingGroupLeader = 210032,
        /// <summary>
        /// 教师授课发送课堂结束信息到白板授课界面
        /// </summary>
        EndClass = 210040,
        /// <summary>
        /// 教师端结束授课
        /// </summary>
        EndBook = 410001,      
        /// <summary>
        /// 教师授课界面同步教师Pad端翻页动作
        /// </summary>
        TurnPageByTeacherPad  = 400010,
        /// <summary>
        /// 发送开启流化
        /// </summary>
        BeginBroadcast = 210041,
        /// <summary>
        /// 发送关闭流化
        /// </summary>
        EndBroadcast = 210042,

        /// <summary>
        /// 教师自定义踢出学生
        /// </summary>
        KickStudent = 210050,

        /// <summary>
        /// 开始分组
        /// </summary>
        GroupRequest = 210140,

        /// <summary>
        /// 通过组ID来查询学生ID
        /// </summary>
        GroupIdByStudent = 110141,

        /// <summary>
        /// 白板端发送课堂活动至学生
        /// </summary>
        SendClassAcitivity=210120,

        /// <summary>
        /// 学生回传课程活动结果
        /// </summary>
        ReceiveActivityResult=210121,

        /// <summary>
        /// 点名界面开始上课-通知关闭随堂检测界面
        /// </summary>
        EndEvaluation=110150,

        /// <summary>
        /// 教师发布课堂练习
        /// </summary>
        SendExcercise = 210095,

        /// <summary>
        /// 回传课堂练习结果
        /// </summary>
        ReceiveExcercise = 210096,

        /// <summary>
        /// 切换课堂状态
        /// </summary>
        SendClassMode=310006,

        /// <summary>
        /// 服务端发送清理并关闭教师端
        /// </summary>
        ClearAndExit = 310001,

        /// <summary>
        /// 服务端发送关闭上课窗体
        /// </summary>
        CloseWindowFromService = 110006,

        /// <summary>
        /// 结束随堂分组，点击结束课堂时 
        /// </summary>
        EndStudentGroup = 210142,

        /// <summary>
        /// 发送课堂总结成绩分数
        /// </summary>
        SendScore=310020,

        /// <summary>
        /// 白板端提示有新活动
        /// </summary>
        AddNewActivity=110010,

        /// <summary>
        /// 到授课界面-结束上课-第一次按下结束时，向授课界面发送指令，询问是否结束上课
        /// </summary>
        EndClassToTeacher=110020,

        /// <summary>
        /// 学生端打分
        /// </summary>
        StudentSetScore=110102,

        /// <summary>
        /// 关闭学生端打分界面
        /// </summary>
        CloseingStudentSetScore=110103,

        /// <summary>
        /// 翻页至welneZo，再查WelneZoId
        /// </summary>
        WelneZoTurnPage=310108,

        /// <summary>
        /// ppt动画消息发送
        /// </summary>
        PptSlideAnimation=310109,

        #region //===============handpad课堂总控界面发送，云盘，浏览器.===============
        /// <summary>
        /// 开启关闭学生端浏览器
        /// </summary>
        StudentOpenWebUrl = 110071,
        /// <summary>
        /// 开启浏览器获取的网页权限
        /// </summary>
        StudentNetworkPermission = 110072,
        /// <summary>
        /// 收集jsonurl
        /// </summary>
        RetrieveWebUrl = 110073,
        #endregion
        /// <summary>
        /// 课堂活动查看结果关闭(pad端-发送到白板-转发给学生)
        /// </summary>
        StudentSetScoreToStu = 110183,

        /// <summary>
        /// pad-教师课堂总控台查看作业-浏览word讨论过录音(pad-服务端)
        /// </summary>
        TeacherTaskExamShow=110186,

        /// <summary>
        /// 课堂可供选择验证 (学生端-发送给服务器)
        /// </summary>
        StudentOpenVote=110187,

        /// <summary>
        /// 学生选择分组 (pad端-白板端-学生端)
        /// </summary>
        StudentSelectGroup=210189,

        /// <summary>
        /// 学生提交分组信息 (学生端-pad)
        /// </summary>
        StudentSubmitGroupInfo = 110188,

        /// <summary>
        /// 教师提交最终分组
        /// </summary>
        TeacherSubmitFinalGroup = 210190,
        /// <summary>
        /// 自动分组
        /// </summary>
        AutoGroupInfo=310191,
        /// <summary>
        /// 控制分组是否可编辑
        /// </summary>
        SetGroupState=210193,
        /// <summary>
        /// 分组抢答
        /// </summary>
        GroupShareResult=310021,
        /// <summary>
        /// 关闭vote
        /// </summary>
        CloseVote = 210045,
        /// <summary>
        /// 上一个任务重复执行
        /// </summary>
        RepeatTask = 210023,
        /// <summary>
        /// 设置学生操作状态
        /// </summary>
        SetStudentOperatingStatus=110383,
        /// <summary>
        /// 将课堂活动推送至教师端
        /// </summary>
        StudentSetOperating=210384,
        /// <summary>
        /// 扫码上课连接成功
        /// </summary>
        ScanCodeBeginclassSuccess = 110386,
        /// <summary>
        /// 教师播放音频
        /// </summary>
        TeacherPlayAudio = 110392
    }
}
