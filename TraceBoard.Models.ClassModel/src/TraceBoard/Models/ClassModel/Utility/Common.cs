using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Newtonsoft.Json;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.License;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Objects.NewExamAnswerFormat;
using TraceBoard.Models.Objects.NewExamFormat;

namespace TraceBoard.Models.ClassModel.Utility
{
    /// <summary>
    /// 课堂模型和预览共用的工具方法
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// 读取试卷文件（json）
        /// </summary>
        public static StudentExamintionContentNew GetNewExam(string path)
        {
            return JsonConvert.DeserializeObject<StudentExamintionContentNew>(File.ReadAllText(path, Encoding.UTF8));
        }

        /// <summary>
        /// 读取学生答卷文件（json）
        /// </summary>
        public static StudentExamintionAnswerNew GetNewAnswer(string path)
        {
            return JsonConvert.DeserializeObject<StudentExamintionAnswerNew>(File.ReadAllText(path, Encoding.UTF8));
        }

        /// <summary>
        /// 字符串的 MD5（32 位小写十六进制）
        /// </summary>
        public static string ConvertToMd5(string text)
        {
            return HostInformationHelper.ToMD5(text ?? string.Empty);
        }

        /// <summary>
        /// 把源目录下的文件和子目录复制到目标目录（同名文件覆盖）
        /// </summary>
        public static void CopyDirectory(string sourceDir, string targetDir)
        {
            if (!Directory.Exists(sourceDir))
                return;
            Directory.CreateDirectory(targetDir);
            foreach (string file in Directory.GetFiles(sourceDir))
            {
                File.Copy(file, Path.Combine(targetDir, Path.GetFileName(file)), true);
            }
            foreach (string dir in Directory.GetDirectories(sourceDir))
            {
                CopyDirectory(dir, Path.Combine(targetDir, Path.GetFileName(dir)));
            }
        }

        /// <summary>
        /// 当前课堂的学生照片目录
        /// </summary>
        public static string GetStudentPhotoDir()
        {
            string dir = Path.Combine(ClassConfig.Instance.ClassDir, Global.Instance.Current.LessionId, Global.Instance.Current.Code, "students");
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// 主屏在按左边界排序的屏幕列表中的位置
        /// </summary>
        public static int GetDefaultPrimaryScreenIndex()
        {
            var screens = Screen.AllScreens.OrderBy(s => s.Bounds.X).ToList();
            int index = screens.FindIndex(s => s.Primary);
            return index < 0 ? 0 : index;
        }

        /// <summary>
        /// 教师端各屏幕及其上显示的学生
        /// </summary>
        public static List<object> GetScreens()
        {
            return ClassroomFacade.Instance.Preview.GlobalScreensInfo
                .Select(s => (object)new ScreenInfoResponse { pscreenindex = s.rscreenindex, pstudentid = s.rstudentid, pstudentname = s.rstudentname })
                .ToList();
        }

        /// <summary>
        /// 授权状态（AuthorizationType 的值）
        /// </summary>
        public static string GetLicense()
        {
            return ((int)LicenseValidater.AuthType).ToString();
        }

        /// <summary>
        /// 教师机网络环境（NetworkResult 的值）
        /// </summary>
        public static string GetNetworkType()
        {
            return ((int)ClassConfig.Instance.NetWorkResult).ToString();
        }

        /// <summary>
        /// 题目中的序号
        /// </summary>
        public static string GetSeq(int seq)
        {
            return seq.ToString();
        }

        /// <summary>
        /// base64 字符串转图片
        /// </summary>
        public static Image Base64StringToImage(string base64)
        {
            using (var stream = new MemoryStream(Convert.FromBase64String(base64)))
            {
                return new Bitmap(Image.FromStream(stream));
            }
        }

        /// <summary>
        /// 取图片的一块区域，缩放到给定大小并裁成椭圆（头像）
        /// </summary>
        public static Image CutEllipseImage(Image image, Rectangle rectangle, Size size)
        {
            var bitmap = new Bitmap(size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (var path = new GraphicsPath())
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                path.AddEllipse(0, 0, size.Width, size.Height);
                g.SetClip(path);
                g.DrawImage(image, new Rectangle(0, 0, size.Width, size.Height), rectangle, GraphicsUnit.Pixel);
            }
            return bitmap;
        }
        /// <summary>
        /// 课程包配置（config.yjs）中的一个资源：文件在课程包目录下的 资源Id\文件名
        /// </summary>
        public static Resource CreateResource(XElement resource, string packageType, string packageId, string packagePath, string userId)
        {
            string id = resource.Attribute("id").Value;
            string name = resource.Attribute("name").Value;
            string fileType = resource.Attribute("type") != null ? resource.Attribute("type").Value : Path.GetExtension(name);
            return new Resource
            {
                ResourceId = id,
                PackageId = packageId,
                UserId = userId,
                ResourceName = name,
                ResourceDescription = resource.Attribute("desc") != null ? resource.Attribute("desc").Value : string.Empty,
                Path = Path.Combine(packagePath, id, name),
                FileType = fileType,
                ContentType = (int)GetContentType(fileType),
                CreateUtcTime = DateTime.UtcNow.Ticks
            };
        }

        private static ContentType GetContentType(string fileType)
        {
            switch ((fileType ?? string.Empty).TrimStart('.').ToLower())
            {
                case "txt": return ContentType.Text;
                case "mp4": case "avi": case "wmv": case "rm": case "rmvb": case "flv": return ContentType.Video;
                case "jpg": case "jpeg": case "png": case "gif": case "bmp": return ContentType.Picture;
                case "mp3": case "wav": case "wma": case "amr": return ContentType.Audio;
                case "htm": case "html": return ContentType.Html;
                case "tbk": return ContentType.Tbk;
                case "doc": case "docx": case "ppt": case "pptx": case "xls": case "xlsx": case "pdf": return ContentType.Document;
                case "json": return ContentType.Json;
                case "xml": return ContentType.Xml;
                case "zip": return ContentType.Zip;
                default: return ContentType.Others;
            }
        }

        /// <summary>
        /// 删除课堂目录中学生端上传的课堂记录文件包（各课堂的 upload 目录）
        /// </summary>
        public static void ClearHistoryData(string classDir)
        {
            if (!Directory.Exists(classDir))
                return;
            foreach (string lessionDir in Directory.GetDirectories(classDir))
            {
                string uploadDir = Path.Combine(lessionDir, "upload");
                if (Directory.Exists(uploadDir))
                {
                    Directory.Delete(uploadDir, true);
                }
            }
        }

        /// <summary>
        /// 白板课件（.tbk）的页面导出为 jpg：目标是 .jpg 文件时导出第一页，否则导出到该目录（1.jpg、2.jpg……）
        /// </summary>
        public static bool ExportTbk2Jpg(string tbkPath, string target)
        {
            using (WelneZo.SvgDocument doc = WelneZo.SvgDocument.FromFile(tbkPath))
            {
                if (doc == null || doc.Count <= 0)
                    return false;
                bool toFile = string.Equals(Path.GetExtension(target), ".jpg", StringComparison.OrdinalIgnoreCase);
                if (!toFile)
                    Directory.CreateDirectory(target);
                for (int i = 0; i < (toFile ? 1 : doc.Count); i++)
                {
                    using (Image image = doc[i].ThumbnailImage)
                    {
                        image.Save(toFile ? target : Path.Combine(target, (i + 1) + ".jpg"), ImageFormat.Jpeg);
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// 课件页面的小图（imagescale\001.jpg……）
        /// </summary>
        public static List<LessionInfoBackPpage> GetCoursewareImageScale(string lessionId)
        {
            return GetCoursewareImages(lessionId, "imagescale", page => page.ToString().PadLeft(3, '0') + ".jpg");
        }

        /// <summary>
        /// 课件页面的大图（img\1.jpg……）
        /// </summary>
        public static List<LessionInfoBackPpage> GetCoursewareImageLarge(string lessionId)
        {
            return GetCoursewareImages(lessionId, "img", page => page + ".jpg");
        }

        public static List<LessionInfoBackPpage> GetCoursewareImageScaleOfTheReviewClass(string lessionId)
        {
            return GetCoursewareImageScale(lessionId);
        }

        /// <summary>
        /// 课件各页的图片：在课件文件所在目录的上一级（imageDir 目录中），按页序编号
        /// </summary>
        private static List<LessionInfoBackPpage> GetCoursewareImages(string lessionId, string imageDir, Func<int, string> imageName)
        {
            var result = new List<LessionInfoBackPpage>();
            using (var db = new DataContext())
            {
                var courseware = db.Resources.FirstOrDefault(r => r.PackageId == PackageIds.LessionDefaultPackageId);
                if (courseware == null || string.IsNullOrEmpty(courseware.Path))
                    return result;
                string dir = Path.Combine(Directory.GetParent(Path.GetDirectoryName(courseware.Path)).FullName, imageDir);
                var pages = db.Pages.Where(p => p.LessionId == lessionId).OrderBy(p => p.PageId).ToList();
                for (int i = 0; i < pages.Count; i++)
                {
                    string file = Path.Combine(dir, imageName(i + 1));
                    if (File.Exists(file))
                    {
                        result.Add(new LessionInfoBackPpage { ppagetype = (LessionMode)pages[i].PageMode, purl = file.GetUrl() });
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 课程包（课件生成状态）
        /// </summary>
        public static List<PackagesList> GetPackages()
        {
            using (var db = new DataContext())
            {
                return db.Packages.Where(p => p.IsBuiltIn).OrderBy(p => p.Sort).ToList()
                    .Select(p => new PackagesList { ppackageid = p.PackageId, ppackagename = p.PackageName, ppackagetype = p.PackageType, psort = p.Sort, ppackvalue = p.Status })
                    .ToList();
            }
        }

        private static List<Package> GetPackages(string lessionId, params string[] packageTypes)
        {
            using (var db = new DataContext())
            {
                return db.Packages.Where(p => p.LessionId == lessionId && packageTypes.Contains(p.PackageType)).OrderBy(p => p.Sort).ToList();
            }
        }

        /// <summary>
        /// 课程中的试卷
        /// </summary>
        public static List<object> GetPapers(string lessionId)
        {
            return GetPackages(lessionId, PackageTypes.Examination).Select(p => (object)new { paperId = p.PackageId, PaperName = p.PackageName }).ToList();
        }

        public static List<object> GetPapersOfTheReviewClass(string lessionId)
        {
            return GetPapers(lessionId);
        }

        /// <summary>
        /// 课程中教师的试卷
        /// </summary>
        public static List<object> GetTeacherPapers(string lessionId)
        {
            return GetPackages(lessionId, PackageTypes.TeacherExamination).Select(p => (object)new { paperId = p.PackageId, PaperName = p.PackageName }).ToList();
        }

        /// <summary>
        /// 课件中的教师任务
        /// </summary>
        public static List<object> GetTeacherTasks()
        {
            var tasks = ClassroomFacade.Instance.ClassRoom.TeacherTasks ?? new List<TeacherTaskEntity>();
            return tasks.Select(t => (object)new { t.ptaskid, t.ptaskname, t.ptasktype, t.ppage }).ToList();
        }

        /// <summary>
        /// 课程中的自由探索、协作探索
        /// </summary>
        public static List<object> GetProbes(string lessionId)
        {
            return GetPackages(lessionId, PackageTypes.SelfProbe, PackageTypes.GroupProbe).Select(p => (object)new { pprobeid = p.PackageId, pprobename = p.PackageName, pprobetype = p.PackageType }).ToList();
        }

        public static List<object> GetProbesOfTheReviewClass(string lessionId)
        {
            return GetProbes(lessionId);
        }

        /// <summary>
        /// 课程中的课堂活动
        /// </summary>
        public static List<object> GetActivities(string lessionId)
        {
            return GetPackages(lessionId, PackageTypes.Activity).Select(p => (object)new { pactivityid = p.PackageId, pactivityname = p.PackageName }).ToList();
        }

        public static List<object> GetActivitiesOfTheReviewClass(string lessionId)
        {
            return GetActivities(lessionId);
        }

        /// <summary>
        /// 晒课设置（教师保存的，见 SaveShaikeInfo）
        /// </summary>
        public static List<object> GetShaikeInfo(string lessionId, string teacherId)
        {
            string file = GetShaikeFile(lessionId);
            if (!File.Exists(file))
                return new List<object>();
            var info = JsonConvert.DeserializeObject<ShaikeInfo>(File.ReadAllText(file, Encoding.UTF8));
            return new List<object> { info };
        }

        /// <summary>
        /// 保存晒课设置（rmodeid 1～4：晒设计、晒录像、晒课、学情分析）
        /// </summary>
        public static void SaveShaikeInfo(string lessionId, string shaikeId, ShaikeSaveData[] data)
        {
            var info = new ShaikeInfoData { lessonid = lessionId, sunid = shaikeId };
            foreach (var item in data ?? new ShaikeSaveData[0])
            {
                switch (item.rmodeid)
                {
                    case 1: info.issundesign = item.risenable; break;
                    case 2: info.issunrecord = item.risenable; break;
                    case 3: info.issuncourse = item.risenable; break;
                    case 4: info.isanalysis = item.risenable; break;
                }
            }
            File.WriteAllText(GetShaikeFile(lessionId), JsonConvert.SerializeObject(new ShaikeInfo { data = info }), Encoding.UTF8);
        }

        private static string GetShaikeFile(string lessionId)
        {
            string dir = Path.Combine(ClassConfig.Instance.ClassDir, lessionId);
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, "shaike.json");
        }

        #region 教师遥控器按键（教师机的键盘输入）

        private const uint KEYEVENTF_KEYUP = 0x0002;

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        private static void KeyDown(VirtualKeys key)
        {
            keybd_event((byte)key, 0, 0, UIntPtr.Zero);
        }

        private static void KeyUp(VirtualKeys key)
        {
            keybd_event((byte)key, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
        }

        public static void PressAltTab()
        {
            KeyDown(VirtualKeys.ALT);
            KeyDown(VirtualKeys.TAB);
            KeyUp(VirtualKeys.TAB);
            KeyUp(VirtualKeys.ALT);
        }

        public static void PressUp() { KeyDown(VirtualKeys.UP); }
        public static void PressDown() { KeyDown(VirtualKeys.DOWN); }
        public static void PressLeft() { KeyDown(VirtualKeys.LEFT); }
        public static void PressRight() { KeyDown(VirtualKeys.RIGHT); }

        /// <summary>
        /// 按下并松开
        /// </summary>
        public static void PressUpUpInside() { KeyDown(VirtualKeys.UP); KeyUp(VirtualKeys.UP); }
        public static void PressDownUpInside() { KeyDown(VirtualKeys.DOWN); KeyUp(VirtualKeys.DOWN); }
        public static void PressLeftUpInside() { KeyDown(VirtualKeys.LEFT); KeyUp(VirtualKeys.LEFT); }
        public static void PressRightUpInside() { KeyDown(VirtualKeys.RIGHT); KeyUp(VirtualKeys.RIGHT); }

        #endregion
    }
}
