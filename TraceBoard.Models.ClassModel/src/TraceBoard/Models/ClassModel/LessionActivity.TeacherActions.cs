using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Dynamic;

using TraceBoard.Core;
using TraceBoard.Models;
using TraceBoard.Models.Activities;
using TraceBoard.Models.ClassModel;
using TraceBoard.Models.Data;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Objects.NewExamFormat;
using Ionic.Zip;
using System.Web.Script.Serialization;
using WelneZo.Datas;
using TraceBoard.Internationality;
using WelneZo.QuestionConvertLib;
using TraceBoard.Models.License;
using TRACEBoard.Logger;
namespace TraceBoard.Models.ClassModel
{
    public partial class LessionActivity : ILessionActivity, IHost
    {
        private int WM_CLOSE = 0x0010;
        private static object runLock = new object();
        public void PhotoRecordPreview(RStudentPhotoId[] rids, int isclear = 0)
        {
            if (ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews == null) ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews = new List<RStudentPhotoId>();
            ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews.Clear();
            ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews.AddRange(rids);

            if (rids.Length <= 0)
            {
                ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView).Close(true);
                ClassroomFacade.Instance.Preview.ReturnCourseware();
            }

            int type = 1;
            List<PhotoRecordResult> prrStudents = new List<PhotoRecordResult>();
            using (DataContext dc = new DataContext())
            {
                foreach (var id in rids)
                {
                    var pr = dc.PhotoRecordResult.Where(x => x.ResultId == id.rresultid).FirstOrDefault();
                    if (pr != null)
                    {
                        prrStudents.Add(pr);
                        type = pr.Type;
                    }
                }
            }
            if (type == 1)
            {
                prrStudents = prrStudents.Where(r => r.Type == 1).ToList();
                if (prrStudents.Count <= 0) return;

                ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView).AppendPreviewBox(type, prrStudents, isclear);
                return;
            }
            if (rids.Length <= 0)
            {
                ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView).Close(false);
                ClassroomFacade.Instance.Preview.ReturnCourseware();
                ClassroomFacade.Instance.Preview.EnableCourseware(true);
                return;
            }
            prrStudents = prrStudents.Where(r => r.Type == 2).ToList();

            var previews = new List<dynamic>();
            for (var i = 0; i < prrStudents.Count; i++)
            {
                string studentid = string.Empty;
                string studentname = prrStudents[i].UserId;
                string PhotoLocalPath = string.Empty;
                var student = ClassroomFacade.Instance.ClassRoom.GetStudent(prrStudents[i].UserId);
                if (student != null)
                {
                    studentid = student.UserId;
                    studentname = student.UserName;
                    PhotoLocalPath = student.PhotoLocalPath;
                }
                string path = prrStudents[i].FilePath;
                dynamic preview = new ExpandoObject();
                preview.studentid = studentid;
                preview.studentname = studentname;
                preview.record = path;
                preview.PhotoLocalPath = PhotoLocalPath;
                preview.taskid = prrStudents[i].ResultId;
                previews.Add(preview);
            }

            ClassroomFacade.Instance.Preview.GetPage(PreviewType.MultiResultsView).AppendPreviewBox(previews.ToArray(), isclear);
        }

        public List<Package> GetCompleteTask()
        {
            List<Package> packages = new List<Package>();
            using (DataContext dc = new DataContext())
            {
                packages = dc.Packages.Where(p => p.Status == "Completed").ToList<Package>();
            }
            return packages;
        }
        public void SaveTeacherAskQuestion(int rtype, string rstudentid, int rscore)
        {
            using (DataContext dc = new DataContext())
            {
                var q = new TeacherAskQuestionContent
                {
                    AskId = Guid.NewGuid().ToString("N"),
                    Type = rtype,
                    StudentId = rstudentid,
                    PraiseScore = rscore
                };
                dc.TeacherAskQuestionContent.Add(q);
                dc.SaveChanges();
            }

        }
        public void TeacherRemoteControl(int rtype)
        {
            try
            {

                switch (rtype)
                {
                    case 0:
                        Common.PressAltTab();
                        break;
                    case 1:
                        Common.PressUpUpInside();
                        break;
                    case 2:
                        Common.PressDownUpInside();
                        break;
                    case 3:
                        Common.PressLeftUpInside();
                        break;
                    case 4:
                        Common.PressRightUpInside();
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("遥控器错误:" + ex.Message);
            }
        }
        //0:alt+tab 1:up 2:down 3:left 4:right,status：0抬起 1按下
        public void TeacherRemoteControlPressDown(int rtype, int rstatus)
        {
            try
            {
                Task.Factory.StartNew(() =>
                {
                    switch (rtype)
                    {
                        case 0:
                            Common.PressAltTab();
                            break;
                        case 1:
                            if (rstatus == 0)
                            {
                                Common.PressUpUpInside();
                            }
                            else if (rstatus == 1)
                            {
                                Common.PressUp();
                            }
                            break;
                        case 2:
                            if (rstatus == 0)
                            {
                                Common.PressDownUpInside();
                            }
                            else if (rstatus == 1)
                            {
                                Common.PressDown();
                            }
                            break;
                        case 3:
                            if (rstatus == 0)
                            {
                                Common.PressLeftUpInside();
                            }
                            else if (rstatus == 1)
                            {
                                Common.PressLeft();
                            }
                            break;
                        case 4:
                            if (rstatus == 0)
                            {
                                Common.PressRightUpInside();
                            }
                            else if (rstatus == 1)
                            {
                                Common.PressRight();
                            }
                            break;
                    }
                });
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("遥控器错误:" + ex.Message);
            }
        }

    }
}
