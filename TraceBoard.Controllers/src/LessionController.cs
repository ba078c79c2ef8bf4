/*
 * Carries out the classroom commands of a teaching session. Each public action first checks its
 * arguments and throws InvalidInputParameterException with a localized ResourceCulture message
 * naming the bad parameter. It then drives the shared ClassroomFacade objects (ClassRoom, Lession,
 * Preview, PreviewWPF, Board, UserStatus) and pushes protocol messages to student or teacher
 * connections through Response.PushDataTo. Screen capture keeps
 * ClassConfig.Instance.ScreenStudentDatas as the shared map from screen index to captured student,
 * which CutScreen, the closing actions and ScreenPreviewInfoSync all read and rewrite. Page
 * number, broadcast flag and evaluation status live in the Lession status values, while
 * LessionState.Instance holds the current and last task that class start, class end and resync
 * read or reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TraceBoard.Core.JController;
using TraceBoard.Models;
using TraceBoard.Models.Exceptions;
using System.IO;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Objects;
using TraceBoard.Models.ClassModel;
using TraceBoard.Core;
using System.Threading;
using TraceBoard.Internationality;
using WelneZo.LogNumAttribute;
using Newtonsoft.Json;
using static TraceBoard.Models.Objects.ClassConfig;
using System.Reactive.Subjects;
using TraceBoard.Models.Objects.NewExamFormat;
using System.Reactive.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Reactive.Concurrency;
using TraceBoard.Models.ConstData.Utility;
using System.Text.RegularExpressions;

namespace TraceBoard.Controllers
{
    /// <summary>
    /// 上课控制器
    /// </summary>
    public class LessionController : LogNumControllerBase
    {
        /// <summary>
        /// Delegate bound to TurnPageAsync in the constructor, so the page-turn steps of that
        /// private method can be handed around as an Action&lt;int&gt;.
        /// </summary>
        private Action<int> turnPageAction;

        public LessionController()
        {
            this.turnPageAction = new Action<int>(TurnPageAsync);
        }

        /// <summary>
        /// 学生端上传学习笔记
        /// </summary>
        /// <param name="rstudentid">学生ID</param>
        /// <param name="rcount">学习笔记数</param>
        /// <param name="rfilepath">笔记文件路径</param>
        /// <param name="rusetime">使用时长</param>
        public ActionResult StudentUploadNote(string rstudentid, int rcount, string rfilepath, long rusetime, string rfiletype)
        {
            // The student id, count, file type and path are checked in that order, so the first
            // failing one decides which message the caller gets. Only a count of at least 1
            // passes, e.g. rcount 0 is rejected. rusetime is forwarded without a check.
            if (string.IsNullOrWhiteSpace(rstudentid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "student ID "));
            if(rcount<=0)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rcount "));
            if (string.IsNullOrWhiteSpace(rfiletype))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rfiletype "));
            if (string.IsNullOrWhiteSpace(rfilepath))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rfilepath "));
            // UploadNote takes its arguments in a different order from this action: the use time
            // comes before the file type, and the path comes last.
            ClassroomFacade.Instance.ClassRoom.UploadNote(rstudentid, rcount, rusetime,rfiletype,rfilepath);
            // Success is reported as soon as UploadNote returns. Any exception it throws reaches
            // the caller instead of a false result.
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 返回教学界面
        /// </summary>
        /// <param name="rpage">教学界面页数</param>
        public ActionResult ReturnTeachingInterface(int rpage)
        {
            // Page 0 is accepted; only negative numbers are rejected before the WelneZo page is
            // moved.
            if (rpage < 0)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rpage "));
            // The page is requested with index -1, the form this controller uses for every page
            // not tied to a physical screen. CutScreen and ScreenPreviewInfoSync are the callers
            // that pass a real screen index for ScreenView pages.
            ClassroomFacade.Instance.Preview.GetPage(TraceBoard.Models.Activities.PreviewType.WelneZo, -1, true).Next(rpage, null);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 切换界面
        /// </summary>
        /// <param name="rfunc">功能值 0-我是课件编辑,1-课前准备,2-课中活动,3-课后巩固,4-课程评价,5-我是批注,6-关闭</param>
        public ActionResult ChangeScene(int rfunc)
        {
            // Any value from 0 to 10 inclusive passes this check and is cast directly to
            // LessionSceneType.
            if (rfunc < 0 || rfunc > 10)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rfunc "));
            ClassroomFacade.Instance.ClassRoom.SetCurrentSceneType((LessionSceneType)rfunc);
            // ReturnCourseware is called on the Preview side only after the new scene type is
            // stored. PreviewWPF is not touched here, unlike ClosePreview.
            ClassroomFacade.Instance.Preview.ReturnCourseware();
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 截屏学生
        /// </summary>
        /// <param name="rtype">截屏类型 1-选中单个学生截屏,选中整个班级截屏,选中整个组截屏,需要截屏屏幕幕范围,需要截屏屏幕幕请求</param>
        /// <param name="rstudentid">截屏学生ID</param>
        public ActionResult CutScreen(int rtype, string rstudentid, int rscreenindex)
        {
            // rtype must lie in 1..10. The id tests that follow cover null and the empty string,
            // but an id made only of spaces passes and is looked up as a student.
            if (rtype < 1 || rtype > 10)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rtype "));
            if(rstudentid == "" || rstudentid == null ||rstudentid.Equals(""))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid "));

            // An unknown id stops with classmodel_message_007. A student with an empty Sid is
            // refused with a message that names the student. Only students with both a record and
            // a Sid reach the capture steps.
            User student = ClassroomFacade.Instance.ClassRoom.GetStudent(rstudentid);
            if (student == null)
                throw new InvalidInputParameterException(ResourceCulture.Instance.GetString("classmodel_message_007"));            

            if (string.IsNullOrEmpty(student.Sid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("controller_lession_message_007"), student.UserName));

            // Through this path a screen index holds at most one pair: any earlier student on
            // rscreenindex is dropped before the new pair is added. For example, if screen 2 shows
            // student A and B is then requested for screen 2, the list keeps the single entry {2,
            // B}. Other indexes are not searched here. ScreenPreviewInfoSync is the path that
            // first closes a student's earlier screen.
            if(ClassConfig.Instance.ScreenStudentDatas.HasScreenData(rscreenindex))
                ClassConfig.Instance.ScreenStudentDatas.RemoveScreenData(rscreenindex);
            ClassConfig.Instance.ScreenStudentDatas.Add(new ScreenStudent() { ScreenIndex = rscreenindex, StudentId = rstudentid });
            // The ScreenView page is fetched for this screen index, so each screen has its own
            // view, which is opened with the student object. The device is then sent the requested
            // id under MSG_CUT_SCREEN. UserStatus records the same index, and the closing actions
            // later reset it to -1.
            ClassroomFacade.Instance.Preview.GetPage(TraceBoard.Models.Activities.PreviewType.ScreenView, rscreenindex, true).Open(student);
            Response.PushDataTo(student.ConnectionId, JProtocol.MSG_CUT_SCREEN, new { reqstudentid = rstudentid });

            ClassroomFacade.Instance.UserStatus.UpdateCutScreenStatus(rstudentid, true, rscreenindex);

            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 关闭截屏关
        /// </summary>
        public ActionResult CloseingCutScreen()
        {
            // Walks every recorded pair. For each one it tells the student's device to stop with
            // MSG_CLOSING_MULTI_DISPLAY, removes the view keyed by the student's IP address and
            // marks the student as not captured with index -1. The list is cleared only after the
            // loop, so it is never changed while being enumerated.
            foreach (var item in ClassConfig.Instance.ScreenStudentDatas)
            {
                // The student is looked up again by id, because a pair stores only the screen
                // index and the student id. The connection id and IP address therefore come from
                // ClassRoom's current record.
                User studentItem = ClassroomFacade.Instance.ClassRoom.GetStudent(item.StudentId);

                Response.PushDataTo(studentItem.ConnectionId, JProtocol.MSG_CLOSING_MULTI_DISPLAY);

                ClassroomFacade.Instance.Preview.EnableCourseware(true);
                JApplication.Current.ViewService.Remove(studentItem.IpAddress);
                ClassroomFacade.Instance.UserStatus.UpdateCutScreenStatus(item.StudentId, false, -1);
            }
            ClassConfig.Instance.ScreenStudentDatas.Clear();
            // Courseware is enabled again after the list is emptied. This also happens when no
            // screens were captured and the loop did not run.
            ClassroomFacade.Instance.Preview.EnableCourseware(true);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// Closes the capture on one screen. The pair is found by screen index and removed from the
        /// live list before the device is told and the view is removed. An index with no pair
        /// changes nothing and still returns true. Courseware is enabled again only when the closed
        /// screen equals Preview.PrimaryScreenIndex, so closing a secondary screen leaves the
        /// primary display as it is.
        /// </summary>
        public ActionResult CloseingCutScreenWithScreenIndex(int rscreenindex)
        {
            var sitem = ClassConfig.Instance.ScreenStudentDatas.FirstOrDefault(s => s.ScreenIndex == rscreenindex);
            if (sitem != null)
            {
                // ScreenPreviewInfoSync calls this method while it reassigns screens. It compares
                // against its own deep-copied snapshot, so this removal from the live list does
                // not disturb those comparisons.
                ClassConfig.Instance.ScreenStudentDatas.Remove(sitem);
                User studentItem = ClassroomFacade.Instance.ClassRoom.GetStudent(sitem.StudentId);
                Response.PushDataTo(studentItem.ConnectionId, JProtocol.MSG_CLOSING_MULTI_DISPLAY);
                JApplication.Current.ViewService.Remove(studentItem.IpAddress);
                if (rscreenindex == ClassroomFacade.Instance.Preview.PrimaryScreenIndex)
                {
                    ClassroomFacade.Instance.Preview.EnableCourseware(true);
                }
                // The student's capture status is cleared with index -1, the same reset value
                // CloseingCutScreen uses.
                ClassroomFacade.Instance.UserStatus.UpdateCutScreenStatus(sitem.StudentId, false, -1);
            }
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 观察学生
        /// </summary>
        /// <param name="rtype">截屏类型 1-选中单个学生截屏,选中整个班级截屏,选中整个组截屏,需要截屏屏幕幕范围,需要截屏屏幕幕请求</param>
        /// <param name="rstudentid">观察学生ID</param>
        public ActionResult WatchScreen(int rtype, string rstudentid)
        {
            if (rtype < 1 || rtype > 10)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rtype "));
            if (rstudentid == "" || rstudentid == null || rstudentid.Equals(""))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid "));

            User student = ClassroomFacade.Instance.ClassRoom.GetStudent(rstudentid);
            // The WatchingInfo payload holds the watched student's id and the teacher's IP address
            // and is sent under MSG_WATCH_SCREEN. Unlike CutScreen, nothing is written to
            // ScreenStudentDatas or UserStatus, so the closing actions do not see watches.
            WatchingInfo watchinginfo = new WatchingInfo();
            watchinginfo.pstudentid = rstudentid;
            watchinginfo.pteacherip = ClassroomFacade.Instance.ClassRoom.Teacher.IpAddress;
            Response.PushDataTo(student.ConnectionId, JProtocol.MSG_WATCH_SCREEN,watchinginfo);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 设置表扬分数
        /// </summary>
        /// <param name="rpoint">表扬分数</param>
        /// <param name="rstudentid">学生ID</param>
        public ActionResult SetPraiseScore(int rpoint, string rstudentid,int rtype)
        {
            // The score must lie in 0..100 inclusive: 100 passes and 101 is rejected. The checks
            // run in this order: score, then id, then rtype in 1..10.
            if (rpoint > 100 || rpoint < 0)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rpiont "));
            if (rstudentid == "" || rstudentid == null || rstudentid.Equals(""))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid "));

            if (rtype < 1 || rtype > 10)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rtype "));            

            // One score is used three ways: it is pushed to the student inside a Praise object,
            // shown on the Praising page with the student's name, and recorded through
            // Lession.PraiseStudent.
            Praise praise = new Praise();
            praise.pstudentid = rstudentid;
            praise.pmark = rpoint;

            User student = ClassroomFacade.Instance.ClassRoom.GetStudent(rstudentid);
            Response.PushDataTo(student.ConnectionId, JProtocol.MSG_PRAISE, praise);            

            string userName = student.UserName;
            // The Praising page receives an object array of name, 1 and the student id.
            // PraiseAllStudent puts the literal "all" in the last slot instead, and
            // PraiseGroupStudent passes only the group name and 1.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.Praising, -1, true).Open(new object[] { userName, 1, rstudentid });

            ClassroomFacade.Instance.Lession.PraiseStudent(rstudentid, rpoint);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 表扬全班
        /// </summary>
        [LogNumAttribute(AppName = "20", OnlineValue = "00", UIType = "05", Fun3 = "02", Description = "智动课堂,通用,表扬,全部表扬")]
        public ActionResult PraiseAllStudent()
        {
            // The text shown is the localized controller_lession_message_008 string, not a student
            // name, because the praise covers the whole class.
            string userName = ResourceCulture.Instance.GetString("controller_lession_message_008");
            // Any Praising page already there is closed with true. The page is then requested
            // again and opened with the class-wide arguments.
            var preview = ClassroomFacade.Instance.Preview.GetPage(PreviewType.Praising, -1, true);
            if (preview != null)
                preview.Close(true);
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.Praising, -1, true).Open(new object[] { userName, 1, "all" });
            // Each student gets a separate fire-and-forget task that pushes a mark of 100 and
            // records it. The action returns before any push completes, the order across students
            // is not fixed, and an exception inside one task is not reported to the caller.
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s => {
                Task.Factory.StartNew(() =>
                {
                    // The payload is an anonymous object with pstudentid and pmark, the same field
                    // names as the Praise object used by SetPraiseScore.
                    Response.PushDataTo(s.ConnectionId, JProtocol.MSG_PRAISE, new { pstudentid = s.UserId, pmark = 100 });
                    ClassroomFacade.Instance.Lession.PraiseStudent(s.UserId, 100);
                });
            });
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 锁屏全班学生
        /// </summary>
        public ActionResult LockAllStudentScreen()
        {            
            // Same one-task-per-student pattern. Inside each task the push comes before the status
            // update, so if the push throws, that student's lock status stays unchanged. Each lock
            // message carries the receiving student's own id.
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
            {
                Task.Factory.StartNew(() =>
                {
                    Response.PushDataTo(s.ConnectionId, JProtocol.MSG_LOCKSCREEN, new { rstudentid = s.UserId });
                    ClassroomFacade.Instance.UserStatus.UpdateLockScreenStatus(s.UserId, true);
                });
            });
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 解锁全班学生
        /// </summary>
        public ActionResult XieAllStudentScreen()
        {
            // Mirror of LockAllStudentScreen, with MSG_UNLOCKSCREEN and a false lock status. The
            // same per-task ordering and error behaviour apply.
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
            {
                Task.Factory.StartNew(() =>
                {
                    Response.PushDataTo(s.ConnectionId, JProtocol.MSG_UNLOCKSCREEN, new { rstudentid = s.UserId });
                    ClassroomFacade.Instance.UserStatus.UpdateLockScreenStatus(s.UserId, false);
                });
            });
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 锁屏学生
        /// </summary>
        /// <param name="rtype">功能范围</param>
        /// <param name="rstudentid">学生ID</param>
        [LogNumAttribute(AppName = "20", OnlineValue = "00", UIType = "06", Fun3 = "02", Description = "智动课堂,通用,工具,锁屏")]
        public ActionResult LockScreen(int rtype, string rstudentid)
        {
            // Single-student lock, run on the request thread. The id is checked before rtype, and
            // the status is set to locked right after the push, so an error in either step reaches
            // the caller.
            if (rstudentid == "" || rstudentid == null || rstudentid.Equals(""))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid "));
            if (rtype < 1 || rtype > 10)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rtype "));            
            User student = ClassroomFacade.Instance.ClassRoom.GetStudent(rstudentid);
            Response.PushDataTo(student.ConnectionId, JProtocol.MSG_LOCKSCREEN,new  { rstudentid = rstudentid});
            ClassroomFacade.Instance.UserStatus.UpdateLockScreenStatus(rstudentid, true);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 解锁学生
        /// </summary>
        /// <param name="rtype">功能范围</param>
        /// <param name="rstudentid">学生ID</param>
        public ActionResult XieScreen(int rtype, string rstudentid)
        {
            // Counterpart of XieAllStudentScreen for one student. The push and the status update
            // run in sequence on the request thread.
            if (rstudentid == "" || rstudentid == null || rstudentid.Equals(""))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid "));
            if (rtype < 1 || rtype > 10)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rtype "));
            
            User student = ClassroomFacade.Instance.ClassRoom.GetStudent(rstudentid);
            Response.PushDataTo(student.ConnectionId, JProtocol.MSG_UNLOCKSCREEN, new { rstudentid = rstudentid });
            ClassroomFacade.Instance.UserStatus.UpdateLockScreenStatus(rstudentid, false);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 切换到鼠标
        /// </summary>
        public ActionResult ChangeToMouse()
        {
            // Mouse, curtain and spotlight go through Board.OpenTools. Chalk, eraser, full screen
            // and switching go through Board.DoBoardActions. In every case the board's boolean is
            // returned unchanged as the result.
            var success = ClassroomFacade.Instance.Board.OpenTools(BoardActions.Mouse);
            return new BooleanJsonResult(success);
        }

        /// <summary>
        /// 切换到粉笔
        /// </summary>
        public ActionResult ChangeToChalk()
        {
            // A false from the board reaches the client as a false result rather than as an
            // exception.
            var success = ClassroomFacade.Instance.Board.DoBoardActions(BoardActions.Chalk);
            return new BooleanJsonResult(success);
        }

        /// <summary>
        /// 切换到橡皮擦
        /// </summary>
        public ActionResult ChangeToEraser()
        {
            // Same call form as chalk, with BoardActions.Eraser.
            var success = ClassroomFacade.Instance.Board.DoBoardActions(BoardActions.Eraser);
            return new BooleanJsonResult(success);
        }

        /// <summary>
        /// 切换到拉幕
        /// </summary>
        [LogNumAttribute(AppName = "20", OnlineValue = "00", UIType = "06", Fun3 = "06", Description = "智动课堂,通用,工具,拉幕")]
        public ActionResult ChangeToPullTheScreen()
        {
            // The curtain is opened as a tool through OpenTools, like the mouse and the spotlight.
            var success = ClassroomFacade.Instance.Board.OpenTools(BoardActions.Curtain);
            return new BooleanJsonResult(success);
        }

        /// <summary>
        /// 切换到聚光灯
        /// </summary>
        [LogNumAttribute(AppName = "20", OnlineValue = "00", UIType = "06", Fun3 = "07", Description = "智动课堂,通用,工具,聚光灯")]
        public ActionResult ChangeToCondenser()
        {
            // The action name says condenser, but the value passed is BoardActions.Spotlight.
            var success = ClassroomFacade.Instance.Board.OpenTools(BoardActions.Spotlight);
            return new BooleanJsonResult(success);
        }

        /// <summary>
        /// 全屏
        /// </summary>
        public ActionResult ChangeToFullScreen()
        {
            // Full screen is a single board action. PreviewNextPage uses the same call form for
            // PageUp and PageDown.
            var success = ClassroomFacade.Instance.Board.DoBoardActions(BoardActions.FullScreen);
            return new BooleanJsonResult(success);
        }

        /// <summary>
        /// 切换
        /// </summary>
        public ActionResult ChangeToSwitch()
        {
            // Switching maps to BoardActions.AltTab.
            var success = ClassroomFacade.Instance.Board.DoBoardActions(BoardActions.AltTab);
            return new BooleanJsonResult(success);
        }

        /// <summary>
        /// 切换鼠标移动
        /// </summary>
        /// <param name="rwidth">屏幕宽度</param>
        /// <param name="rheight">屏幕高度</param>
        /// <param name="rx">X值</param>
        /// <param name="ry">Y值</param>
        /// <param name="rtype">触摸类型</param>
        public ActionResult ChangeToMouseMove(int rwidth, int rheight, int rx, int ry,int rtype)
        {
            // Only touch types 1, 2 and 3 pass. The width, height and coordinates are forwarded to
            // the board as given.
            if (rtype < 1 || rtype > 3)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rtype "));           
            var success = false;
            // Any failure in the board call is rethrown as a BoardException that keeps only the
            // original message. The caller sees the board error type, and the original exception
            // type and stack trace are not carried over.
            try
            {
                success = ClassroomFacade.Instance.Board.DoMouseOperation(rwidth, rheight, rx, ry,rtype);
            }
            catch(Exception ex)
            {
                throw new BoardException(ex.Message);
            }
            return new BooleanJsonResult(success);
        }

        /// <summary>
        /// 开始广播
        /// </summary>
        [LogNumAttribute(AppName = "20", OnlineValue = "00", UIType = "06", Fun3 = "01", Description = "智动课堂,通用,工具,广播")]
        public ActionResult StartBroadcasting()
        {
            // The broadcast flag is set before the students are told, so a TurnPage that runs
            // after this point already sends broadcast results.
            ClassroomFacade.Instance.Lession.SetCurrentLessonStatusValue<bool>(LessonStatusValues.BroardcastStatus, true);
            int pagenum = ClassroomFacade.Instance.Lession.GetCurrentLessonStatusValue<int>(LessonStatusValues.PageNumber);
            // A stored page of 0 or less is sent as 1. For example, PageNumber 0 makes every
            // student receive rpagenum 1.
            if (pagenum <= 0)
                pagenum = 1;            
            // Unlike the praise and lock actions, these pushes run one after another on the
            // request thread.
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s => {
                Response.PushDataTo(s.ConnectionId, JProtocol.MSG_BROADCAST_RESULT,new { rpagenum = pagenum});
            });
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 关闭广播
        /// </summary>
        public ActionResult CloseingBroadcasting()
        {
            // The flag is cleared first, so later TurnPage calls fall back to MSG_FOLLOW_TEACHER.
            // Every student is then told that broadcasting has ended.
            ClassroomFacade.Instance.Lession.SetCurrentLessonStatusValue<bool>(LessonStatusValues.BroardcastStatus, false);
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s => {
                Response.PushDataTo(s.ConnectionId, JProtocol.MSG_CLOSING_BORADCAST);
            });
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 下课结束
        /// </summary>
        public ActionResult LessionEnd()
        {
            // Teardown order: clear the current task, close the assistant page with false, stop
            // status monitoring, and end the class last. ShowEvaluation runs similar steps after a
            // delay but does not clear the task.
            LessionState.Instance.ClearCurrentTask();

            ClassroomFacade.Instance.Preview.GetPage(PreviewType.AssistantPage, -1, true).Close(false);
            ClassroomFacade.Instance.UserStatus.StopUserStatusMonitor();
            ClassroomFacade.Instance.Lession.EndClass();
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 学生评价
        /// </summary>
        /// <param name="rstudentid">学生ID</param>
        /// <param name="rtype">课堂反馈 首选-liking  次之-base  待改进 – improvement</param>
        public ActionResult StudentFeedback(string rstudentid, int rtype)
        {
            // rtype must be 1, 2 or 3 and is cast to ClassRealizeType. The boolean from
            // EvaluateLession becomes the response, so a failed evaluation reaches the client as
            // false.
            if (rstudentid == null || rstudentid == "" || rstudentid.Equals(""))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "student ID "));
            if (rtype < 1 || rtype > 3)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rtype "));
            
            bool success = ClassroomFacade.Instance.ClassRoom.EvaluateLession(rstudentid, (ClassRealizeType)rtype);
            return new BooleanJsonResult(success);
        }

        /// <summary>
        /// 预览习题
        /// </summary>
        /// <param name="rtype">答题类型</param>
        /// <param name="rstudentid">学生id</param>
        /// <param name="packageid">作业id</param>
        public ActionResult Preview(int rtype, string rstudentid, string packageid)
        {
            // Checks rtype and the student id, then opens a preview chosen by LessionPreviewType.
            // Homework is answered only with an error log and still returns true, and T2SStreet
            // does nothing. A value in 1..10 that matches no case throws from the default branch.
            if (rtype < 1 || rtype > 10)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rtype "));
            if(string.IsNullOrWhiteSpace(rstudentid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid "));
            LessionPreviewType type = (LessionPreviewType)rtype;
            // The user comes from UserManagement, not ClassRoom. Its name is read only for the
            // ClassCheck error message.
            User student = ClassroomFacade.Instance.UserManagement.GetUser(rstudentid);
            switch (type)
            {
                case LessionPreviewType.Homework:
                    Logger.Error("学生作业预览请使用Multipreview协议");
                    break;
                // 预览指导作业
                case LessionPreviewType.Guidance:
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, -1, true).Open(ClassroomFacade.Instance.Lession.GetStudentGuidanceHomework(rstudentid));
                    break;
                case LessionPreviewType.ClassCheck:
                    // ClassCheck previews the HTML page next to the first stored resource: ".json"
                    // in its Path is replaced by ".html", so "res/check.json" becomes
                    // "res/check.html". Replace changes every occurrence in the path, not only the
                    // extension. An empty resource list throws an error that names the student.
                    var resources = ClassroomFacade.Instance.Lession.GetResources(rstudentid,packageid);
                    if (resources.Count() == 0)
                        throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("controller_lession_message_002"), student.UserName));
                    var html = resources.First().Path.Replace(".json",".html");
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.WebPage, -1, true).Open(html);
                    break;
                case LessionPreviewType.TimelyTesting:
                    // The timely-test subject file for the student is opened in the File preview
                    // page.
                    var subjectFileName = ClassroomFacade.Instance.Lession.GetTimelyTestSubjectFileName(rstudentid);
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, -1, true).Open(subjectFileName);
                    break;
                case LessionPreviewType.SelfPromotion:
                    // SelfPromotion and InsideActivity take the activity id from the current
                    // lesson status, not from packageid. They open the SelfCheck and SelfPromotion
                    // probe files respectively. SinglePreview runs the same cases with rpackid as
                    // the activity id.
                    var activityId = ClassroomFacade.Instance.Lession.GetCurrentLessonStatusValue<string>(LessonStatusValues.ActivityId);
                    var selfCheckFileUrl = ClassroomFacade.Instance.Lession.GetProbeFileUrl(activityId, rstudentid, ProbeType.SelfCheck);
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, -1, true).Open(selfCheckFileUrl);
                    break;
                case LessionPreviewType.InsideActivity:
                    var insideActivityId = ClassroomFacade.Instance.Lession.GetCurrentLessonStatusValue<string>(LessonStatusValues.ActivityId);
                    var selfPromotionFileUrl = ClassroomFacade.Instance.Lession.GetProbeFileUrl(insideActivityId, rstudentid, ProbeType.SelfPromotion);
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, -1, true).Open(selfPromotionFileUrl);
                    break;
                case LessionPreviewType.T2SStreet:
                    break;
                default:
                    throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rtype "));
            };
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// The student id is checked before rtype, so a missing id is the error reported when both
        /// are wrong.
        /// </summary>
        public ActionResult PreviewReviews(int rtype,string rstudentid)
        {
            if(string.IsNullOrWhiteSpace(rstudentid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid "));
            if (rtype < 1 || rtype > 10)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rtype "));

            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 预览上一页/下一页
        /// </summary>
        /// <param name="rtype">答题类型</param>
        /// <param name="rstudentid">学生id</param>
        /// <param name="rscrolltype">预览滚动,1-上一页,2-下一页</param>
        public ActionResult PreviewNextPage(int rtype, string rstudentid,int rscrolltype)
        {

            // The scroll type is checked first: 1 sends PageUp to the board and 2 sends PageDown.
            // The response is true whatever the board reports.
            if (rscrolltype < 1 || rscrolltype > 2)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rscrolltype "));
            if (string.IsNullOrWhiteSpace(rstudentid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid "));
            if (rtype < 1 || rtype > 10)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rtype "));
            if (rscrolltype == 1)
                ClassroomFacade.Instance.Board.DoBoardActions(BoardActions.PageUp);
            if (rscrolltype == 2)
                ClassroomFacade.Instance.Board.DoBoardActions(BoardActions.PageDown);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 老师获取当前课件
        /// </summary>
        public ActionResult GetCurrentCourseware()
        {
            // The capture stream is copied into Response.OutputStream and disposed by the using
            // block before the boolean result is returned.
            using (var ms = ClassroomFacade.Instance.Board.Capture(100))
                ms.CopyTo(Response.OutputStream);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 关闭预览-回到课件界面
        /// </summary>
        public ActionResult ClosePreview()
        {
            // Preview and PreviewWPF both return to courseware, pending photo previews are
            // dropped, and every student gets MSG_CLOSING_MULTIPREVIEW. The null test allows for
            // CurrPhotoPreviews not being set.
            ClassroomFacade.Instance.Preview.ReturnCourseware();
            ClassroomFacade.Instance.PreviewWPF.ReturnCourseware();
            if (ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews != null)
            {
                ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews.Clear();
            }
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
            {
                Response.PushDataTo(s.ConnectionId, JProtocol.MSG_CLOSING_MULTIPREVIEW);
            });
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 课堂习题多个预览
        /// </summary>
        /// <param name="rtype">类型</param>
        /// <param name="rpackid">作业包ID</param>
        /// <param name="rstudents">学生</param>
        /// <param name="rparentviewhandle">主窗口的ViewHandle</param>
        public ActionResult MultiPreview(int rtype, string rpackid, string rquestionid, RStudent[] rstudents,int rparentviewhandle)
        {
            // rtype is checked against 1..10 and cast to LessionPreviewType before either branch.
            // A non-empty student list opens a result view. A null or empty list closes views or
            // falls back to pending photo previews.
            if (rtype < 1 || rtype > 10)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rtype "));
            LessionPreviewType type = (LessionPreviewType)rtype;

            // Guidance cannot be previewed for a list of students. A single student must have a
            // result for rpackid: otherwise the results view is closed and an error naming the
            // student is thrown. With several students, those without a result are dropped
            // silently; for example, three students of whom two have results opens the view with
            // those two.
            if (rstudents != null && rstudents.Count() > 0)
            {
                if (type == LessionPreviewType.Guidance)
                    throw new InvalidInputParameterException(ResourceCulture.Instance.GetString("controller_lession_message_006"));

                if (rstudents.Count() == 1)
                {
                    var rstudent = rstudents[0];
                    #region 判断学生ID和任务ID是否对应

                    var hasStudentResult = ClassroomFacade.Instance.Lession.HasStudentResult(type, rpackid, rstudent.rstudentid);
                    if (!hasStudentResult)
                    {
                        ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, -1, true).Close();
                        throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("preview_message_006"), rstudent.rstudentname ?? ""));
                    }

                    #endregion
                }


                // The test type is read for every non-empty request. Only TimelyTesting with a
                // PhotoRecord test goes to the record page; every other combination goes to the
                // multi-results view.
                var testtype = ClassroomFacade.Instance.Lession.GetTestType(rpackid);


                if (type == LessionPreviewType.TimelyTesting &&
                    testtype == (int) LessionTestType.PhotoRecord)
                {
                    var values = new List<object>();

                    // For the record page each student becomes an ExpandoObject holding id, name,
                    // the timely-test result path for this package and the PhotoLocalPath from
                    // ClassRoom. Apart from the single-student check above, this branch does not
                    // filter by HasStudentResult.
                    for (int i = 0; i < rstudents.Length; i++)
                    {
                        var path = ClassroomFacade.Instance.Lession.GetTimelyTestResultPath(rstudents[i].rstudentid,
                            rpackid);

                        var student = ClassroomFacade.Instance.ClassRoom.GetStudent(rstudents[i].rstudentid);

                        dynamic paramObj = new System.Dynamic.ExpandoObject();
                        paramObj.studentid = rstudents[i].rstudentid;
                        paramObj.studentname = rstudents[i].rstudentname;
                        paramObj.record = path;
                        paramObj.PhotoLocalPath = student.PhotoLocalPath;
                        values.Add(paramObj);
                    }

                    // The record page is opened with the preview type and the array of expando
                    // objects.
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.RecordPage, -1, true)
                        .Open(type, values.ToArray());
                }
                else
                {
                    var rstudentlist = new List<RStudent>();
                    foreach (var rs in rstudents)
                    {
                        #region 判断学生ID和任务ID是否对应
                        var hasStudentResult = ClassroomFacade.Instance.Lession.HasStudentResult(type, rpackid, rs.rstudentid);
                        if (hasStudentResult)
                        {
                            rstudentlist.Add(rs);
                        }
                        #endregion
                    }
                    // If filtering leaves no students, an empty array is still passed to Open; the
                    // view is not closed. The parent window handle is forwarded as given.
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, -1, true)
        .Open(type, rstudentlist.ToArray(), rpackid, rquestionid, rparentviewhandle);
                }
            }
            else
            {
                // With no students, a TimelyTesting PhotoRecord test only closes the record page.
                // Other timely tests first fall back to any pending photo previews.
                if (type == LessionPreviewType.TimelyTesting)
                {
                    var testtype = ClassroomFacade.Instance.Lession.GetTestType(rpackid);
                    if (testtype == (int) LessionTestType.PhotoRecord)
                    {
                        ClassroomFacade.Instance.Preview.GetPage(PreviewType.RecordPage, -1, true).Close();
                    }
                    else
                    {
                        // If photo previews are pending, they are shown again through
                        // PhotoRecordPreview with 1 as the second argument; the PhotoRecordPreview
                        // action passes 0 instead. Only when none are pending is the results view
                        // closed.
                        if (ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews != null &&
                                    ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews.Count > 0)
                        {
                            ClassroomFacade.Instance.Lession.PhotoRecordPreview(
                                ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews.ToArray(), 1);
                        }
                        else
                        {
                            ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, -1, true).Close();
                        }
                    }
                    
                }
                else if (type == LessionPreviewType.SelfPromotion ||
                    type == LessionPreviewType.EggBattle ||
                    type == LessionPreviewType.ClassCheck)
                {
                    // SelfPromotion, EggBattle and ClassCheck use the same fallback to pending
                    // photo previews before closing the results view.
                    if (ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews != null &&
                        ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews.Count > 0)
                    {
                        ClassroomFacade.Instance.Lession.PhotoRecordPreview(
                            ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews.ToArray(), 1);
                    }
                    else
                    {
                        ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, -1, true).Close();
                    }
                }
                else
                {
                    // Every remaining type closes the results view, returns to courseware and
                    // enables it again, in that order.
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, -1, true).Close();
                    ClassroomFacade.Instance.Preview.ReturnCourseware();
                    ClassroomFacade.Instance.Preview.EnableCourseware(true);
                }
            }
            return new BooleanJsonResult(true);
        }





        /// <summary>
        /// 课堂习题单个预览
        /// </summary>
        /// <param name="rtype">类型</param>
        /// <param name="rpackid">作业包ID</param>
        /// <param name="rstudentid">学生ID</param>
        public ActionResult SinglePreview(int rtype, string rpackid, string rstudentid)
        {
            // Same dispatch as Preview, except that SelfPromotion and InsideActivity use rpackid
            // as the activity id for the probe file instead of the lesson's current ActivityId.
            if (rtype < 1 || rtype > 10)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rtype "));
            if (string.IsNullOrWhiteSpace(rstudentid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rstudentid "));
            LessionPreviewType type = (LessionPreviewType)rtype;
            User student = ClassroomFacade.Instance.UserManagement.GetUser(rstudentid);
            switch (type)
            {
                case LessionPreviewType.Homework:
                    Logger.Error("学生作业预览请使用Multipreview协议");
                    break;
                // 预览指导作业
                case LessionPreviewType.Guidance:
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, -1, true).Open(ClassroomFacade.Instance.Lession.GetStudentGuidanceHomework(rstudentid));
                    break;
                case LessionPreviewType.ClassCheck:
                    var resources = ClassroomFacade.Instance.Lession.GetResources(rstudentid, rpackid);
                    if (resources.Count() == 0)
                        throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("controller_lession_message_002"), student.UserName));
                    // As in Preview, every ".json" in the first resource path is replaced by
                    // ".html" before the WebPage preview opens it.
                    var html = resources.First().Path.Replace(".json", ".html");
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.WebPage, -1, true).Open(html);
                    break;
                case LessionPreviewType.TimelyTesting:
                    var subjectFileName = ClassroomFacade.Instance.Lession.GetTimelyTestSubjectFileName(rstudentid);
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, -1, true).Open(subjectFileName);
                    break;
                case LessionPreviewType.SelfPromotion:
                    var selfCheckFileUrl = ClassroomFacade.Instance.Lession.GetProbeFileUrl(rpackid, rstudentid, ProbeType.SelfCheck);
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, -1, true).Open(selfCheckFileUrl);
                    break;
                case LessionPreviewType.InsideActivity:
                    var selfPromotionFileUrl = ClassroomFacade.Instance.Lession.GetProbeFileUrl(rpackid, rstudentid, ProbeType.SelfPromotion);
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.File, -1, true).Open(selfPromotionFileUrl);
                    break;
                case LessionPreviewType.T2SStreet:
                    break;
                default:
                    throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rtype "));
            };
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 关闭单个预览-回到课件界面
        /// </summary>
        public ActionResult ClosePreviewOfStudent()
        {
            // Only the Preview side returns to courseware. Unlike ClosePreview, PreviewWPF, the
            // photo previews and the students are left as they are.
            ClassroomFacade.Instance.Preview.ReturnCourseware();
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 学习评价发送
        /// </summary>
        public ActionResult SendEvaluation()
        {
            // Sets the evaluation status to waiting, saves the count of online users, asks every
            // student to evaluate and starts the countdown page. The Closed handler finishes the
            // round.
            ClassroomFacade.Instance.Lession.SetCurrentLessonStatusValue<int>(LessonStatusValues.EvalutionStatus, (int)LessonEvalutionStatus.WaitEvalution);
            ClassroomFacade.Instance.Lession.SaveCurrentLessionOnlineUserCount();
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s => {
                Response.PushDataTo(s.ConnectionId,JProtocol.MSG_EVALUATION);
            });            
            var countpage = ClassroomFacade.Instance.Preview.GetPage(PreviewType.Countdown, -1, true);
            // The handler is attached before Open, so a countdown that closes at once still runs
            // it.
            countpage.Closed += LessionController_OnClosed;
            countpage.Open();
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// Runs when the countdown page closes. It removes the page, marks the evaluation as done,
        /// then polls WaitAllEvaluationFinish once a second while it returns true, at most five
        /// times. If the call returns true three times and then false, the loop sleeps three
        /// seconds; in the worst case it blocks about five. The average score then goes to the
        /// teacher. Without a teacher only the status changes, and any exception is swallowed so
        /// nothing escapes to the code that raised Closed.
        /// </summary>
        void LessionController_OnClosed(object sender, EventArgs e)
        {
            try
            {
                Logger.Debug("LessionController::CountDown OnClosed");
                ClassroomFacade.Instance.Preview.RemovePage(PreviewType.Countdown, 0);
                ClassroomFacade.Instance.Lession.SetCurrentLessonStatusValue<int>(LessonStatusValues.EvalutionStatus, (int)LessonEvalutionStatus.HasEvalution);

                var teacher = ClassroomFacade.Instance.ClassRoom.Teacher;
                if (teacher != null)
                {
                    var connctionId = teacher.ConnectionId;
                    var teachersid = teacher.UserId;
                    var lessionid = ClassroomFacade.Instance.Lession.GetLessionID();

                    int maxwaitcount = 5;
                    int waitcount = 0;
                    while (ClassroomFacade.Instance.ClassRoom.WaitAllEvaluationFinish(lessionid, teachersid) && waitcount < maxwaitcount)
                    {
                        waitcount++;
                        Thread.Sleep(1000);
                    }

                    // The statistic is read after the wait, whether or not every evaluation
                    // arrived. It is sent to the teacher as paveragescore.
                    var averagescore = ClassroomFacade.Instance.ClassRoom.GetEvaluationStatistics(lessionid, teachersid);
                    Response.PushDataTo(connctionId, JProtocol.MSG_EVALUATIONRESULT, new { paveragescore = averagescore });
                }
            }
            catch { }
        }

        /// <summary>
        /// 给学生鲜花评价并发送给当前教师
        /// </summary>
        /// <param name="rstudentid">学生ID</param>
        /// <param name="rpoint">鲜花数量</param>
        public ActionResult CommitEvaluationOfStudent(string rstudentid, float rpoint)
        {
            // rpoint is a float, so fractional values such as 4.5 pass the 0..100 check. The
            // evaluation is stored under the key "ClassEvaluation" with the lesson id, the student
            // id and the teacher's id. Without a current teacher nothing is stored, yet the call
            // still returns true.
            if (rstudentid == null || rstudentid == "" || rstudentid.Equals(""))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "student ID "));
            if (rpoint < 0 || rpoint > 100)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rpoint "));

            var teacher = ClassroomFacade.Instance.ClassRoom.Teacher;
            if (teacher != null)
            {
                var lessionid = ClassroomFacade.Instance.Lession.GetLessionID();
                ClassroomFacade.Instance.ClassRoom.Evaluate("ClassEvaluation", lessionid, rstudentid, ClassroomFacade.Instance.ClassRoom.Teacher.UserId, rpoint);
            }
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 显示总评
        /// </summary>
        public ActionResult ShowEvaluation()
        {
            // The average is a float and is truncated, not rounded, when passed to the score page:
            // 87.9 is shown as 87.
            float averagescore = ClassroomFacade.Instance.ClassRoom.GetEvaluationStatistics(ClassroomFacade.Instance.Lession.GetLessionID(), ClassroomFacade.Instance.ClassRoom.Teacher.UserId);
            ClassroomFacade.Instance.ClassRoom.GetEvaluationNumber(ClassroomFacade.Instance.Lession.GetLessionID(), ClassroomFacade.Instance.ClassRoom.Teacher.UserId);
            int usercount = ClassroomFacade.Instance.ClassRoom.AllStudents.Count();

            string userName = ResourceCulture.Instance.GetString("controller_lession_message_004");
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.ScorePage, -1, true).Open(userName,(int)averagescore);

            // Observable.Start runs the delegate on a scheduler thread, so the action answers at
            // once. After three seconds the WelneZo session, if present, gets MSG_EVALUATION. Then
            // status monitoring stops, the assistant page closes and the class ends. Nothing is
            // torn down during the first three seconds after the score page opens.
            Observable.Start(delegate
            {
                Thread.Sleep(3000);
                var tsession = ClassroomFacade.Instance.ClassRoom.WelneZo;
                if (tsession != null)
                {
                    Response.PushDataTo(tsession.ConnectionId, JProtocol.MSG_EVALUATION);
                }

                //停止状态监控
                ClassroomFacade.Instance.UserStatus.StopUserStatusMonitor();
                ClassroomFacade.Instance.Preview.GetPage(PreviewType.AssistantPage, -1, true).Close();                
                ClassroomFacade.Instance.Lession.EndClass();
            });
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// WelneZo发起上课
        /// </summary>
        /// <param name="lessionid">课堂ID</param>
        /// <param name="teacherid">教师Id</param>
        /// <param name="teachersid">教师Sid</param>
        /// <param name="workingdir">工作目录</param>
        /// <param name="bookhandle">本地WelneZo程序的Window句柄</param> 
        /// <param name="mode">上课模式 0-开始上课,1-继续上课</param>
        public ActionResult WelneZoBeginClass(string lessionid, string teacherid, string teachersid, string workingdir, int bookhandle, int online = 0, int mode = 0)
        {
            // mode must be 0, 1 or 2. online 1 requires a teacher Sid, while online 0 with an
            // empty Sid passes. Both numbers are then cast to their enums, and bookhandle is
            // wrapped in an IntPtr.
            Logger.Info("WelneZo发起上课, 协议ID:400002");
            if (mode > 2 || mode < 0)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "(mode)"));
            if (online == 1 && string.IsNullOrEmpty(teachersid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "(teachersid)"));
            WelneZoClassInfo info = new WelneZoClassInfo();
            info.TeacherId = teacherid;
            info.TeacherSid = teachersid;
            info.WorkingDir = workingdir;
            info.LessionId = lessionid;
            info.BookHandle = new IntPtr(bookhandle);
            info.Online = (ClassMode)online;
            info.Mode = (BeginClassMode)mode;
            // The request's rsid header, connection id and IP address text are passed to Lession
            // together with the class info object.
            ClassroomFacade.Instance.Lession.WelneZoBeginClass(Request.Header["rsid"], Request.ConnectionId, Request.IpAddress.ToString(), info);

            // After the class is begun, earlier state is reset: photo previews and LastTask here,
            // then statistics and the current task below.
            if (ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews != null)
            {
                ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews.Clear();
            }

            if (LessionState.Instance.LastTask != null)
            {
                LessionState.Instance.LastTask = null;
            }
            // Once the assistant page is open, every connection gets MSG_SHOW_BEGIN_CLASS_STATUS
            // with status 0 through SendToAll instead of per-student pushes.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.AssistantPage, -1, true).Open();

            //发布学生端正在上课消息
            JApplication.Current.JServer.SendToAll(JProtocol.MSG_SHOW_BEGIN_CLASS_STATUS,new{rstatus = 0});

            ClassroomFacade.Instance.StatisticsService.Clear();
            //清除历史任务
            LessionState.Instance.ClearCurrentTask();

            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// WelneZo发起获取课堂状态
        /// </summary>
        /// <param name="lessonid">课堂ID</param>
        public ActionResult WelneZoGetLessonState(string lessonid)
        {
            Logger.Info(" WelneZo获取智动课堂上课状态, 协议ID:400003");
            // The status is looked up by the rsid header and the lesson id. It is returned under
            // the key plessonstatue, which callers must read with that exact spelling.
            var status = ClassroomFacade.Instance.Lession.GetLessonStatus(Request.Header["rsid"], lessonid);
            return new ObjectJsonResult(
                new { plessonstatue = status});           
        }

        public ActionResult StartUpdateFrame()
        {
            return new BooleanJsonResult(true);
        }

        public ActionResult StopUpdateFrame()
        {
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// Moves the WelneZo page, returns both previews to courseware, stores the page number,
        /// then pushes the page to every student. The message is MSG_BROADCAST_RESULT while
        /// broadcasting and MSG_FOLLOW_TEACHER otherwise. Page 0 is allowed. The stored number is
        /// what StartBroadcasting later sends.
        /// </summary>
        public ActionResult TurnPage(int rpage)
        {            
            Logger.Error("TurnPage::" + rpage);            
            if (rpage < 0)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rpage "));                                                       
           
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.WelneZo, -1, true).Next(rpage, null);                        
            ClassroomFacade.Instance.Preview.ReturnCourseware();
            ClassroomFacade.Instance.PreviewWPF.ReturnCourseware();

            ClassroomFacade.Instance.Lession.SetCurrentLessonStatusValue<int>(LessonStatusValues.PageNumber, rpage);
            // The broadcast flag is read after the new page is stored, so either branch sends the
            // same rpage value.
            var broadcasting = ClassroomFacade.Instance.Lession.GetCurrentLessonStatusValue<bool>(LessonStatusValues.BroardcastStatus);
            if (broadcasting)
            {
                ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
                {
                    Response.PushDataTo(s.ConnectionId, JProtocol.MSG_BROADCAST_RESULT, new
                    {
                        rpagenum = rpage
                    });
                });
            }
            else
            {
                ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
                {
                    Response.PushDataTo(s.ConnectionId, JProtocol.MSG_FOLLOW_TEACHER, new
                    {
                        rpagenum = rpage
                    });
                });
            }
            return new BooleanJsonResult(true);
        }
        /// <summary>
        /// Same steps as TurnPage, with two differences: courseware is enabled again instead of the
        /// previews returning to it, and students are pushed to only while broadcasting. Nothing is
        /// sent otherwise.
        /// </summary>
        private void TurnPageAsync(int rpage)
        {
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.WelneZo, -1, true).Next(rpage, null);
            ClassroomFacade.Instance.Preview.EnableCourseware(true);
            ClassroomFacade.Instance.Lession.SetCurrentLessonStatusValue<int>(LessonStatusValues.PageNumber, rpage);
            var broadcasting = ClassroomFacade.Instance.Lession.GetCurrentLessonStatusValue<bool>(LessonStatusValues.BroardcastStatus);
            if (broadcasting)
            {
                ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
                {
                    Response.PushDataTo(s.ConnectionId, JProtocol.MSG_BROADCAST_RESULT, new
                    {
                        rpagenum = rpage
                    });
                });
            }
        }

        /// <summary>
        /// 设置课堂活动分数-发布成绩
        /// </summary>
        /// <param name="rtype">任务类型</param>
        /// <param name="rtaskid">任务ID</param>
        public ActionResult StudentSetScore(int rtype, string rtaskid)
        {
            // For every student, a task checks HasStudentResult for this type and task. Only
            // students with a result get MSG_STUDENTCOMMIT with the raw rtype and the task id, and
            // the rest receive nothing. The pushes are fire-and-forget, so the action returns
            // before they finish.
            if (rtype < 1 || rtype > 10)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rtype "));
            if (string.IsNullOrEmpty(rtaskid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rstudentid "));
            
            LessionPreviewType previewType = (LessionPreviewType)rtype;
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s => {
                Task.Factory.StartNew(() =>
                {
                    var hasResult = ClassroomFacade.Instance.Lession.HasStudentResult(previewType, rtaskid, s.UserId);
                    if (hasResult)
                    {
                        Response.PushDataTo(s.ConnectionId, JProtocol.MSG_STUDENTCOMMIT, new { ptasktype = rtype, ppackageid = rtaskid });
                    }
                });
            });
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// Every student, with or without a result, gets MSG_STUDENTCOMMIT_END through its own
        /// task.
        /// </summary>
        public ActionResult CloseingStudentSetScore()
        {
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
            {
                Task.Factory.StartNew(() =>
                {
                    Response.PushDataTo(s.ConnectionId, JProtocol.MSG_STUDENTCOMMIT_END);
                });
            });
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// Handles the tablet's multi-screen sync. The inputs, including the screens serialized as
        /// JSON, are logged at error level before validation. rtype 1..2 is cast to
        /// MultiScreenPreviewType. Preview hands everything to Preview.ProcessSyncScreen after
        /// checking the task type is 1..10. CutScreen reconciles which student each screen
        /// captures.
        /// </summary>
        public ActionResult ScreenPreviewInfoSync(int rprimaryscreenindex, int rtype, int rtasktype, string rtaskid, ScreenInfo[] rscreens)
        {
            Logger.Error("LessionController::ScreenPreviewInfoSync::多屏预览PAD端");
            Logger.Error(string.Format("多屏预览PAD端消息::rprimaryscreenindex={0},rtype={1},rtasktype={2},rtaskid={3},rscreens={4}", rprimaryscreenindex, rtype, rtasktype, rtaskid, JsonConvert.SerializeObject(rscreens)));
            if (rtype < 1 || rtype > 2)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rtype "));            
            switch ((MultiScreenPreviewType)rtype)
            {
                case MultiScreenPreviewType.Preview:
                    {
                        if (rtasktype < 1 || rtasktype > 10)
                        throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rtasktype "));
                        ClassroomFacade.Instance.Preview.ProcessSyncScreen(rprimaryscreenindex, rtype, rtasktype, rtaskid, rscreens);
                        break;
                    }
                case MultiScreenPreviewType.CutScreen:
                    {
                        // The primary index is stored first, because
                        // CloseingCutScreenWithScreenIndex compares against it when the passes
                        // below close screens.
                        ClassroomFacade.Instance.Preview.PrimaryScreenIndex = rprimaryscreenindex;
                        ScreenStudents  bufscreenstudents = new ScreenStudents();
                        // lastscreenstudents is a deep copy taken before anything changes. The
                        // passes close screens through CloseingCutScreenWithScreenIndex, which
                        // removes entries from the live list, so all comparisons use this
                        // snapshot. bufscreenstudents collects the new assignment and replaces the
                        // live list at the end.
                        List<ScreenStudent> lastscreenstudents = ClassConfig.Instance.ScreenStudentDatas.DeepClone();                        

                        // 先把不需要的关闭了.
                        foreach (KeyValuePair<int, Screen> screen in ClassroomFacade.Instance.Preview.Screens)
                        {                           
                            // First pass: a known screen with an entry in rscreens is closed when
                            // the snapshot shows no student on it or a different student from the
                            // first entry. Only the first entry for a screen counts. For example,
                            // snapshot {0: A, 1: B} and request {0: A, 1: C} closes screen 1 only.
                            ScreenInfo[] arrSc = rscreens.Where(s => s.rscreenindex == screen.Key).ToArray();
                            if (arrSc != null && arrSc.Length > 0)
                            {
                                RStudent[] screenPreviews = new RStudent[arrSc.Length];
                                for (int i = 0; i < arrSc.Length; i++)
                                {
                                    screenPreviews[i] = new RStudent() { rstudentid = arrSc[i].rstudentid, rstudentname = arrSc[i].rstudentname };
                                }
                                var lastScreenStudent = lastscreenstudents.Where(s => s.ScreenIndex == arrSc[0].rscreenindex).FirstOrDefault();
                                if (lastScreenStudent == null || lastScreenStudent.StudentId != arrSc[0].rstudentid)
                                {
                                    CloseingCutScreenWithScreenIndex(screen.Key);
                                }
                            }
                        }

                        // 再开启需要的分屏
                        foreach (KeyValuePair<int, Screen> screen in ClassroomFacade.Instance.Preview.Screens)
                        {                            
                            // Second pass: a screen keeping its student is copied into the buffer
                            // without reopening. A screen asking for a new non-empty id is opened
                            // for that student, and one whose first entry has an empty id is
                            // closed. Continuing the example, screen 0 stays A and screen 1 opens
                            // C. Screens with no entry in rscreens are skipped in both passes, so
                            // they are missing from the rebuilt list.
                            ScreenInfo[] arrSc = rscreens.Where(s => s.rscreenindex == screen.Key).ToArray();
                            if (arrSc != null && arrSc.Length > 0)
                            {
                                RStudent[] screenPreviews = new RStudent[arrSc.Length];
                                for (int i = 0; i < arrSc.Length; i++)
                                {
                                    screenPreviews[i] = new RStudent() { rstudentid = arrSc[i].rstudentid, rstudentname = arrSc[i].rstudentname };
                                }
                                var lastScreenStudent = lastscreenstudents.Where(s => s.ScreenIndex == arrSc[0].rscreenindex).FirstOrDefault();
                                if (lastScreenStudent != null && lastScreenStudent.StudentId == arrSc[0].rstudentid)
                                {
                                    bufscreenstudents.Add(new ScreenStudent() { ScreenIndex = screen.Key, StudentId = screenPreviews[0].rstudentid });
                                }
                                else if(screenPreviews.Length >= 1 && !string.IsNullOrEmpty(screenPreviews[0].rstudentid))
                                {
                                    var student = ClassroomFacade.Instance.ClassRoom.GetStudent(screenPreviews[0].rstudentid);

                                    // A student without a Sid stops the whole sync with an
                                    // exception. Screens already handled in this pass keep their
                                    // changes, but the live list is not yet replaced.
                                    if (string.IsNullOrEmpty(student.Sid))
                                        throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("controller_lession_message_007"), student.UserName));

                                    // 先关掉已开启的学生
                                    var sindex = ClassConfig.Instance.ScreenStudentDatas.Where(s => s.StudentId == screenPreviews[0].rstudentid).FirstOrDefault();
                                    // If the live list shows this student on another screen, that
                                    // screen is closed first, so the student's earlier capture
                                    // ends before the new one opens.
                                    if (sindex != null)
                                    {
                                        CloseingCutScreenWithScreenIndex(sindex.ScreenIndex);
                                    }

                                    // The pair is buffered, the ScreenView for this index is
                                    // opened, the device is told, and UserStatus records the
                                    // index. These are the same steps as CutScreen.
                                    bufscreenstudents.Add(new ScreenStudent() { ScreenIndex = screen.Key, StudentId = screenPreviews[0].rstudentid });
                                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.ScreenView, screen.Key, true).Open(student);

                                    Response.PushDataTo(student.ConnectionId, JProtocol.MSG_CUT_SCREEN, new { reqstudentid = screenPreviews[0].rstudentid });
                                    ClassroomFacade.Instance.UserStatus.UpdateCutScreenStatus(screenPreviews[0].rstudentid, true, screen.Key);
                                }
                                else//关闭这个单个学生的多屏预览
                                {
                                    CloseingCutScreenWithScreenIndex(screen.Key);
                                }
                            }
                        }
                        // Clear then assign: the live list ends up holding only the buffered
                        // pairs, kept or newly opened.
                        ClassConfig.Instance.ScreenStudentDatas.Clear();
                        ClassConfig.Instance.ScreenStudentDatas = bufscreenstudents;
                        break;
                    }
            };
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 课堂习题多个预览-本地预览
        /// </summary>
        /// <param name="rtype">类型</param>
        /// <param name="rpackid">作业包ID</param>
        /// <param name="rstudents">学生</param>
        private void MultiPreviewLocal(int rtype, string rpackid, string rquestionid, RStudent[] rstudents)
        {
            // Private local variant of MultiPreview. It takes no parent window handle and passes
            // the students unfiltered. It throws for a single student without a result without
            // closing the view. With no students it enables courseware before closing the results
            // view.
            if (rtype < 1 || rtype > 10)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_003"), "rtype "));
            LessionPreviewType type = (LessionPreviewType)rtype;

            if (rstudents != null && rstudents.Count() > 0)
            {
                if (type == LessionPreviewType.Guidance)
                    throw new InvalidInputParameterException(ResourceCulture.Instance.GetString("controller_lession_message_006"));               

                if (rstudents.Count() == 1)
                {
                    var rstudent = rstudents[0];
                    #region 判断学生ID和任务ID是否对应
                    var hasStudentResult = ClassroomFacade.Instance.Lession.HasStudentResult(type, rpackid, rstudent.rstudentid);
                    if (!hasStudentResult)
                        throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("preview_message_006"), rstudent.rstudentname ?? ""));
                    #endregion
                }
                
                ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, -1, true).Open(type, rstudents, rpackid, rquestionid);

            }
            else
            {
                ClassroomFacade.Instance.Preview.EnableCourseware(true);
                ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView, -1, true).Close();
            }
        }

        /// <summary>
        /// WelneZo控制平板翻页
        /// </summary>
        /// <param name="lessionid">课堂ID</param>
        /// <param name="currPage">页码ID</param>
        public ActionResult WelneZoTurnPage(string lessionid, string currPage)
        {
            Logger.Error("WelneZoTurnPage::lessionid:" + lessionid + "   currPage" + currPage);
            // currPage arrives as text and is converted with Convert.ToInt32: "12" becomes 12, a
            // null string becomes 0, and non-numeric text throws FormatException before anything
            // is sent. lessionid is only logged.
            var page = Convert.ToInt32(currPage);
            // Nothing is pushed without a current teacher. Otherwise the teacher and then each
            // student get MSG_TEACHER_TURNPAGECLOCK with the same page number. The response is
            // true either way.
            if (ClassroomFacade.Instance.ClassRoom.Teacher != null)
            {
                Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, JProtocol.MSG_TEACHER_TURNPAGECLOCK, new { ppagenumber = page });
                ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
                {
                    Response.PushDataTo(s.ConnectionId, JProtocol.MSG_TEACHER_TURNPAGECLOCK, new { ppagenumber = page });
                });
            }
            return new BooleanJsonResult(true);
        }

        public ActionResult TeacherClickMouse()
        {
            Logger.Error("TeacherClickMouse::");
            var success = false;
            try
            {
                // The click result is kept as the response. Both previews then return to
                // courseware. An exception from any of the three calls becomes a BoardException
                // that keeps only the message.
                success = ClassroomFacade.Instance.Board.DoMouseClick();
                ClassroomFacade.Instance.Preview.ReturnCourseware();
                ClassroomFacade.Instance.PreviewWPF.ReturnCourseware();

            }
            catch (Exception ex)
            {
                throw new BoardException(ex.Message);
            }
            return new BooleanJsonResult(success);
        }

        /// <summary>
        /// WelneZo摧 PAD端刷新课堂状态
        /// </summary>
        /// <param name="rstudentid">学生ID</param>
        public ActionResult SyncCurrentActivity(string rstudentid)
        {
            // Resends the current task to a student who asks for it, unless that student has
            // already submitted. Without a current task or a known student, a ClassModelException
            // with classmodel_message_065 is thrown.
            if (string.IsNullOrEmpty(rstudentid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "student ID"));

            var student = ClassroomFacade.Instance.ClassRoom.GetStudent(rstudentid);
            var currtask = LessionState.Instance.CurrentTask;

            // 查询学生是否在任务结果集ID
            if (currtask != null && student != null)
            {
                // Each task type has its own submit check and payload. EggBattle sends activity
                // info. ClassCheck sends the task id, the paper name (empty when no content is
                // found) and the exam URL. InsideActivity sends the group probe, and SelfPromotion
                // sends the self probe with 0. An earlier submission throws
                // classmodel_message_064.
                if (currtask.type == LessionPreviewType.EggBattle)
                {
                    var resultsubmit = ClassroomFacade.Instance.Lession.CheckResultIsCommit(rstudentid, currtask.taskid);
                    if (resultsubmit)
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_064"));

                    var data = ClassroomFacade.Instance.Lession.GetAcitivityInfo(currtask.taskid);
                    Response.PushDataTo(student.ConnectionId, JProtocol.MSG_H5GAME_TASK_SYNC, data);
                }
                else if (currtask.type == LessionPreviewType.ClassCheck)
                {
                    var resultsubmit = ClassroomFacade.Instance.Lession.CheckResultIsCommit(rstudentid, currtask.taskid);
                    if (resultsubmit)
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_064"));

                    var scurl = ClassroomFacade.Instance.Lession.GetExamintionUrl(currtask.taskid);
                    var scinfo = ClassroomFacade.Instance.Lession.GetExamintionContent(currtask.taskid);
                    Response.PushDataTo(student.ConnectionId, JProtocol.MSG_PAD_EXAMINATION_SYNC, 
                        new { pid = currtask.taskid, pepaname = scinfo == null ? string.Empty : scinfo.paname, pcurl = scurl });
                }
                else if (currtask.type == LessionPreviewType.InsideActivity)
                {
                    var resultsubmit = ClassroomFacade.Instance.Lession.CheckResultIsCommit(rstudentid, currtask.taskid);
                    if (resultsubmit)
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_064"));
                    var data = ClassroomFacade.Instance.Lession.GetLessionGroupProbe(currtask.taskid);
                    Response.PushDataTo(student.ConnectionId, JProtocol.MSG_PRO_GROUPPROBE_SYNC, data);
                }
                else if (currtask.type == LessionPreviewType.SelfPromotion)
                {
                    var resultsubmit = ClassroomFacade.Instance.Lession.CheckResultIsCommit(rstudentid, currtask.taskid);
                    if (resultsubmit)
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_064"));
                    var data = ClassroomFacade.Instance.Lession.GetSelfProbe(currtask.taskid, 0);
                    Response.PushDataTo(student.ConnectionId, JProtocol.MSG_PRO_SELFPROBE_SYNC, data);
                }
                else if (currtask.type == LessionPreviewType.TimelyTesting)
                {
                    // TimelyTesting uses CheckTimelyQuestionUserIsCommit instead of
                    // CheckResultIsCommit, then builds a TimelyTestInfo from the question record.
                    var resultsubmit = ClassroomFacade.Instance.Lession.CheckTimelyQuestionUserIsCommit(rstudentid, currtask.taskid);
                    if (resultsubmit)
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_064"));
                    var entity = ClassroomFacade.Instance.Lession.GetTimelyQuestionRecord(currtask.taskid);
                    var info = new TimelyTestInfo();
                    info.ptype = entity.SubType;
                    info.ptaskid = currtask.taskid;
                    // The task name comes from comparing the record's SubType with
                    // BatchExaminationType values. Any subtype not listed gets an empty name.
                    if (info.ptype == (int)BatchExaminationType.SingleSelect)
                        info.ptaskname = "单选题";
                    else if (info.ptype == (int)BatchExaminationType.MultipleSelect)
                        info.ptaskname = "多选题";
                    else if (info.ptype == (int)BatchExaminationType.TrueOrFalse)
                        info.ptaskname = "判断题";
                    else if (info.ptype == (int)BatchExaminationType.PhotoRecord)
                        info.ptaskname = "拍照题";
                    else if (info.ptype == (int)BatchExaminationType.AudioRecord)
                        info.ptaskname = "录音题";
                    else
                        info.ptaskname = "";                        
                    // The send time is the local clock at this sync in "HH:mm" form, e.g. 14:05.
                    var ptime = DateTime.Now.ToString("HH:mm");
                    info.psendtime = ptime;                    
                    Response.PushDataTo(student.ConnectionId, JProtocol.MSG_PRO_TIMELY_SYNC, info);
                }
                else if (currtask.type == LessionPreviewType.Reviews)
                {
                    // Reviews pushes the lesson id with no submit check. Task types not listed
                    // send nothing but still return true.
                    Response.PushDataTo(student.ConnectionId, JProtocol.MSG_SHOW_STUDENTLEARNINGNOTE, new { plessonid = currtask.taskid });
                }
            }
            else
            {
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_065"));
            }
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 打分
        /// </summary>
        /// <param name="rtaskid">任务Id</param>
        /// <param name="rfromid">打分人Id</param>
        /// <param name="rtoid">被打分人Id</param>
        /// <param name="rpoint">分数</param>
        public ActionResult SetScore(string rtaskid, string rfromid, string rtoid, int rpoint)
        {
            // All three ids must be non-empty and the point must be 0..100. The score is saved
            // through Lession before either branch runs.
            if (string.IsNullOrEmpty(rtaskid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rtaskid "));
            if (string.IsNullOrEmpty(rfromid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rfromid "));
            if (string.IsNullOrEmpty(rtoid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rtoid "));
            if (rpoint < 0 || rpoint > 100)
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rpoint "));
            var data = new { presultid = rtaskid, pfromid = rfromid, ptoid = rtoid, pmark = rpoint };
            ClassroomFacade.Instance.Lession.SetScore(rtaskid, rfromid, rtoid, rpoint);            
            // When the teacher is the scorer, the scored student is pushed MSG_SET_SCORE with the
            // result id, both ids and the mark.
            if (rfromid == ClassroomFacade.Instance.ClassRoom.Teacher.UserId)
            {
                var student = ClassroomFacade.Instance.ClassRoom.GetStudent(rtoid);
                Response.PushDataTo(student.ConnectionId, JProtocol.MSG_SET_SCORE, data);
            }
            else
            {
                // Any other scorer drives the SetScoreV25 page's SetScore with the point, and the
                // point is saved as flower data for the scored user.
                ClassroomFacade.Instance.Preview.GetPage(PreviewType.SetScoreV25, -1, true).Call<int>("SetScore", rpoint);
                ClassroomFacade.Instance.ClassRoom.SaveFlowerData(rtoid, rpoint);
            }
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 学生端提交习题获得结果地址
        /// </summary>
        public ActionResult GetStudentResultUrl(string rtaskid, string rstudentid)
        {
            if (string.IsNullOrEmpty(rtaskid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rtaskid "));
            if (string.IsNullOrEmpty(rstudentid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rstudentid "));
            
            // The answer URL from Lession.GetResultUrl is returned under panswer.
            var answerof = ClassroomFacade.Instance.Lession.GetResultUrl(rtaskid, rstudentid);
            return new ObjectJsonResult(new { panswer = answerof });
        }

        public ActionResult GetLeaderboardData(string rtaskid)
        {
            if (string.IsNullOrEmpty(rtaskid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rtaskid "));
            
            // The leaderboard object is returned as Lession builds it, wrapped in an
            // ObjectJsonResult.
            var data = ClassroomFacade.Instance.Lession.GetLeaderboardData(rtaskid);
            return new ObjectJsonResult(data);
        }

        /// <summary>
        /// 学生提交习题老师端通知
        /// </summary>
        public ActionResult StudentSetScoreToStu(string rtaskid, string ruserid, int rtype)
        {
            // Each student is told through its own task that ruserid finished rtaskid. pusername
            // carries the receiving student's own name. The SetScoreV25 page then opens for the
            // finishing student, with rtype cast to LessionPreviewType.
            if (string.IsNullOrEmpty(rtaskid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rtaskid "));
            if (string.IsNullOrEmpty(ruserid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "ruserid "));
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
            {
                Task.Factory.StartNew(() =>
                {
                    Response.PushDataTo(s.ConnectionId, JProtocol.MSG_PRO_FINISH_EXAM, new { presultid = rtaskid, puserid = ruserid, pusername = s.UserName });
                });
            });
            var student = ClassroomFacade.Instance.ClassRoom.GetStudent(ruserid);
            LessionPreviewType type = (LessionPreviewType)rtype;
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.SetScoreV25, -1, true).Open(type, student, rtaskid);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 关闭学生设置分数
        /// </summary>
        public ActionResult CloseStuentSetScore(string rtaskid)
        {
            if (string.IsNullOrEmpty(rtaskid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rtaskid "));
            // The SetScoreV25 page is closed once a task id is present.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.SetScoreV25, -1, true).Close();
            return new BooleanJsonResult(true);
        }

        public ActionResult OpenTeacherTask(string rtaskid, int rstate)
        {
            if (string.IsNullOrEmpty(rtaskid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "rtaskid "));
            
            // The task is played only if rtaskid matches a ptaskid in ClassRoom.TeacherTasks. An
            // unknown id does nothing and still returns true. rstate is passed through to
            // TeacherTaskPlay.
            var task = ClassroomFacade.Instance.ClassRoom.TeacherTasks.Where(t => t.ptaskid == rtaskid).FirstOrDefault();
            if (task != null)
            {                
                ClassroomFacade.Instance.Lession.TeacherTaskPlay(rtaskid, rstate);
            }
            return new BooleanJsonResult(true);
        }

        /// <summary>
        ///  PC端模拟学生投票提交
        /// </summary>
        public ActionResult StudentVoteSubmit(string rpaperid,string ranswer,string ruserid)
        {
            if (string.IsNullOrEmpty(ruserid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "ruserid "));
            // Calls SimulationVote on the TeacherTaskExamPage with the user id, the student's name
            // and the answer, packed into one object array.
            var student = ClassroomFacade.Instance.ClassRoom.GetStudent(ruserid);
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.TeacherTaskExamPage, -1, true).Call<object[]>("SimulationVote", 
                new object[] { ruserid , student.UserName, ranswer });
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 小组表扬学生颁发奖杯
        /// </summary>
        public ActionResult PraiseGroupStudent(string rgroupname,RStudent[] rstudents)
        {
            // Opens the praise page with the group name. Each listed student is then awarded 100
            // in turn on the request thread, so an exception for one student stops the remaining
            // ones.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.Praising, -1, true).Open(rgroupname, 1);
            foreach(var rstudent in rstudents)
            {
                var student = ClassroomFacade.Instance.ClassRoom.GetStudent(rstudent.rstudentid);
                Response.PushDataTo(student.ConnectionId, JProtocol.MSG_PRAISE, new { pstudentid = student.UserId, pmark = 100 });
                ClassroomFacade.Instance.Lession.PraiseStudent(student.UserId, 100);
            }
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 显示隐藏学生排行榜
        /// </summary>
        /// <param name="rstate">0-关闭</param>
        public ActionResult PriseRankList(int rstate)
        {
            // Only rstate 1 shows the ranking. Any other value, not just 0, closes the page with
            // true.
            if (rstate == 1)
            {
                ClassroomFacade.Instance.Lession.ShowPriseRankList();
            }
            else
            {
                ClassroomFacade.Instance.Preview.GetPage(PreviewType.PriseRankList, -1, true).Close(true);
            }
            return new BooleanJsonResult(true);
        }

        public ActionResult GroupPriseRankList(int rstate)
        {
            // Same switch for the group ranking: 1 shows it and any other value closes the page
            // with true.
            if (rstate == 1)
            {
                ClassroomFacade.Instance.Lession.ShowGroupPriseRankList();
            }
            else
            {
                ClassroomFacade.Instance.Preview.GetPage(PreviewType.GroupPriseRankList, -1, true).Close(true);
            }
            return new BooleanJsonResult(true);
        }
        /// <summary>
        /// 停止随机
        /// </summary>
        public ActionResult StopRandom()
        {
            // Calls the TimelyTestRandom page's OnStop with an empty string argument.
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.TimelyTestRandom, -1, true).Call<string>("OnStop", "");
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 复制再来一次
        /// </summary>
        public ActionResult RepeatTask(string roritaskid)
        {
            // Copy info for the original task is pushed only to the teacher, under RepeatTask.
            var data = ClassroomFacade.Instance.Lession.GetCopyTaskInfo(roritaskid);
            Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, JProtocol.RepeatTask, data);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 保存“我是课件编辑”功能的课件
        /// </summary>
        public ActionResult SaveTeachSunCourse(string rshaikeid, ShaikeSaveData[] rshaikedata)
        {
            // Only the id is checked. The data array is forwarded as given, including null.
            if (string.IsNullOrEmpty(rshaikeid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rshaikeid"));
            ClassroomFacade.Instance.Lession.SaveTeachSunCourse(rshaikeid, rshaikedata);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 在电子白板播放
        /// </summary>
        public ActionResult ShowTaskToBoard(string rtaskid, int rstate)
        {
            // rstate 1 shows the task on the board through Lession. Any other value closes the
            // TaskToBoard page with true.
            if (rstate == 1)
            {
                ClassroomFacade.Instance.Lession.ShowTaskToBoard(rtaskid);
            }
            else
            {
                ClassroomFacade.Instance.Preview.GetPage(PreviewType.TaskToBoard, -1, true).Close(true);
            }
            return new BooleanJsonResult(true);
        }
        /// <summary>
        /// 录音题录音完成上传路径
        /// </summary>
        public ActionResult PhotoRecordUpload(string rstudentid,string rtaskid, string rfilepath, int rtype)
        {
            // The task id and file path must be non-empty. The student id and type are forwarded
            // unchecked.
            if (string.IsNullOrEmpty(rtaskid))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rtaskid"));
            if (string.IsNullOrEmpty(rfilepath))
                throw new InvalidInputParameterException(string.Format(ResourceCulture.Instance.GetString("common_message_001"), "rfilepath"));

            ClassroomFacade.Instance.Lession.PhotoRecordUpload(rstudentid, rtaskid, rfilepath, rtype);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 填空-拍照录音题预览接口
        /// </summary>
        public ActionResult PhotoRecordPreview(RStudentPhotoId[] rids)
        {
            // Passes 0 as the second argument, while MultiPreview's empty-list fallback passes 1
            // for the pending photo previews.
            ClassroomFacade.Instance.Lession.PhotoRecordPreview(rids, 0);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 设置学生操作状态
        /// </summary>
        /// <param name="rstate">状态,0-禁止,1-允许</param>
        /// <param name="rtype">范围,0-无截屏,1-单个学生,2-全班</param>
        public ActionResult SetStudentOperatingStatus(int rstate,int rtype)
        {
            // The state is stored first. A state of 0 also closes all captured screens, returns
            // both previews to courseware and drops pending photo previews. Every student then
            // gets SetStudentOperating with the state and scope. Other values only store and
            // broadcast.
            LessionState.Instance.StuOperatingEnable = rstate;
            if (rstate == 0)
            {
                // 关闭截屏
                CloseingCutScreen();

                ClassroomFacade.Instance.Preview.ReturnCourseware();
                ClassroomFacade.Instance.PreviewWPF.ReturnCourseware();
                if (ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews != null)
                {
                    ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews.Clear();
                }
            }
                
            ClassroomFacade.Instance.ClassRoom.AllStudents.ForEach(s =>
            {
                Response.PushDataTo(s.ConnectionId, JProtocol.SetStudentOperating, new { pstate = rstate, ptype = rtype });
            });
            return new BooleanJsonResult(true);
        }        

        /// <summary>
        /// 学生锁屏解锁通知教师端-教师端要判断学生操作
        /// </summary>
        /// <param name="rstudentid">学生Id</param>
        /// <param name="rstudentname">学生姓名</param>
        /// <param name="rtype">通知类型0-申请锁屏解锁</param>
        public ActionResult StudentSetOperating(string rstudentid, string rstudentname, int rtype)
        {
            // Forwards a student's request to the teacher together with the last task; without
            // one, the task id is empty and the type is 0. In the payload, rstatus carries the
            // last task id, rtype the last task type and ptype the request type.
            var lastTaskId = string.Empty;
            var lastTaskType = 0;
            var taskinfo = LessionState.Instance.LastTask;
            if (taskinfo != null)
            {
                lastTaskId = taskinfo.taskid;
                lastTaskType = (int)taskinfo.type;
            }
            Response.PushDataTo(ClassroomFacade.Instance.ClassRoom.Teacher.ConnectionId, JProtocol.StudentOperating,
                new { ruserid = rstudentid, ptype = rtype, pname = rstudentname, rstatus = lastTaskId, rtype = lastTaskType });
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 小组排行榜
        /// </summary>
        [LogNumAttribute(AppName = "20", OnlineValue = "00", UIType = "06", Fun3 = "05", Description = "智动课堂,通用,工具,排行榜")]
        public ActionResult AllPraiseRankList(int rstate, int rtype, string rtaskid)
        {
            // Uses PreviewWPF rather than Preview for the rank page. rstate 1 opens it with the
            // type and task id, and any other value closes it with true.
            if (rstate == 1)
            {
                ClassroomFacade.Instance.PreviewWPF.GetPage(PreviewType.PriseRankList, -1, true).Open(rtype, rtaskid);
            }
            else
            {
                ClassroomFacade.Instance.PreviewWPF.GetPage(PreviewType.PriseRankList, -1, true).Close(true);
            }
            return new BooleanJsonResult(true);
        }


        /// <summary>
        /// 教师提问学生
        /// </summary>
        /// <param name="rtype">表扬类型,0-提问,1-表扬,2-挑战,3-挑战结果</param>
        /// <param name="rstudentid">学生Id</param>
        public ActionResult TeacherAskQuestion(int rtype, string rstudentid)
        {
            // A question is saved with -1 as the score. TeacherAskPraise uses the same save call
            // with the real score.
            ClassroomFacade.Instance.Lession.SaveTeacherAskQuestion(rtype, rstudentid,-1);
            return new BooleanJsonResult(true);
        }


        /// <summary>
        /// 教师表扬学生
        /// </summary>
        /// <param name="rtype">表扬类型,0-提问,1-表扬,2-挑战,3-挑战结果</param>
        /// <param name="rscore">表扬分数</param>
        /// <param name="rstudentid">学生Id</param>
        public ActionResult TeacherAskPraise(int rtype, string rstudentid,int rscore)
        {
            // The score is saved before the student is looked up. The Praising page then opens
            // with name, 1 and id, as in SetPraiseScore, but nothing is pushed to the student.
            ClassroomFacade.Instance.Lession.SaveTeacherAskQuestion(rtype, rstudentid, rscore);
            var student = ClassroomFacade.Instance.ClassRoom.GetStudent(rstudentid);
            string userName = student.UserName;
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.Praising, -1, true).Open(userName, 1, rstudentid);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 教师点赞遥控器
        /// </summary>
        /// <param name="rtype">点赞类型,0-提问,1-表扬</param>
        public ActionResult TeacherRemoteControl(int rtype)
        {
            // The remote-control type is forwarded to Lession unchanged.
            ClassroomFacade.Instance.Lession.TeacherRemoteControl(rtype);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 教师点赞遥控器按下动作,1-按下,0-松开
        /// </summary>
        /// <param name="rtype">点赞类型</param>
        /// <param name="rstatus">按下动作</param>
        public ActionResult TeacherRemoteControlPressDown(int rtype,int rstatus)
        {
            // The type and the press state are forwarded together, unchanged.
            ClassroomFacade.Instance.Lession.TeacherRemoteControlPressDown(rtype, rstatus);
            return new BooleanJsonResult(true);
        }

        /// <summary>
        /// 打开网页
        /// </summary>
        public ActionResult OpenWeburl(int rstate,string rweburl)
        {
            // rstate 1 opens the URL in the WebPage preview, and any other value closes that page
            // with false. The URL is not checked.
            if (rstate == 1)
            {
                ClassroomFacade.Instance.Preview.GetPage(PreviewType.WebPage, -1, true).Open(rweburl);                
            }
            else
            {
                ClassroomFacade.Instance.Preview.GetPage(PreviewType.WebPage, -1, true).Close(false);
            }
            return new BooleanJsonResult(true);
        }


        /// <summary>
        /// 音频题播放
        /// </summary>
        public ActionResult PlayAudio(string rtaskid,int rstatus)
        {
            // The task id and status are passed together as one object array to the RecordPage's
            // PlayAudio call.
            var param = new object[]{rtaskid,rstatus};            
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.RecordPage, -1, true).Call("PlayAudio",param);
            return new BooleanJsonResult(true);
        }
    }
}
