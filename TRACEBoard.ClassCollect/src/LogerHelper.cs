/*
 * Appends a timestamped line to a per-day text file in a ClassDataLog folder under the
 * application's startup path, creating the folder when needed. Any exception is caught and
 * discarded, so a logging failure never reaches the caller.
 */
using System;
using System.IO;

namespace FenmeNo.ClassCollect
{
    public class LogerHelper
    {
        public static void WriteLog(string message)
        {
            string getMsgPath;
            DateTime datetimeNow = DateTime.Now;
            try
            {
                #region 创建日志文件目录
                getMsgPath = Path.Combine(System.Windows.Forms.Application.StartupPath, "ClassDataLog");
                if (!Directory.Exists(getMsgPath))
                {
                    Directory.CreateDirectory(getMsgPath);
                }
                // The file name is the local date as yyyyMMdd plus .txt, so each day starts a new
                // file.
                getMsgPath = getMsgPath + "\\" + datetimeNow.ToString("yyyyMMdd");
                #endregion

                #region 写日志文件
                StreamWriter sw = new StreamWriter(getMsgPath + ".txt", true);
                // Lines look like "[yyyy-MM-dd HH:mm:ss]  message", with two spaces before the
                // message.
                sw.WriteLine("[" + datetimeNow.ToString("yyyy-MM-dd HH:mm:ss") + "]" + "  " + message);
                sw.Close();
                #endregion
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
        }
    }
}
