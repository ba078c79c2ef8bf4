using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Text;

namespace TraceBoard.Models.CloudProxy
{
    /// <summary>
    /// 云空间数据上传的设置（appSettings：rootDir、workStartTime、workEndTime、showForm、enableUploadCompleted）
    /// 与课堂目录中的文件名。课堂服务在数据根目录下为每节课写一个 D- 目录，上传程序从这里上传。
    /// </summary>
    public class Config
    {
        private static readonly Config instance = new Config();

        private Config()
        {
            LessionDataDir = new ConcurrentQueue<LessionData>();
            Load();
        }

        public static Config Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 数据根目录（未设置时为公共数据目录下的 TraceBoard/CloudData）
        /// </summary>
        public string CachRootDir { get; set; }

        /// <summary>
        /// 工作时间段起止（HH:mm），都为 00:00 时全天工作
        /// </summary>
        public string WorkStartTime { get; set; }

        public string WorkEndTime { get; set; }

        /// <summary>
        /// 是否显示主窗口
        /// </summary>
        public bool ShowForm { get; set; }

        /// <summary>
        /// 课堂数据全部上传后是否向云端报告课堂完成
        /// </summary>
        public bool EnableUploadCompleted { get; set; }

        /// <summary>
        /// 课堂信息文件；带 W-（下课待上传）、P-（上传中）、C-（上传完成）前缀的是它的标记
        /// </summary>
        public string LessionFile
        {
            get { return "lession.txt"; }
        }

        public string LessionFileW
        {
            get { return "W-" + LessionFile; }
        }

        public string LessionFileP
        {
            get { return "P-" + LessionFile; }
        }

        public string LessionFileC
        {
            get { return "C-" + LessionFile; }
        }

        /// <summary>
        /// 课堂目录中的系统信息文件
        /// </summary>
        public string OSInfoFile
        {
            get { return "osinfo.txt"; }
        }

        /// <summary>
        /// 待上传的课堂
        /// </summary>
        public ConcurrentQueue<LessionData> LessionDataDir { get; private set; }

        /// <summary>
        /// 读取课堂标记文件的一行：课堂ID;课程名;课时名;...
        /// </summary>
        public string ReadLessionInfo(string path)
        {
            return File.ReadAllText(path, Encoding.Default).Trim();
        }

        /// <summary>
        /// 读取课堂目录中的系统信息（没有时为空）
        /// </summary>
        public string ReadOSData(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        /// <summary>
        /// 重新读取设置；云端地址改变后新的请求使用新地址
        /// </summary>
        public void ReloadConfig()
        {
            ConfigurationManager.RefreshSection("appSettings");
            Load();
            CloudProxyUtility.Instance = new CloudProxyUtility();
        }

        /// <summary>
        /// 把当前设置写入程序的配置文件
        /// </summary>
        public void Save()
        {
            var configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            var settings = configuration.AppSettings.Settings;
            foreach (var setting in new[]
            {
                Tuple.Create("rootDir", CachRootDir),
                Tuple.Create("workStartTime", WorkStartTime),
                Tuple.Create("workEndTime", WorkEndTime),
            })
            {
                settings.Remove(setting.Item1);
                settings.Add(setting.Item1, setting.Item2);
            }
            configuration.Save(ConfigurationSaveMode.Modified);
        }

        private void Load()
        {
            var settings = ConfigurationManager.AppSettings;
            CachRootDir = string.IsNullOrEmpty(settings["rootDir"])
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TraceBoard", "CloudData")
                : settings["rootDir"];
            WorkStartTime = settings["workStartTime"] ?? "00:00";
            WorkEndTime = settings["workEndTime"] ?? "00:00";
            ShowForm = !"false".Equals(settings["showForm"], StringComparison.OrdinalIgnoreCase);
            EnableUploadCompleted = "true".Equals(settings["enableUploadCompleted"], StringComparison.OrdinalIgnoreCase);
        }
    }
}
