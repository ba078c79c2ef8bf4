using System.ComponentModel.DataAnnotations;

namespace ExamStatisServer.Data.Model
{
	/// <summary>
	///  考生每道题的做题情况
    ///  考题每个小题目的考生做题数据
	/// </summary>
	public class ItemData
    {
        /// <summary>
        /// 主键KeyID
        /// </summary>
        [Key]
        public string KeyID { get; set; }
        /// <summary>
        /// 考生ID
        /// </summary>
        public string studentid { get; set; }
        /// <summary>
        /// 考生姓名
        /// </summary>
        public string studentname { get; set; }

        /// <summary>
        ///  考生性别
        /// </summary>
        public int gender { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        public string lessionid { get; set; }

        /// <summary>
        ///  试卷ID
        /// </summary>
        public string paperid { get; set; }

        /// <summary>
        ///大题数目编号，1-X
        /// </summary>
        public int papermainnum { get; set; }


        /// <summary>
        ///小题数目编号，1-XX
        /// </summary>
        public int paperquestionnum { get; set; }


        /// <summary>
        /// 小题ID
        /// </summary>
        public string paperquestionid { get; set; }

        /// <summary>
        /// 做题的选项，以','号隔开
        /// </summary>
        public string paperoption { get; set; }

        /// <summary>
        /// 总的做题时间
        /// </summary>
        public int time { get; set; }

        /// <summary>
        /// 提交时间
        /// </summary>
        public int submittime { get; set; }
    }
}
