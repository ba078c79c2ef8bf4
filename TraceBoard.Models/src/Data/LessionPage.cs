/*
 * Entity for one page of a lesson: a name, an integer mode and a link back to its lesson.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TraceBoard.Models.Data
{
    public class LessionPage
    {
        /// <summary>
        /// 页面Id，也是对应课程中的页面序号
        /// </summary>
        [Key]
        public int PageId { get; set; }
        /// <summary>
        /// 页面名称
        /// </summary>
        public string PageName { get; set; }
        /// <summary>
        /// 课堂模式 ： 讲授模式，笔记模式
        /// </summary>
        public int PageMode { get; set; }


        #region [Navigation Properties]
        public string LessionId { get; set; }
        /// <summary>
        /// Ties the Lession navigation to the LessionId string above.
        /// </summary>
        [ForeignKey("LessionId")]
        //实现多个实体具有主外键关系
        public Lession Lession { get; set; }
        #endregion

    }
}
