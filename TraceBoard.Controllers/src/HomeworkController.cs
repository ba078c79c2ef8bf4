/*
 * Drives the teacher-side homework preview and statistics windows from client requests. Each
 * action opens, calls into or closes a page taken from the WPF preview set.
 */
using System;
using System.Linq;
using TraceBoard.Core.JController;
using TraceBoard.Models;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Exceptions;
using Newtonsoft.Json.Linq;
using TraceBoard.Models.Objects;

namespace TraceBoard.Controllers
{
    public class HomeworkController : ControllerBase
    {
        #region Method for TraceBoard==================================================

        public ActionResult PreviewHomeWork(string rworkid, RStudentOpenWeb[] rstudents)
        {
            // A null or empty student array closes the preview instead of opening it with nothing
            // selected.
            if (rstudents!=null && rstudents.Count() >0)
            {
                //找出所有要选中的学生
                ClassroomFacade.Instance.PreviewWPF.GetPage(PreviewType.HomeWorkPreview, -1, true).Open(new object[] { rworkid, rstudents });
            }
            else
            {
                ClassroomFacade.Instance.PreviewWPF.GetPage(PreviewType.HomeWorkPreview, -1, true).Close(false);
            }
            return new BooleanJsonResult(true);
        }
        public ActionResult PreviewHomeWorkClose(string rworkid, RStudentOpenWeb[] rstudents)
        {
            // When students are given, CancelPreview runs on the page for just those students.
            // When none are given, the whole preview closes.
            if (rstudents != null && rstudents.Count() > 0)
            {
                //找出所有要选中的学生
                ClassroomFacade.Instance.PreviewWPF.GetPage(PreviewType.HomeWorkPreview, -1, true).Call("CancelPreview", rstudents);
            }
            else
            {
                ClassroomFacade.Instance.PreviewWPF.GetPage(PreviewType.HomeWorkPreview, -1, true).Close(false);
            }
            return new BooleanJsonResult(true);
        }
        public ActionResult HomeWorkStatistics(string rworkid, string rclassid, int rtype,int rstate)
        {
            // Only a state of 1 opens the statistics page with the work id, class id and type. Any
            // other value closes it.
            if (rstate == 1)
            {
                ClassroomFacade.Instance.PreviewWPF.GetPage(PreviewType.HomeworkStatistics, -1, true).Open(new object[] { rworkid, rclassid, rtype });
            }
            else //关闭
            {
                ClassroomFacade.Instance.PreviewWPF.GetPage(PreviewType.HomeworkStatistics, -1, true).Close(false);
            }
            // Every action in this controller returns true, whichever branch ran.
            return new BooleanJsonResult(true);
        }
        #endregion
    }
}
