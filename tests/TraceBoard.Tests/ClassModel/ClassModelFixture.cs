using System;
using System.IO;
using System.Xml.Linq;
using Newtonsoft.Json;
using TraceBoard.Models;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Objects;

namespace TraceBoard.Tests.ClassModel
{
    /// <summary>
    /// A lesson package as the begin-class client leaves it in its working directory: config.yjs
    /// (a PowerPoint lesson of two pages and a paper), and the class data folder with the roster
    /// (students.json, one entry twice) and the groups (group.grp). The class directory is a
    /// temporary one.
    /// </summary>
    public class ClassModelFixture
    {
        public const string LessionPackageId = "27B7581D4B4E44A3B781D711E0637011";

        public ClassModelFixture()
        {
            string root = Path.Combine(Path.GetTempPath(), "classmodel-" + Guid.NewGuid().ToString("N"));
            ClassConfig.Instance.ClassDir = Path.Combine(root, "TraceClass");
            WorkingDir = Path.Combine(root, "work");
            // The tray form's part: beginning a lesson opens its courseware page on the UI host.
            ClassroomFacade.Instance.SetMainUI(TraceBoard.Tests.Preview.PreviewHost.Shared);

            new XElement("config",
                new XElement("base",
                    new XAttribute("pointname", "Fractions"), new XAttribute("pointid", "point-1"),
                    new XAttribute("classid", "class-1"), new XAttribute("classname", "一班"),
                    new XAttribute("coursename", "数学"), new XAttribute("courseid", "course-1"),
                    new XAttribute("gradename", "三"), new XAttribute("teachername", "王老师"),
                    new XAttribute("piinum", "T001"), new XAttribute("sid", "cloud-sid"), new XAttribute("stucount", "30")),
                new XElement("packages",
                    Package(LessionPackageId, "lession", "Fractions", "fractions.pptx",
                        new XElement("pages",
                            new XElement("page", new XAttribute("pagenum", "0"), new XAttribute("name", "0.jpg"), new XAttribute("attr", "1")),
                            new XElement("page", new XAttribute("pagenum", "1"), new XAttribute("name", "1.jpg"), new XAttribute("attr", "1")))),
                    Package("exam-1", "examination", "Quiz", "paper.json")))
                .Save(Write("config.yjs", string.Empty));
            File.WriteAllBytes(Path.Combine(WorkingDir, "lession", LessionPackageId, LessionPackageId, "fractions.pptx"), new byte[] { 0x50, 0x4B });
            File.WriteAllText(Path.Combine(WorkingDir, "examination", "exam-1", "exam-1-res", "paper.json"), "{ \"pauuid\": \"exam-1\", \"paname\": \"Quiz\" }");

            var zhangsan = new { psid = "stu-1", pname = "张三", plgn = "zhangsan", psex = "1", piinum = "S001", ppwdmd5 = Common.ConvertToMd5("123456"), pmcode = "vote-1" };
            var lisi = new { psid = "stu-2", pname = "李四", plgn = "lisi", psex = "0", piinum = "S002", ppwdmd5 = Common.ConvertToMd5("654321"), pmcode = "vote-2" };
            string students = Write(Path.Combine("classdata", "students.json"), JsonConvert.SerializeObject(new { parray = new object[] { zhangsan, zhangsan, lisi } }));
            string groups = Write(Path.Combine("classdata", "group.grp"),
                "<groups><group id=\"1\" name=\"第一组\"><student id=\"stu-1\" /></group><group id=\"2\" name=\"第二组\"><student id=\"stu-2\" /></group></groups>");
            new XElement("class",
                new XElement("file", new XAttribute("type", "Students"), new XAttribute("state", "Completed"), new XAttribute("path", students),
                    new XElement("item", new XAttribute("id", "stu-1"), new XAttribute("state", "None"), new XAttribute("path", "")),
                    new XElement("item", new XAttribute("id", "stu-2"), new XAttribute("state", "None"), new XAttribute("path", ""))),
                new XElement("file", new XAttribute("type", "Group"), new XAttribute("state", "Completed"), new XAttribute("path", groups)))
                .Save(Write(Path.Combine("classdata", "class.xml"), string.Empty));
        }

        public string WorkingDir { get; private set; }

        /// <summary>
        /// Begins (again) the lesson "lesson-1" of teacher "teacher-1" as WelneZo's begin-class request does.
        /// </summary>
        public void BeginLesson(ClassMode online, BeginClassMode mode = BeginClassMode.Restart, string workingDir = null)
        {
            ClassroomFacade.Instance.Lession.WelneZoBeginClass("welnezo-sid", 1, "127.0.0.1", new WelneZoClassInfo
            {
                LessionId = "lesson-1",
                TeacherId = "teacher-1",
                TeacherSid = "teacher-sid",
                WorkingDir = workingDir ?? WorkingDir,
                BookHandle = IntPtr.Zero,
                Online = online,
                Mode = mode
            });
        }

        private XElement Package(string id, string type, string desc, string file, params object[] content)
        {
            string resourceId = type == "lession" ? id : id + "-res";
            Directory.CreateDirectory(Path.Combine(WorkingDir, type, id, resourceId));
            return new XElement("package", new XAttribute("id", id), new XAttribute("type", type), new XAttribute("desc", desc), new XAttribute("pagenum", ""),
                new XElement("resource", new XAttribute("id", resourceId), new XAttribute("name", file), new XAttribute("type", Path.GetExtension(file)), new XAttribute("desc", desc)),
                content);
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(WorkingDir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }
    }
}
