/*
 * Appends a timestamped line to a daily text file in a LicenseLog folder under the application's
 * startup path, creating the folder when it is absent. Every exception is caught and discarded, so
 * callers never see a logging failure.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace FenmeNo.GetMacAddressTool
{
    public class LogerHelper
    {
        /// <summary>
        /// 记录授权信息
        /// </summary>
        /// <param name="message">消息内容</param>
        public static void WriteLog(string message)
        {
            string filepath;
            DateTime dt = DateTime.Now;
            try
            {
                filepath = Application.StartupPath + @"\LicenseLog";
                if (!Directory.Exists(filepath))
                {
                    Directory.CreateDirectory(filepath);
                }
                // There is one file per day, named yyyyMMdd.txt. Opening with append set to true
                // keeps the lines already written that day.
                filepath = filepath + @"\" + dt.ToString("yyyyMMdd");
                StreamWriter sw = new StreamWriter(filepath + ".txt", true);
                sw.WriteLine("[" + dt.ToString("yyyy-MM-dd HH:mm:ss") + "]  " + message);
                sw.Close();
            }
            catch (Exception thrown)
            {
                string e= thrown.Message.ToString();
            }
        }
    }
}
