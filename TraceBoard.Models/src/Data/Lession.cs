using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TraceBoard.Models.Data
{
    public class Lession
    {
        [Key]
        public string LessionId { get; set; }

        /// <summary>
        /// Current board name
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 课件功能是否开启
        /// </summary>
        public bool IsCoursewareActive { get; set; }

        /// <summary>
        /// 授课老师的UserId
        /// </summary>
        public string TeacherId { get; set; }

        /// <summary>
        /// 班级Id
        /// </summary>
        public string ClassId { get; set; }

        /// <summary>
        /// 班级名
        /// </summary>
        public string ClassName { get; set; }


        /// <summary>
        /// 课程Id
        /// </summary>
        public string CourseId { get; set; }
        /// <summary>
        /// 课程名
        /// </summary>
        public string CourseName { get; set; }

        /// <summary>
        /// 知识点ID
        /// </summary>
        public string PointId { get; set; }
        /// <summary>
        /// 知识点名称
        /// </summary>
        public string PointName { get; set; }

        /// <summary>
        /// 年级名
        /// </summary>
        public string GradeName { get; set; }


        /// <summary>
        /// 老师名字
        /// </summary>
        public string TeacherName { get; set; }


        /// <summary>
        /// 学校名称
        /// </summary>
        public string SchoolName { get; set; }

        /// <summary>
        /// 学校ID
        /// </summary>
        public string SchoolId { get; set; }

        /// <summary>
        /// 返回的身份编码，保存下来
        /// </summary>
        public string IiNum { get; set; }

        /// <summary>
        /// 开始授课时间
        /// </summary>
        public long StartTime { get; set; }

        /// <summary>
        /// 结束授课时间
        /// </summary>
        public long EndTime { get; set; }

        /// <summary>
        /// 自动分配的授课Id编号
        /// </summary>
        public int MainHandle { get; set; }

        /// <summary>
        /// 储存得到的服务端IP地址
        /// </summary>
        public string ServerAddress { get; set; }

        /// <summary>
        /// 授课状态（上课中，下课，异常状态等）
        /// </summary>
        public int LessionStatus { get; set; }

        /// <summary>
        /// 场景类型,计量卡上课还是预约上课
        /// 0没有设置
        /// 1计量卡上课
        /// 2预约上课
        /// </summary>
        public int SceneType { get; set; }

        /// <summary>
        /// 当前练习Id
        /// </summary>
        public string CurrentExcerciseId { get; set; }

        /// <summary>
        /// 当前考试Id
        /// </summary>
        public string CurrentExaminationId { get; set; }

        /// <summary>
        /// 当前课堂探测Id
        /// </summary>
        public string CurrentProbeId { get; set; }

        /// <summary>
        /// 当前课堂活动
        /// </summary>
        public string CurrentActivityId { get; set; }

        /// <summary>
        /// 当前限时练习Id
        /// </summary>
        public string CurrentTimelyTestingId { get; set; }

        /// <summary>
        /// 当前限时问答Id
        /// </summary>
        public string CurrentTimelyQuestionStudentId { get; set; }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int CurrentPageNumber { get; set; }

        /// <summary>
        /// 是否是班级仪上课还是分班上课   実型
        /// </summary>
        public bool IsBroardcast { get; set; }

        /// <summary>
        /// 清除错误信息使用
        /// </summary>
        public string ReceiveHomeworkErrorMessage { get; set; }

        /// <summary>
        /// 接受批改错误信息使用
        /// </summary>
        public string ReceiveGuidanceErrorMessage { get; set; }

        /// <summary>
        /// 上课waller数量
        /// </summary>
        public int WatcherCount { get; set; }

        /// <summary>
        /// 主屏的屏幕index
        /// </summary>
        public int PrimaryScreenIndex { get; set; }

        /// <summary>
        /// 1：投屏模式，2,桌面预览模式
        /// </summary>
        public int ClassMode { get; set; }

        #region [Navigation Properties]
        public virtual ICollection<LessionPage> Pages { get; set; }
        public virtual ICollection<Package> Packages { get; set; }
        public virtual ICollection<User> Users { get; set; }
        #endregion
    }
}
