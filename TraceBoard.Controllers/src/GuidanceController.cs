/*
 * Serves the teacher's view of student preview work. One action returns each student's guidance
 * homework state after validating it, and the other opens the guidance page in a web preview
 * window.
 */
using System.Collections.Generic;
using System.Text;
using TraceBoard.Core.JController;
using TraceBoard.Models;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Exceptions;
using Newtonsoft.Json.Linq;
using TraceBoard.Internationality;
using TraceBoard.Vote;
using TraceBoard.Models.Activities;

namespace TraceBoard.Controllers
{
    public class GuidanceController : ControllerBase
    {

        #region Method for TraceBoard==================================================

        /// <summary>
        /// 加载学生列表和预习状态
        /// </summary>
        /// <returns>ActionResult</returns>
        public ActionResult ChargeGuidanceFromTeacher()
        {
            //返回对象
            var guidanceList = new GuidanceStateList();
            //临时变量
            var guidanceCourse = new List<HomeworkState>();
            // The list is attached before it is filled, so the returned object holds the entries
            // added below.
            guidanceList.pcourse = guidanceCourse;
            //初始化课程学生预习状态列表
            ClassroomFacade.Instance.ClassRoom.GetHomeworkStatus(HomeworkType.Guidance).ForEach(homework =>
            {
                // Any entry with a blank student id or a pstate outside 0 to 1 throws, which fails
                // the whole request rather than skipping that student. Only fully valid entries
                // are copied into the result.
                if (string.IsNullOrWhiteSpace(homework.pstudentid))
                {
                    throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "s.pstudentid "));
                }
                if (homework.pstate < 0 || homework.pstate > 1)
                {
                    throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "s.pstate "));
                }
                guidanceList.pcourse.Add(homework);
            });
            return new ObjectJsonResult(guidanceList);
        }
 

        /// <summary>
        /// 查看预习状态
        /// </summary>
        /// <returns>actionResult</returns>
        public ActionResult LookOverGuidance()
        {
            // The lesson supplies the guidance address, which is the only argument passed to the
            // web preview page.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.WebPage, -1, true).Open(new object[] { ClassroomFacade.Instance.Lession.GetGuidanceUrl() });
            return new BooleanJsonResult(true);
        }

        #endregion
    }
}
