/*
 * Handles the exercise flow between teacher and students: the teacher's requests broadcast a send
 * or collect command to every connected student, and a student's submission is relayed to the
 * teacher as a feedback push. Each action answers its caller with a true boolean result once its
 * pushes are issued.
 */
using System.Text;
using TraceBoard.Core.JController;
using TraceBoard.Models;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Exceptions;
using Newtonsoft.Json.Linq;
using TraceBoard.Internationality;

namespace TraceBoard.Controllers
{
    public class ExcerciseController : ControllerBase
    {

        #region Method for TraceBoard==================================================

        /// <summary>
        /// 发送作业
        /// </summary>
        /// <returns>ActionResult</returns>
        public ActionResult SendExcercise()
        {
            // The current courseware page address is the only payload students receive, wrapped as
            // pfileurl.
            var fileurl = ClassroomFacade.Instance.Lession.GetCurrentCoursewarePage();//远程访问的url
            var message = ResourceCulture.Instance.GetString("controller_exercise_message_001");
            //推送给学生端提示
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s => Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.SendExcercise, new { pfileurl = fileurl }));
             return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 回收作业
        /// </summary>
        /// <returns>ActionResult</returns>
        public ActionResult ReceiveExcercise()
        {
            var message = ResourceCulture.Instance.GetString("controller_exercise_message_002");
            //推送给学生端提示
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s=>Response.PushDataTo(s.ConnectionId, (int)ResponseCommandType.ReceiveExcercise));
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 提交作业提示教师端
        /// </summary>
        /// <param name="rfiletype">0作业 1笔记 2自测题</param>
        /// <returns>ActionResult</returns>
        public ActionResult SubmitExcercise(string rstudentid, string rfiletype)
        {
            //参数检查
            if (string.IsNullOrWhiteSpace(rstudentid)|| string.IsNullOrWhiteSpace(rfiletype))
            {
                // If either argument is missing or whitespace-only, the request stops before
                // anything is pushed to the teacher.
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid and rfiletype "));
            }  
            var stu = new StudentLessionState();
            stu.pstudentid = rstudentid;
            // The pushed state carries only the student id and the fixed type 10, whatever
            // rfiletype holds.
            stu.ptype = 10;
            // Only the teacher's connection receives this feedback, and other students are not
            // notified.
            Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, (int)ResponseCommandType.StudentFeedback, stu);
            return new BooleanJsonResult(true);
        }
        #endregion
    }
}
