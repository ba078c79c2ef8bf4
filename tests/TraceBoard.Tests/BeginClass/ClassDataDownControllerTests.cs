using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Stubs.Cloud;
using TraceBoard.Models.Objects.Cloud;
using WelneZo;
using WelneZo.BeginClassLib;
using Xunit;

namespace TraceBoard.Tests.BeginClass
{
    [Collection("BeginClass")]
    public class ClassDataDownControllerTests
    {
        /// <summary>
        /// The class data of a platform lesson: class.xml naming students.json (the roster) and
        /// group.grp (the newest group file, wrapped in groups), each student's photo (the "_m"
        /// size of the "_s" address) under students/, all copied into the work folder. A photo that
        /// can't be had marks the data as failed without stopping the other photos.
        /// </summary>
        [Fact]
        public void ClassData_AreWrittenWithPhotosAndCopiedToTheWorkFolder()
        {
            string dataDir = Path.Combine(Path.GetTempPath(), "cloud-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dataDir, "files", "photos"));
            File.WriteAllText(Path.Combine(dataDir, "files", "old.xml"), "<group name=\"old\" />");
            File.WriteAllText(Path.Combine(dataDir, "files", "new.xml"), "<group name=\"new\" />");
            byte[] photo = Enumerable.Range(0, 1000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(Path.Combine(dataDir, "files", "photos", "stu-2_m.png"), photo);
            var cloud = new CloudServer(dataDir, TcpPort.Free(), TcpPort.Free());
            cloud.Start();
            try
            {
                Tb5DataHelper.ClassId = "class-" + Guid.NewGuid().ToString("N");
                var students = new ClassStudents
                {
                    parray = new List<ClassStudentInfo>
                    {
                        new ClassStudentInfo { psid = "stu-1", pname = "张三", pimg = cloud.BaseUrl + "files/photos/missing_s.png" },
                        new ClassStudentInfo { psid = "stu-2", pname = "李四", pimg = cloud.BaseUrl + "files/photos/stu-2_s.png" },
                    },
                };
                var groups = new List<ClassGroupItem>
                {
                    new ClassGroupItem { presurl = cloud.BaseUrl + "files/new.xml", puploadtime = 2 },
                    new ClassGroupItem { presurl = cloud.BaseUrl + "files/old.xml", puploadtime = 1 },
                };
                var classData = new ClassDataDownController(students, groups);

                classData.Start();

                Assert.True(SpinWait.SpinUntil(() => classData.DownStatus != CreateClassDataState.Default, 60000));
                Assert.Equal(CreateClassDataState.DownStuError, classData.DownStatus);
                string work = Tb5DataHelper.TbpWorkFolderClass;
                XElement classXml = XDocument.Load(Path.Combine(work, "class.xml")).Root;
                XElement studentsFile = classXml.Elements("file").Single(f => (string)f.Attribute("type") == "Students");
                Assert.Equal("Completed", (string)studentsFile.Attribute("state"));
                Assert.Equal("students.json", Path.GetFileName((string)studentsFile.Attribute("path")));
                Assert.Equal(new[] { "None", "Completed" }, studentsFile.Elements("item").Select(i => (string)i.Attribute("state")));
                Assert.Equal("stu-2.png", Path.GetFileName((string)studentsFile.Elements("item").Last().Attribute("path")));
                Assert.Equal(new[] { "stu-1", "stu-2" }, JObject.Parse(File.ReadAllText(Path.Combine(work, "students.json")))["parray"].Select(s => (string)s["psid"]));
                Assert.Equal("Completed", (string)classXml.Elements("file").Single(f => (string)f.Attribute("type") == "Group").Attribute("state"));
                Assert.Equal("<groups><group name=\"new\" /></groups>", File.ReadAllText(Path.Combine(work, "group.grp")));
                Assert.Equal(photo, File.ReadAllBytes(Path.Combine(work, "students", "stu-2.png")));
                Assert.False(File.Exists(Path.Combine(work, "students", "stu-1.png")));
            }
            finally
            {
                cloud.Dispose();
                Directory.Delete(dataDir, true);
                string photoCache = Path.Combine(Tb5DataHelper.AppCommProgramDataWork, "StuImages", Tb5DataHelper.ClassId);
                if (Directory.Exists(photoCache))
                    Directory.Delete(photoCache, true);
            }
        }
    }
}
