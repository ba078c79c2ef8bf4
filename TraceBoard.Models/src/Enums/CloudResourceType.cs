namespace TraceBoard.Models.Enums
{
    public enum CloudResourceType
    {
        /// <summary>
        /// 课件
        /// </summary>
        Teacher_Lession = 1,
        /// <summary>
        /// 引导卷
        /// </summary>
        Teacher_Guidance = 2,
        /// <summary>
        /// 探索卷
        /// </summary>
        Teacher_Probe = 3,
        /// <summary>
        /// 随堂测验
        /// </summary>
        Teacher_Testing = 4,
        /// <summary>
        /// 课堂作业
        /// </summary>
        Teacher_Homework = 5,
        /// <summary>
        /// 课堂资源
        /// </summary>
        Teacher_Resource = 6,
        /// <summary>
        /// 预觉课方案
        /// </summary>
        Teacher_LessionConfig = 7,
        /// <summary>
        /// 课堂测验
        /// </summary>
        Teacher_ExaminationPager = 8,
        /// <summary>
        /// 教师历史引导
        /// </summary>
        Teacher_PreviousGuidance = 10,
        /// <summary>
        /// 教师历史作业
        /// </summary>
        Teacher_PreviousHomework = 11,

        /// <summary>
        /// 学生随堂检测
        /// </summary>
        Student_TimelyTest = 99,
        /// <summary>
        /// 学生历史引导
        /// </summary>
        Student_PreviousGuidance = 100,
        /// <summary>
        /// 学生探索卷
        /// </summary>
        Student_Probe = 101,
        /// <summary>
        /// 学生课堂测验
        /// </summary>
        Student_Testing = 102,
        /// <summary>
        /// 学生历史作业
        /// </summary>
        Student_PreviousHomework= 103,
        /// <summary>
        /// 学生课堂引导
        /// </summary>
        Student_Guidance = 104,
        /// <summary>
        /// 学生课堂作业
        /// </summary>
        Student_CurrentHomework = 105,
        /// <summary>
        /// 学生上课笔记
        /// </summary>
        Student_LessionNote = 106,
        /// <summary>
        /// 学生课堂活动结果
        /// </summary>
        Student_ActivityResult = 107,
    }
}
