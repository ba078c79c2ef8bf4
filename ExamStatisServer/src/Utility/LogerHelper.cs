/*
 * Appends timestamped messages to a per-day text file in the Log folder under the configured data
 * directory, creating the folder when it is absent.
 */
using System;
using System.IO;

namespace ExamStatisServer.Utility
{
    public class LogerHelper
    {
        public static void WriteLog(string message)
        {
            string filePath;
            DateTime dateTime = DateTime.Now;
            try
            {
                filePath = Config.Instance.DataDir + "\\Log";
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
                // The yyyyMMdd name gives one file per local calendar day, and every call on that
                // day appends to it.
                filePath = filePath + "\\" + dateTime.ToString("yyyyMMdd");
                StreamWriter sw = new StreamWriter(filePath + ".txt", true);
                sw.WriteLine("[" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "]  " + message);
                sw.Close();
            }
            catch (Exception e)
            {
                // A failure to create or write the log is caught and dropped here, so logging does
                // not throw back into callers such as Page_Load's catch block.
                e.Message.ToString();
            }


        }

    }
}
