using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects.Cloud;
using TraceBoard.Models.Objects.NewExamFormat;

namespace TraceBoard.Models.ClassModel
{
    /// <summary>
    /// 班级学生名单（students.json：ClassStudents），各学生的头像为 item（id 为学生Id）
    /// </summary>
    public class StudentsClassFileData : ClassFileData
    {
        public StudentsClassFileData(ClassroomAccessBase classroomInstance, XElement element, string workDir)
            : base(classroomInstance, element, workDir)
        {
        }

        public override void Accept()
        {
            if (State != ClassFileState.Completed || !File.Exists(Path))
                return;
            var students = JsonConvert.DeserializeObject<ClassStudents>(File.ReadAllText(Path, Encoding.UTF8));
            var args = new StudentEventArgs() { stus = new List<StudentDownloadInfo>() };
            foreach (var info in students.parray ?? new List<ClassStudentInfo>())
            {
                var photo = GetItem(info.psid);
                bool hasPhoto = photo != null && photo.State == ClassFileState.Completed && File.Exists(photo.Path);
                args.stus.Add(new StudentDownloadInfo()
                {
                    UserInfo = info,
                    HasPhoto = hasPhoto,
                    PhotoLocalPath = hasPhoto ? photo.Path : null,
                    PhotoCloudPath = info.pimg
                });
            }
            _classroomInstance.FireClassStudentDownloaded(args);
            _classroomInstance.FireClassStudentsDownloaded();
        }
    }

    /// <summary>
    /// 班级分组（&lt;groups&gt;&lt;group id name&gt;&lt;student id/&gt;……）
    /// </summary>
    public class GroupClassFileData : ClassFileData
    {
        public GroupClassFileData(ClassroomAccessBase classroomInstance, XElement element, string workDir)
            : base(classroomInstance, element, workDir)
        {
        }

        public override void Accept()
        {
            if (State != ClassFileState.Completed || !File.Exists(Path))
                return;
            _classroomInstance.FireClassGroupDownloaded(new ClassGroupEventArgs() { Content = File.ReadAllText(Path, Encoding.UTF8) });
        }
    }

    /// <summary>
    /// 预习作业（试卷 json）：成为本课的预习作业包
    /// </summary>
    public class PreHomeworkContentClassFileData : ClassFileData
    {
        public PreHomeworkContentClassFileData(ClassroomAccessBase classroomInstance, XElement element, string workDir)
            : base(classroomInstance, element, workDir)
        {
        }

        public override void Accept()
        {
            if (State != ClassFileState.Completed || !File.Exists(Path))
                return;
            var paper = JsonConvert.DeserializeObject<StudentExamintionContentNew>(File.ReadAllText(Path, Encoding.UTF8));
            PackageIds.PreHomeworkDefaultPackageId = paper.pauuid;
            _classroomInstance.FirePreviousHomeworkContentDownloaded(new PreviousHomeworkContentEventArgs()
            {
                PackageId = paper.pauuid,
                TeacherId = _classroomInstance.TeacherId,
                Path = Path
            });
        }
    }

    /// <summary>
    /// 学生的预习作业结果（HomeworkAnwseringStates），各学生的结果文件为 item（id 为学生Id）
    /// </summary>
    public class PreHomeworkResultClassFileData : ClassFileData
    {
        public PreHomeworkResultClassFileData(ClassroomAccessBase classroomInstance, XElement element, string workDir)
            : base(classroomInstance, element, workDir)
        {
        }

        public override void Accept()
        {
            if (State != ClassFileState.Completed || !File.Exists(Path))
                return;
            var states = JsonConvert.DeserializeObject<HomeworkAnwseringStates>(File.ReadAllText(Path, Encoding.UTF8));
            foreach (var result in states.parray ?? new List<HomeworkItem>())
            {
                var item = GetItem(result.pstuid);
                if (item == null || item.State != ClassFileState.Completed || !File.Exists(item.Path))
                    continue;
                _classroomInstance.FirePreviousHomeworkResultDownloaded(new PreviousHomeworkResultEventArgs()
                {
                    PackageId = PackageIds.PreHomeworkDefaultPackageId,
                    StudentId = result.pstuid,
                    ResourceName = result.presname,
                    IsRemote = false,
                    Path = item.Path
                });
            }
        }
    }

    /// <summary>
    /// 学生的课前导学结果（GuidanceHomeworkAnwseringStates），各学生的结果文件为 item（id 为学生Id）
    /// </summary>
    public class PreGuidanceResultClassFileData : ClassFileData
    {
        public PreGuidanceResultClassFileData(ClassroomAccessBase classroomInstance, XElement element, string workDir)
            : base(classroomInstance, element, workDir)
        {
        }

        public override void Accept()
        {
            if (State != ClassFileState.Completed || !File.Exists(Path))
                return;
            var states = JsonConvert.DeserializeObject<GuidanceHomeworkAnwseringStates>(File.ReadAllText(Path, Encoding.UTF8));
            foreach (var result in states.parray ?? new List<HomeworkItem>())
            {
                var item = GetItem(result.pstuid);
                if (item == null || item.State != ClassFileState.Completed || !File.Exists(item.Path))
                    continue;
                _classroomInstance.FirePreviousGuidanceResultDownloaded(new PreviousGuidanceResultEventArgs()
                {
                    PackageId = PackageIds.PreGuidanceDefaultPackageId,
                    StudentId = result.pstuid,
                    ResourceName = result.presname,
                    IsRemote = false,
                    Path = item.Path
                });
            }
        }
    }
}
