/*
 * Entity for one score given from one user to another, with an amount, a scene id and a ScoreType
 * string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using TraceBoard.Models.Enums;

namespace TraceBoard.Models.Data
{
    public class ScoreCard
    {
        [Key]
        public string ScoreId { get; set; }

        /// <summary>
        /// Score is a float, so fractional amounts such as 0.5 can be stored.
        /// </summary>
        public float Score { get; set; }

        /// <summary>
        /// 积分来源( 或给分人)的用户Id
        /// </summary>
        public string FromUserId { get; set; }

        /// <summary>
        /// 积分拥有者(或收分人)的用户Id
        /// </summary>
        public string ToUserId { get; set; }

        public string SceneId { get; set; }

        /// <summary>
        /// 积分类型
        /// </summary>
        public string ScoreType { get; set; }

        #region [Navigation Properties]

        /// <summary>
        /// Two navigations point at User, each bound to its own foreign key, so giver and receiver
        /// can be different users.
        /// </summary>
        [ForeignKey("FromUserId")]
        public User From { get; set; }  
      
        [ForeignKey("ToUserId")]
        public User To { get; set; }
        #endregion
    }
}
