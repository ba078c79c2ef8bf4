/*
 * Resource kind codes, used as the type of FileUploadStatusObject.rfiletype. Teacher kinds run
 * from 1 to 11 with no member for 9, and student kinds run from 99 to 107.
 * Teacher_PreviousGuidance (10) and Student_PreviousGuidance (100) share a description but are
 * distinct values. An rfiletype that is never set holds 0, which matches no member, and [Required]
 * cannot catch this because the property is a value type and never null.
 */
namespace WelneZo.TBPUploadLib
{
    public enum CloudResourceType
    {
        /// <summary>
        /// 教师端课件.
        /// </summary>
        Teacher_Lession = 1,
        /// <summary>
        /// 预习.
        /// </summary>
        Teacher_Guidance = 2,
        /// <summary>
        /// 研讨.
        /// </summary>
        Teacher_Probe = 3,
        /// <summary>
        /// 检测
        /// </summary>
        Teacher_Testing = 4,
        /// <summary>
        /// 作业.
        /// </summary>
        Teacher_Homework = 5,
        /// <summary>
        /// 其他资源.
        /// </summary>
        Teacher_Resource = 6,
        /// <summary>
        /// 课件配置文件.
        /// </summary>
        Teacher_LessionConfig = 7,
        /// <summary>
        /// 考卷.
        /// </summary>
        Teacher_ExaminationPager = 8,
        /// <summary>
        /// 往期预习
        /// </summary>
        Teacher_PreviousGuidance = 10,
        /// <summary>
        /// TBP文件.
        /// </summary>
        Teacher_TBP = 11,
        /// <summary>
        /// 随堂测.
        /// </summary>
        Student_TimelyTest = 99,
        /// <summary>
        /// 往期预习.
        /// </summary>
        Student_PreviousGuidance = 100,
        /// <summary>
        /// 活动(探究).
        /// </summary>
        Student_Probe = 101,
        /// <summary>
        /// 考试卷类型.
        /// </summary>
        Student_Testing = 102,
        /// <summary>
        /// 往期作业.
        /// </summary>
        Student_PreviousHomework = 103,
        /// <summary>
        /// 预习.
        /// </summary>
        Student_Guidance = 104,
        /// <summary>
        /// 当前作业.
        /// </summary>
        Student_CurrentHomework = 105,
        /// <summary>
        /// 笔记.
        /// </summary>
        Student_LessionNote = 106,
        /// <summary>
        /// 活动结果.
        /// </summary>
        Student_ActivityResult = 107,
    }
}
