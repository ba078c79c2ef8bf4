using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace FenmeNo.ClassCollect
{
    /// <summary>
    /// 上传失败数据的本地保存
    /// </summary>
    public class Config
    {
        private static Config _instance;

        private readonly string errorDataFile = Path.Combine(Application.StartupPath, "ClassDataCache.txt");

        public static Config Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Config();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 保存上传失败的数据（每行一条上传参数）
        /// </summary>
        public void SaveErrorDataToFile(string data)
        {
            File.AppendAllText(errorDataFile, data + Environment.NewLine);
        }

        /// <summary>
        /// 取出保存的数据并清空文件
        /// </summary>
        public List<string> TakeErrorData()
        {
            if (!File.Exists(errorDataFile))
            {
                return new List<string>();
            }
            List<string> data = File.ReadAllLines(errorDataFile).Where(line => line.Length > 0).ToList();
            File.Delete(errorDataFile);
            return data;
        }
    }
}
