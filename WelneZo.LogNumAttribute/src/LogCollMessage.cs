/*
 * Builds per-category record file paths inside a shared application-data folder and reads record
 * files back. GetPathName calls initDir, which creates the folder if it is absent, so callers
 * always receive a path whose folder exists. Every path for one run shares the same random prefix.
 */
using System;
using System.IO;
using System.Text;

namespace WelneZo.LogNumAttribute
{
    public class LogCollMessage
    {
        /// <summary>
        /// Generated once when the type is first used, so all files from one process share it; the
        /// "N" format gives 32 hex digits with no hyphens.
        /// </summary>
        public static string fileNameGuid = Guid.NewGuid().ToString("N");

        public string name = string.Empty;

        public LogCollMessage()
        {
        }

        public LogCollMessage(string name)
        {
            this.name = name;
        }

        private static string numsName = "_nums.txt";

        private static string tbpName = "_tbp.json";

        private static string sysName = "_sys.json";

        private static string lessonName = "_lesson.json";

        private static string tesName = "_tes.json";

        public static string GetPathName(LogCollType logt, string filename = "")
        {
            string path = "";

            string dir = initDir();
            if (string.IsNullOrEmpty(filename))
            {
                // Default: any type not matched below keeps the nums suffix.
                path = Path.Combine(dir, fileNameGuid + numsName);

                if (logt == LogCollType.sys)
                {
                    path = Path.Combine(dir, fileNameGuid + sysName);
                }
                else if (logt == LogCollType.tbp)
                {
                    path = Path.Combine(dir, fileNameGuid + tbpName);
                }
                else if (logt == LogCollType.lesson)
                {
                    path = Path.Combine(dir + fileNameGuid + lessonName);
                }
                else if (logt == LogCollType.tes)
                {
                    path = Path.Combine(dir + fileNameGuid + tesName);
                }
            }
            else
            {
                // A supplied filename wins, and the type argument is then ignored.
                path = Path.Combine(dir, filename);
            }

            return path;
        }

        private static string initDir()
        {
            // The folder path ends in a backslash.
            string dirpath = Path.Combine(string.Format("{0}\\TraceClass\\LogNums\\", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)));
            if (!Directory.Exists(dirpath))
            {
                Directory.CreateDirectory(dirpath);
            }

            return dirpath;
        }

        public static string GetFileContent(string filepath)
        {
            string content = string.Empty;
            // A missing file yields an empty string rather than an exception.
            if (File.Exists(filepath))
            {
                content = File.ReadAllText(filepath, Encoding.UTF8);
            }

            return content;
        }
    }
}
