using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.Data
{
    public class User:Session
    {
        [Key]
        public string UserId { get; set; }

        public string Sid { get; set; }

        /// <summary>
        /// 用户昵称
        /// </summary>
        public string LoginName { get; set; }

        public string UserName { get; set; }       
        
        public int UserType { get; set; }

        public int Gender { get; set; }

        /// <summary>
        /// 身份码对应字段
        /// </summary>
        public string piinum { get; set; }

        /// <summary>
        /// 获取文稿分析状态
        /// </summary>
        public string ppwdmd5 { get; set; }

        /// <summary>
        /// 一些列投票分析结果
        /// </summary>
        public string pvoteid { get; set; }

        /// <summary>
        /// 表示响应bell加号的总数
        /// </summary>
        public int HandUpNumber { get; set; }

        /// <summary>
        /// 点名状态
        /// </summary>
        public int TeacherPointOutNumber { get; set; }

        /// <summary>
        /// 随机点名状态
        /// </summary>
        public int RandomPointOutNumber { get; set; }

        /// <summary>
        /// 快速抢答状态
        /// </summary>
        public int QuickAnswerNumber { get; set; }

        /// <summary>
        /// 是否含有照片
        /// </summary>
        public bool HasPhoto { get; set; }

        /// <summary>
        /// 作业视频地址
        /// </summary>
        public string PhotoLocalPath { get; set; }

        /// <summary>
        /// 作业远程视频保存地址
        /// </summary>
        public string PhotoCloudPath { get; set; }

        /// <summary>
        /// 判断是否已经上传过
        /// </summary>
        public bool HasHomeworkResult { get; set; }

        /// <summary>
        /// 判断是否已经上传过
        /// </summary>
        public bool HasGuidanceResult { get; set; }

        #region [data only for android]
        /// <summary>
        /// 是否在线
        /// </summary>
        public bool IsOnline { get; set; }

        /// <summary>
        /// 用户的最后活跃时间
        /// </summary>
        public long LastActiveTime { get; set; }

        /// <summary>
        /// 是否是添加屏幕的操作
        /// </summary>
        public bool IsCutScreen { get; set; }

        /// <summary>
        /// 被添加的屏幕的index
        /// </summary>
        public int CutScreenIndex { get; set; }

        /// <summary>
        /// 是否锁屏操作
        /// </summary>
        public bool IsLockScreen { get; set; }

        /// <summary>
        /// 当前学生的文件版本号(用来和地衣端同步文件版本)
        /// </summary>
        public string PVer { get; set; }

        /// <summary>
        /// 学生当前拥有鲜花个数
        /// </summary>
        public int flowernum { get; set; }
        /// <summary>
        /// 学生当前拥有积木个数
        /// </summary>
        public int bricknum { get; set; }

        /// <summary>
        /// 学生当前拥有小星星个数
        /// </summary>
        public int interactnum { get; set; }

        #endregion

        #region [Navigation Property]
        public virtual ICollection<Group> Groups { get; set; }
        public virtual ICollection<ScoreCard> Scores { get; set; }

        public string LessionId { get; set; }
        [ForeignKey("LessionId")]
        public Lession Lession { get; set; }
        #endregion
    }
}
