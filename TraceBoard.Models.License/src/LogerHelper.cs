/*
 * Appends timestamped lines to a daily file, LicenseLog\yyyyMMdd.txt, under the application
 * startup folder, and creates the folder the first time it is needed. Every exception inside the
 * try block is caught and dropped, so a logging failure does not interrupt the license check that
 * called it.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace TraceBoard.Models.License
{
    public class LogerHelper
    {
        /// <summary>
        /// 写执行日志
        /// </summary>
        /// <param name="message">日志内容</param>
        public static void WriteLog(string message)
        {
            string dir;
            DateTime now = DateTime.Now;
            try
            {
                dir = Application.StartupPath + "\\LicenseLog";
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // The file name and timestamp use local time, while the date checks that call this
                // use UTC.
                dir = dir + "\\" + now.ToString("yyyyMMdd"); 
           
                StreamWriter sw = new StreamWriter(dir+".txt", true);
                sw.WriteLine("[" + now.ToString("yyyy-MM-dd HH:mm:ss") + "]  " + message);
                sw.Close();
            }
            catch (Exception err)
            {
                String Message = err.Message.ToString();
            }
        }
    }
}
