/*
 * Writes diagnostic text lines and DataTable dumps to timestamped text files, either under a
 * WelneZo\TestLog folder in common application data or under a TestLog folder in the user's
 * documents. Every public entry point first asks IsTestLogExe whether logging is on. Text then
 * goes to the six-argument WriteLog, and tables go to WriteLogEXE. The first file name built fixes
 * the PartFileName stamp, so text lines share one -Text.txt file and tables share one -Table.txt
 * file with the same prefix. Errors are caught and returned as text rather than thrown.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Data;

namespace FenmeNo.Logger
{
    public static class TestLog
    {
        /// <summary>
        /// Time stamp shared by every log file name; it is empty until getFileName first runs and
        /// is then reused for the rest of the process unless something assigns it.
        /// </summary>
        public static string PartFileName = string.Empty;
        /// <summary>
        /// Printed after the V in each text line; if it is left empty, lines read V with no number.
        /// </summary>
        public static string SystemVersionValue = string.Empty;
        /// <summary>
        /// Resolved once when the class is first used; the isMyDocument option writes under this
        /// folder.
        /// </summary>
        public static readonly string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>
        /// 是否是日志打印 EXE
        /// </summary>
        /// <returns></returns>
        public static bool IsTestLogExe()
        {
            // The flag is a fixed string, so the parse always succeeds and logging stays on;
            // setting it to false turns off every entry point that checks it.
            string isLog = "true";
            if (string.IsNullOrEmpty(isLog) || !bool.Parse(isLog))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 使用test独有日志记录
        /// </summary>
        /// <param name="text">描述：</param>
        /// <param name="name">程序名传送</param>
        public static string WriteLog(string text, string name)
        {
            bool isTest = IsTestLogExe();
            if (!isTest)
            {
                return string.Empty;
            }

            // An empty path and an empty row select the default -Text.txt file and the line format
            // without 行号.
            return WriteLog(string.Empty, text, name, string.Empty);
        }

        public static string WriteLog(string path, string text, string name)
        {
            bool isTest = IsTestLogExe();
            if (!isTest)
            {
                return string.Empty;
            }

            return WriteLog(path, text, name, string.Empty);
        }

        /// <summary>
        /// 使用test独有日志记录
        /// </summary>
        /// <param name="row">10</param>
        /// <param name="text">描述：</param>
        ///   /// <param name="isEXE">是否是EXE程序</param>
        /// <param name="name">程序名传送</param>
        public static string WriteLogAndRow(string text, string name, string row = "", bool isEXE = false, bool isMyDocument = false)
        {
            try
            {
                //如果非指定程序打印日志 那么就开启判断是否是指定的程序设置的配置
                if (!isEXE)
                {
                    bool isTest = IsTestLogExe();
                    if (!isTest)
                    {
                        return string.Empty;
                    }
                }

                // isEXE skips the flag check both here and inside WriteLog; any exception thrown
                // below is swallowed and returns an empty string.
                return WriteLog(string.Empty, text, name, row, isEXE, isMyDocument);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 使用test独有日志记录
        /// 
        /// </summary>
        /// <param name="row">10</param>
        /// <param name="text">描述：</param>
        ///   /// <param name="isEXE">是否是EXE程序</param>
        /// <param name="name">程序名传送</param>
        public static string WriteLog(string path, string text, string name, string row, bool isEXE = false, bool isMyDocument = false)
        {
            //如果非指定程序打印日志 那么就开启判断是否是指定的程序设置的配置
            if (!isEXE)
            {
                bool isTest = IsTestLogExe();
                if (!isTest)
                {
                    return string.Empty;
                }
            }

            // Stays True on success; on failure it holds the exception text.
            string res = bool.TrueString;

            try
            {
                string dirPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // When the shared data folder is absent, the folder holding the running executable
                // is used instead.
                if (!Directory.Exists(dirPath))
                {
                    //window7 时 共用盘符 可能不共用 Working目录没有权限，所以默认指向执行目录
                    dirPath = GetCurDir();
                }

                string directPath = string.Format(@"{0}\WelneZo\TestLog", dirPath);

                if (!Directory.Exists(directPath))
                {
                    Directory.CreateDirectory(directPath);
                }

                // Path choice: isMyDocument always wins and ignores a given path; otherwise an
                // empty path picks the shared folder's -Text.txt file, and a non-empty path is
                // used as given.
                if (string.IsNullOrEmpty(path) && !isMyDocument)
                {
                    //表示使用-text.txt
                    path = Path.Combine(directPath, getFileName("-Text.txt"));
                }
                else if (isMyDocument)
                {
                    string mydocpath = Path.Combine(MyDocumentsPath, "TestLog");
                    if (!Directory.Exists(mydocpath))
                    {
                        Directory.CreateDirectory(mydocpath);
                    }

                    path = Path.Combine(mydocpath, getFileName("-Text.txt"));
                }

                // A new file starts with a String开始 header line before its first entry.
                if (!File.Exists(path))
                {
                    string[] readText1 = { "String开始" };
                    File.WriteAllLines(path, readText1);
                }

                string message = string.Empty;
                // With row "12" and version "1.0", the line starts 版本:V1.0 and ends
                // ,内容:text,行号:12; an empty row drops the 行号 part; 时间 uses the
                // yyyy-MM-ddTHH:mm:ss.fff pattern.
                if (string.IsNullOrEmpty(row))
                {
                    message = string.Format("版本:V{3},时间:{0},名称:{1},内容:{2}", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff"), name, text, SystemVersionValue) + Environment.NewLine;
                }
                else
                {
                    message = string.Format("版本:V{4},时间:{0},名称:{1},内容:{2},行号:{3}", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff"), name, text, row, SystemVersionValue) + Environment.NewLine;
                }

                // The same line is also echoed to the console.
                Console.WriteLine(message);

                File.AppendAllText(path, message);
            }
            catch (Exception ex)
            {
                res = ex.ToString();
                res = Environment.NewLine + res;
                if (!string.IsNullOrEmpty(path))
                {
                    File.AppendAllText(path, res);
                }
            }

            return res;
        }

        private static string GetCurDir()
        {
            // Full path of the running executable's main module.
            string curDir = Process.GetCurrentProcess().MainModule.FileName;

            // Cuts the last backslash and everything after it, so C:\App\tool.exe becomes C:\App;
            // a path with no backslash is returned unchanged.
            int npos = curDir.LastIndexOf('\\');
            if (npos >= 0)
            {
                curDir = curDir.Remove(npos, curDir.Length - npos);
            }

            return curDir;
        }
        private static string getFileName(string partFileName = ".txt")
        {
            // partFileName is only the suffix, such as -Text.txt, that is joined to the shared
            // stamp.
            string fileName = partFileName;

            //处理 如果文件名在 1秒内 已经生成了
            if (string.IsNullOrEmpty(PartFileName))
            {
                // The stamp has millisecond precision in the pattern yyyy-MM-dd HHmmss fff and
                // stays fixed for later calls.
                PartFileName = DateTime.Now.ToString("yyyy-MM-dd HHmmss fff");

                int nTryCnt = 3;
                do
                {
                    fileName = string.Format("{0}{1}", PartFileName, partFileName);
                    nTryCnt--;
                }
                while (File.Exists(fileName) && nTryCnt >= 0);

                if (nTryCnt < 0)
                {
                    fileName = string.Format("{0}-{1}{2}", DateTime.Now.ToString("yyyy-MM-dd HHmmss fff"), Guid.NewGuid().ToString("N"), partFileName);
                }
            }
            else
            {
                // Later calls reuse the stamp, so the -Text.txt and -Table.txt files from one
                // process share the same prefix.
                fileName = string.Format("{0}{1}", PartFileName, partFileName);
            }

            return fileName;
        }

        /// <summary>
        /// 记录Datatable
        /// </summary>
        /// <param name="path"></param>
        /// <param name="table"></param>
        public static string WriteLog(string path, System.Data.DataTable table, string name)
        {
            bool isTest = IsTestLogExe();
            if (!isTest)
            {
                return string.Empty;
            }

            // Tables always go through WriteLogEXE, which has no row option and no
            // documents-folder option.
            return WriteLogEXE(path, table, name);
        }

        public static string WriteLog(string path, System.Data.DataSet dataset, string name)
        {
            bool isTest = IsTestLogExe();
            if (!isTest)
            {
                return string.Empty;
            }

            string res = bool.TrueString;
            // A null dataset or one with no tables returns a message instead of True.
            if (dataset == null || dataset.Tables.Count == 0)
            {
                return "Source data is empty";
            }

            for (int nIndex = 0; nIndex < dataset.Tables.Count; nIndex++)
            {
                // Each table's result is appended to the leading True with a 1-based index; for
                // example, two tables that log fine give True[1True][2True].
                res += string.Format("[{0}{1}]", nIndex + 1, WriteLogEXE(path, dataset.Tables[nIndex], name));
            }

            return res;
        }

        private static string WriteLogEXE(string path, System.Data.DataTable table, string name)
        {
            string res = bool.TrueString;

            try
            {
                string dirPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string directPath = string.Format(@"{0}\WelneZo\TestLog", dirPath);


                if (!Directory.Exists(directPath))
                {
                    Directory.CreateDirectory(directPath);
                }

                // An empty path selects the -Table.txt file, which sits beside the text log and
                // shares its stamp.
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(directPath, getFileName("-Table.txt"));
                }

                if (!File.Exists(path))
                {
                    string[] readText1 = { "Table开始" };
                    File.WriteAllLines(path, readText1);
                }

                // A null or row-less table writes nothing beyond the Table开始 header of a new file
                // and still returns True.
                if (table != null && table.Rows.Count > 0)
                {
                    // Header block: two blank lines, then the time and name, then the table name,
                    // column count and row count on the next line, followed by 列名: and each column
                    // name written as [name]-.
                    string message = Environment.NewLine + Environment.NewLine + string.Format("时间:{0},名称:{1}{5}表名:{2},列数:{3},行数:{4}", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff"), name, table.TableName, table.Columns.Count, table.Rows.Count, Environment.NewLine) + Environment.NewLine;
                    message += "列名:";
                    int nColumnIndex = 0;
                    for (nColumnIndex = 0; nColumnIndex < table.Columns.Count; nColumnIndex++)
                    {
                        message += string.Format("[{0}]-", table.Columns[nColumnIndex].ToString());
                    }

                    // The header is written first and the buffer is cleared, so the row text is
                    // built separately.
                    File.AppendAllText(path, message);
                    message = string.Empty;

                    int nRowIndex, nColIndex;
                    for (nRowIndex = 0; nRowIndex < table.Rows.Count; nRowIndex++)
                    {
                        // Each row starts a new line 数据N: with N counted from 1, and each cell is
                        // written as [value]-; for example, row 1 with cells a and b gives
                        // 数据1:[a]-[b]-.
                        message = message + Environment.NewLine + string.Format("数据{0}:", nRowIndex + 1);
                        for (nColIndex = 0; nColIndex < table.Columns.Count; nColIndex++)
                        {
                            message += string.Format("[{0}]-", table.Rows[nRowIndex][nColIndex].ToString());
                        }
                    }

                    // All rows are built into one string and written with a single append.
                    Console.WriteLine(message);
                    File.AppendAllText(path, message);
                }
            }
            catch (Exception ex)
            {
                res = ex.ToString();
                // The exception text is wrapped in newlines and appended to the same file.
                res = Environment.NewLine + res + Environment.NewLine;
                if (!string.IsNullOrEmpty(path))
                {
                    File.AppendAllText(path, res);
                }
            }

            return res;
        }
    }
}
