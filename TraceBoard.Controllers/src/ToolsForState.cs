using System;
using System.IO;
using System.Text;
using WelneZo.LogNumAttribute;

namespace TraceBoard.Controllers
{
    /// <summary>
    /// Usage statistics of the class tools: each use is a line (time, code, description) appended to
    /// this run's record file (LogCollType.nums).
    /// </summary>
    public static class ToolsForState
    {
        private static object sync = new object();

        public static void SetLogNumAttribute(LogNumAttribute attribute)
        {
            string code = attribute.AppName + attribute.OnlineValue + attribute.UIType + attribute.Fun3 + attribute.Fun4;
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss},{1},{2}{3}", DateTime.Now, code, attribute.Description, Environment.NewLine);
            lock (sync)
            {
                File.AppendAllText(LogCollMessage.GetPathName(LogCollType.nums), line, Encoding.UTF8);
            }
        }
    }
}
