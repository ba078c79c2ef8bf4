using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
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
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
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
    }
}
