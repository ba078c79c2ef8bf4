/*
 * Request parameters for fetching a user's courses. The UUID is marked required.
 */
using System.ComponentModel.DataAnnotations;

namespace TraceBoard.Models.CloudProxy.Data.RequestData.RequestParams
{
    /// <summary>
    /// 获取用户课程参数实体
    /// </summary>
    public class TeacherSubjectParam
    {
        [Required]
        public string ruuid { get; set; }
    }

}
