/*
 * At the end of a lesson, builds two JSON records, one with school and teacher identity and one
 * with per-student lesson statistics, and writes each to a path from LogCollMessage.GetPathName.
 * It then writes an .idxp file holding LogCollMessage.fileNameGuid beside the teacher file and
 * calls UploadStatisticsInfos. The statistics come from ClassroomFacade's in-memory task and
 * sent-exam lists and from DataContext tables. Each category adds one StuData per student in
 * AllStudents: ShouldNum is the number of items in that category, FinalNum counts that student's
 * submissions, and some categories also attach file sizes or audio durations. A failed file write
 * is logged and the method moves on, but exceptions in the statistics section are not caught here.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Web.Script.Serialization;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Objects.NewExamFormat;
using TRACEBoard.Logger;
using WelneZo.LogNumAttribute;
using WMPLib;
namespace TraceBoard.Models.ClassModel
{
    internal partial class Global
    {
        /// <summary>
        /// 上课结果记数属性
        /// </summary>
        public void WriteEndClassData()
        {
            #region 学校数据
            // The header codes differ from the lesson record's only in H03 ("10" here, "30"
            // there); the body copies identity fields from Current as they stand.
            TeacherInfo teacherinfo = new TeacherInfo();
            teacherinfo.Head.H01 = "20";
            teacherinfo.Head.H02 = "10";
            teacherinfo.Head.H03 = "10";
            teacherinfo.Body.T01 = Current.SchoolId;
            teacherinfo.Body.T02 = Current.SchoolName;
            teacherinfo.Body.T03 = Current.TeacherId;
            teacherinfo.Body.T04 = Current.TeacherName;
            teacherinfo.Body.T05 = Current.IiNum;
            try
            {
                // FileMode.Create below truncates any existing file, so each call replaces the
                // previous teacher record instead of appending. CreateDirectory has no effect if
                // the folder already exists.
                var jsonFilePath = LogCollMessage.GetPathName(LogCollType.teacherinfo);
                Directory.CreateDirectory(Path.GetDirectoryName(jsonFilePath));
                using (FileStream jsonstream = new FileStream(jsonFilePath, FileMode.Create))
                {
                    // The writer is never disposed on its own, so the Flush below is what pushes
                    // the buffered JSON into the stream before the stream is closed. Without it
                    // the file could be left empty.
                    StreamWriter jsonwriter = new StreamWriter(jsonstream, Encoding.UTF8);
                    jsonwriter.WriteLine(new JavaScriptSerializer().Serialize(teacherinfo));
                    jsonwriter.Flush();
                    try
                    {
                        jsonstream.Close();
                        jsonstream.Dispose();
                    }
                    catch
                    { }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged. Execution continues, so the lesson statistics are
                // still built and written even when this file could not be saved.
                Logger.Instance.Error("WriteEndClassData:" + ex.Message);
            }
            #endregion
            #region 课堂记数数据
            LessionDataAnalysis lesson = new LessionDataAnalysis();
            lesson.Head.H01 = "20";
            lesson.Head.H02 = "10";
            lesson.Head.H03 = "30";
            #region 课堂实际运行的数据
            using (DataContext db = new DataContext())
            {
                #region 课前/课后自主学习
                // Self-study tasks are those with taskfrom 0 and tasktype 4. The query is
                // deferred, so each Count() and foreach below re-runs it over TeacherTasks.
                var selfStudyTasks = from p in ClassroomFacade.Instance.ClassRoom.TeacherTasks where p.taskfrom == 0 && p.tasktype == 4 select p;
                if (selfStudyTasks.Count() > 0)
                {
                    foreach (var user in AllStudents)
                    {
                        StuData stu = new StuData();
                        stu.StuID = user.UserId;
                        // FinalNum counts tasks, not answers. A task adds at most 1, so here
                        // FinalNum never exceeds ShouldNum.
                        int all = selfStudyTasks.Count();
                        int final = 0;
                        foreach (var task in selfStudyTasks)
                        {
                            // The lookup key is ptaskid unless the task data is a
                            // StudentExamintionContentNew, in which case its pauuid is used to
                            // match a sent exam's examid.
                            string guid = task.ptaskid;
                            StudentExamintionContentNew newExamData = task.data as StudentExamintionContentNew;
                            if (newExamData != null)
                            {
                                guid = newExamData.pauuid;
                            }
                            // If several sent exams share the key, only the first one's student
                            // list is checked. A task with no sent exam contributes 0.
                            var sentExams = ClassroomFacade.Instance.ClassRoom.AlerdySendTeacherExam.Where(s => s.examid == guid).ToList();
                            if (sentExams.Count > 0)
                            {
                                var examStudents = sentExams.First().students;
                                // An entry counts only if its answer is non-null and non-empty.
                                // Duplicate entries for one student still add just 1 for this
                                // task.
                                if (examStudents.Where(x => x.userid == user.UserId && !string.IsNullOrEmpty(x.answer)).Count() > 0)
                                {
                                    final += 1;
                                }
                            }
                        }
                        // E01 receives one entry per student only when at least one self-study
                        // task exists. With no such tasks, E01 is left untouched rather than
                        // filled with zero counts.
                        lesson.Body.Trace01.E01.Add(new StuData() { StuID = user.UserId, ShouldNum = all, FinalNum = final });
                    }
                }
                #endregion
                #region 课外预习
                // Same counting as the self-study block, but for tasks with taskfrom 1 and
                // tasktype 4, and the results go to E02.
                var previewTasks = from p in ClassroomFacade.Instance.ClassRoom.TeacherTasks where p.taskfrom == 1 && p.tasktype == 4 select p;
                if (previewTasks.Count() > 0)
                {
                    foreach (var user in AllStudents)
                    {
                        StuData stu = new StuData();
                        stu.StuID = user.UserId;
                        int all = previewTasks.Count();
                        int final = 0;
                        foreach (var task in previewTasks)
                        {
                            string guid = task.ptaskid;
                            StudentExamintionContentNew newExamData = task.data as StudentExamintionContentNew;
                            if (newExamData != null)
                            {
                                guid = newExamData.pauuid;
                            }
                            var sentExams = ClassroomFacade.Instance.ClassRoom.AlerdySendTeacherExam.Where(s => s.examid == guid).ToList();
                            if (sentExams.Count > 0)
                            {
                                var examStudents = sentExams.First().students;
                                if (examStudents.Where(x => x.userid == user.UserId && !string.IsNullOrEmpty(x.answer)).Count() > 0)
                                {
                                    final += 1;
                                }
                            }
                        }
                        lesson.Body.Trace01.E02.Add(new StuData() { StuID = user.UserId, ShouldNum = all, FinalNum = final });
                    }
                }
                #endregion
                #region 练习
                // Packages are loaded once: built-in ones with status "Sent" or "Completed". The
                // activity, self-probe and examination subsets below are filtered in memory by
                // PackageType.
                var packages = db.Packages.Where(p => p.IsBuiltIn == true && (p.Status == "Sent" || p.Status == "Completed")).ToList();
                var exercise = packages.Where(p => p.PackageType == "activity");
                #region 未提交作业
                foreach (var user in AllStudents)
                {
                    StuData stu = new StuData();
                    stu.StuID = user.UserId;
                    // Unlike the task blocks, FinalNum sums every Resources row per package.
                    // Example: with 3 activity packages and 2 rows for the first plus 1 for the
                    // second, ShouldNum is 3 and FinalNum is 3, though one package was never
                    // submitted.
                    int all = exercise.Count();
                    int final = 0;
                    foreach (var activity in exercise)
                    {
                        var results = db.Resources.Where(r => r.PackageId == activity.PackageId && r.UserId == user.UserId).ToList();
                        int count = results.Count();
                        final += count;
                        if (count > 0)
                        {
                            // Only the first row's file is measured, and missing files are
                            // skipped. FileData can therefore hold fewer entries than the number
                            // of packages submitted.
                            var path = results[0].Path;
                            if (System.IO.File.Exists(path))
                            {
                                stu.FileData.Add(new WindowsFileModel() { FileSize = (new FileInfo(path)).Length });
                            }
                        }
                    }
                    stu.ShouldNum = all;
                    stu.FinalNum = final;
                    lesson.Body.Trace02.S01.Add(stu);
                }
                #endregion
                #region 自测
                // Same row-counting and file-size logic as the activity block, applied to
                // "selfprobe" packages and stored in S02.
                var selfTest = packages.Where(p => p.PackageType == "selfprobe");
                foreach (var user in AllStudents)
                {
                    StuData stu = new StuData();
                    stu.StuID = user.UserId;
                    int all = selfTest.Count();
                    int final = 0;
                    foreach (var probe in selfTest)
                    {
                        var results = db.Resources.Where(r => r.PackageId == probe.PackageId && r.UserId == user.UserId).ToList();
                        int count = results.Count();
                        final += count;
                        if (count > 0)
                        {
                            var path = results[0].Path;
                            if (System.IO.File.Exists(path))
                            {
                                stu.FileData.Add(new WindowsFileModel() { FileSize = (new FileInfo(path)).Length });
                            }
                        }
                    }
                    stu.ShouldNum = all;
                    stu.FinalNum = final;
                    lesson.Body.Trace02.S02.Add(stu);
                }
                #endregion
                #region 考试
                // Same row-counting and file-size logic for "examination" packages, stored in S03.
                var examination = packages.Where(p => p.PackageType == "examination");
                foreach (var user in AllStudents)
                {
                    StuData stu = new StuData();
                    stu.StuID = user.UserId;
                    int all = examination.Count();
                    int final = 0;
                    foreach (var exam in examination)
                    {
                        var results = db.Resources.Where(r => r.PackageId == exam.PackageId && r.UserId == user.UserId).ToList();
                        int count = results.Count();
                        final += count;
                        if (count > 0)
                        {
                            var path = results[0].Path;
                            if (System.IO.File.Exists(path))
                            {
                                stu.FileData.Add(new WindowsFileModel() { FileSize = (new FileInfo(path)).Length });
                            }
                        }
                    }
                    stu.ShouldNum = all;
                    stu.FinalNum = final;
                    lesson.Body.Trace02.S03.Add(stu);
                }
                #endregion
                #region 拍照
                // Every TimelyQuestionRecord row is loaded, with no filter in this method. The
                // photo, voice and choice subsets below are taken from this one list.
                var timelyRecords = db.TimelyQuestionRecord.Select(tq => tq).ToList();
                // Records with SubType 6 feed F01. The answer file path is read from the rpbk3
                // column of the first matching TimelyQuestionUser row.
                var photo = timelyRecords.Where(t => t.SubType == 6);
                foreach (var user in AllStudents)
                {
                    StuData stu = new StuData();
                    stu.StuID = user.UserId;
                    int all = photo.Count();
                    int final = 0;
                    foreach (var p in photo)
                    {
                        var answers = db.TimelyQuestionUser.Where(r => r.TimelyQuestionRecordID == p.TimelyQuestionRecordID && r.UserID == user.UserId).ToList();
                        int count = answers.Count();
                        final += count;
                        if (count > 0)
                        {
                            var path = answers[0].rpbk3;
                            if (System.IO.File.Exists(path))
                            {
                                stu.FileData.Add(new WindowsFileModel() { FileSize = (new FileInfo(path)).Length });
                            }
                        }
                    }

                    stu.ShouldNum = all;
                    stu.FinalNum = final;
                    lesson.Body.Trace03.F01.Add(stu);
                }
                #endregion
                #region 录音
                // Records of the Speak subtype feed F02. Instead of a file size, each existing
                // answer file contributes its play length.
                var voice = timelyRecords.Where(t => t.SubType == (int)EnumTimelyQuestionSubType.Speak);
                foreach (var user in AllStudents)
                {
                    StuData stu = new StuData();
                    stu.StuID = user.UserId;
                    int all = voice.Count();
                    int final = 0;
                    foreach (var p in voice)
                    {
                        var answers = db.TimelyQuestionUser.Where(r => r.TimelyQuestionRecordID == p.TimelyQuestionRecordID && r.UserID == user.UserId).ToList();
                        int count = answers.Count();
                        final += count;
                        if (count > 0)
                        {
                            var path = answers[0].rpbk3;
                            if (System.IO.File.Exists(path))
                            {
                                // A new COM player is created for each file. The finally block
                                // closes and releases it even when newMedia throws, and that
                                // exception then leaves the method.
                                WindowsMediaPlayerClass wmp = new WindowsMediaPlayerClass();
                                int time;
                                try
                                {
                                    // duration is in seconds; multiplying by 1000 and casting
                                    // truncates to whole milliseconds. For example, 12.3456 s
                                    // becomes 12345.
                                    time = (int)(wmp.newMedia(path).duration * 1000);
                                }
                                finally
                                {
                                    wmp.close();
                                    if (Marshal.IsComObject(wmp))
                                        Marshal.ReleaseComObject(wmp);
                                }
                                stu.FileData.Add(new VideoVoiceFileModel() { PlayTime = time });
                            }
                        }
                    }
                    stu.ShouldNum = all;
                    stu.FinalNum = final;
                    lesson.Body.Trace03.F02.Add(stu);
                }
                #endregion
                #region 选择
                // Records with SubType 2 feed F03. Only answer rows are counted here, and no file
                // data is attached.
                var choose = timelyRecords.Where(t => t.SubType == 2);
                foreach (var user in AllStudents)
                {
                    StuData stu = new StuData();
                    stu.StuID = user.UserId;
                    int all = choose.Count();
                    int final = 0;
                    foreach (var question in choose)
                    {
                        var answers = db.TimelyQuestionUser.Where(r => r.TimelyQuestionRecordID == question.TimelyQuestionRecordID && r.UserID == user.UserId).ToList();
                        int count = answers.Count();
                        final += count;
                    }
                    stu.ShouldNum = all;
                    stu.FinalNum = final;
                    lesson.Body.Trace03.F03.Add(stu);
                }
                #endregion
                #endregion
                #region 在线上课-课程统计
                // G01 and G02 are set only for online lessons. G02 joins grade, the literal "年级",
                // class, course and teacher with no separators, e.g. "3" + "年级" + "2班" + course +
                // teacher name.
                if (IsOnline == ClassMode.Online)
                {
                    lesson.Body.Trace04.G01 = Current.SchoolName;
                    lesson.Body.Trace04.G02 = Current.GradeName + "年级" + Current.ClassName + Current.CourseName + Current.TeacherName;
                }
                // G03 and G04 both take the student count, and G05 is fixed at 0.
                lesson.Body.Trace04.G03 = AllStudents.Count;
                lesson.Body.Trace04.G04 = AllStudents.Count;
                lesson.Body.Trace04.G05 = 0;
                // StartTime and EndTime are read as tick counts. For example, a gap of
                // 36,000,000,000 ticks (3600 s) gives 3,600,000 ms. If EndTime is before
                // StartTime, the value is negative.
                lesson.Body.Trace04.G06 = (long)(new DateTime(Current.EndTime) - new DateTime(Current.StartTime)).TotalMilliseconds;
                #endregion
            }
            #endregion
            try
            {
                // The lesson record is written the same way as the teacher record, overwriting any
                // earlier file. A failure here is only logged.
                var jsonFilePath = LogCollMessage.GetPathName(LogCollType.lessondataanalysis);
                Directory.CreateDirectory(Path.GetDirectoryName(jsonFilePath));
                using (FileStream jsonstream = new FileStream(jsonFilePath, FileMode.Create))
                {
                    StreamWriter jsonwriter = new StreamWriter(jsonstream, Encoding.UTF8);
                    jsonwriter.WriteLine(new JavaScriptSerializer().Serialize(lesson));
                    jsonwriter.Flush();
                    try
                    {
                        jsonstream.Close();
                        jsonstream.Dispose();
                    }
                    catch
                    { }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("WriteEndClassData:" + ex.Message);
            }
            #endregion
            #region 保存idxp
            // The .idxp file goes in the same folder as the teacher record and is named after
            // fileNameGuid. Its content is that value serialized as a JSON string, so it is
            // wrapped in quotes.
            var idxpPath = Path.Combine(Path.GetDirectoryName(LogCollMessage.GetPathName(LogCollType.teacherinfo)), LogCollMessage.fileNameGuid + ".idxp");
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(idxpPath));
                    using (FileStream jsonstream = new FileStream(idxpPath, FileMode.Create))
                    {
                        StreamWriter jsonwriter = new StreamWriter(jsonstream, Encoding.UTF8);
                        jsonwriter.WriteLine(new JavaScriptSerializer().Serialize(LogCollMessage.fileNameGuid));
                        jsonwriter.Flush();
                        try
                        {
                            jsonstream.Close();
                            jsonstream.Dispose();
                        } 
                        catch
                        { }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error("WriteEndClassData:" + ex.Message);
                }
            #endregion
            #region 上传文件
            // The upload runs whether or not the three writes above succeeded.
            UploadStatisticsInfos();
                #endregion
             }
    }
}
