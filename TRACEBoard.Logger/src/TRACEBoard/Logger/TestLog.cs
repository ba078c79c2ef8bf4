/*
 * Writes diagnostic text lines and DataTable dumps to timestamped text files, gated by the
 * "testlog" appSettings switch unless a caller passes isEXE to bypass it. The public overloads
 * funnel into the six-parameter WriteLog for text or into WriteLogEXE for tables, and both name
 * new files through getFileName. getFileName fixes the shared PartFileName stem on its first call,
 * so text and table files from one process share a timestamp and differ only by the "-Text.txt" or
 * "-Table.txt" suffix. Each writer returns "True" on success, a newline plus the exception text on
 * failure, and an empty string when the switch is off.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;

namespace TRACEBoard.Logger
{
    /// <summary>
    /// 测试日志
    /// </summary>
    public static class TestLog
    {
        /// <summary>
        /// 局部用户定义的文件名
        /// </summary>
        public static string PartFileName = string.Empty;
        /// <summary>
        /// Placed right after the "V" in every text line, so leaving it empty produces "版本:V,".
        /// </summary>
        public static string SystemVersionValue = string.Empty;

        /// <summary>
        /// Returns true only when the setting parses as true; a missing or empty value returns
        /// false, and any other text (not true/false) makes bool.Parse throw out of this method.
        /// </summary>
        public static bool IsTestLogExe()
        {
            //读取调试日志开关
            string testlog = ConfigurationManager.AppSettings["testlog"];
            if ((string.IsNullOrEmpty(testlog)) || (!bool.Parse(testlog)))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="text">正文</param>
        /// <param name="name">名称</param>
        /// <returns></returns>
        public static string WriteLog(string text, string name)
        {
            // The gate is checked here and again inside the four-argument overload; the path stays
            // empty, so the file goes under the default log directory.
            if (!IsTestLogExe()) return string.Empty;
            return WriteLog(string.Empty, text, name, string.Empty);
        }
        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="text">正文</param>
        /// <param name="name">名称</param>
        /// <returns></returns>
        public static string WriteLog(string path, string text, string name)
        {
            if (!IsTestLogExe()) return string.Empty;
            return WriteLog(path, text, name, string.Empty);
        }
        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="text">正文</param>
        /// <param name="name">名称</param>
        /// <param name="row">行</param>
        /// <returns></returns>
        public static string WriteLogAndRow(string text, string name, string row, bool isEXE = false, bool isMyDocument=false)
        {
            // Unlike the other entry points, any exception, including one from parsing the config
            // switch, is swallowed and reported as an empty string.
            try
            {
                // isEXE skips the config switch so a caller can force logging.
                if (!isEXE)
                {
                    if (!IsTestLogExe()) return string.Empty;
                }
                return WriteLog(string.Empty, text, name, row, isEXE, isMyDocument);
            }
            catch (Exception)
            {
                return string.Empty;
            }
          
        }
        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="text">正文</param>
        /// <param name="name">名称</param>
        /// <param name="row">行</param>
        /// <returns></returns>
        public static string WriteLog(string path, string text, string name, string row, bool isEXE = false, bool isMyDocument = false)
        {
            if (!isEXE)
            {
                if (!IsTestLogExe()) return string.Empty;
            }
            string logerr = bool.TrueString;
            try
            {
                // The shared application-data folder is the base; if it does not exist, the folder
                // of the running executable is used instead.
                string logDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                if (!Directory.Exists(logDir))
                {
                    logDir = GetCurDir();
                }
                logDir = string.Format(@"{0}\WelneZo\TestLog", logDir);
                // The log directory is created even when the caller supplies its own path or
                // chooses My Documents.
                if (!Directory.Exists(logDir)) Directory.CreateDirectory(logDir);

                // An empty path with isMyDocument false uses the default directory; isMyDocument
                // true replaces any supplied path with My Documents\TestLog; otherwise the
                // caller's path is used as given.
                if (string.IsNullOrEmpty(path) && (!isMyDocument))
                    path = Path.Combine(logDir, getFileName("-Text.txt"));
                else
                {
                    if (isMyDocument)
                    {
                        //我的文档路径
                        
                        string pathmydocument = Path.Combine(MyDocumentsPath, @"TestLog");
                        if (!Directory.Exists(pathmydocument))
                        {
                            Directory.CreateDirectory(pathmydocument);
                        }
                        path = Path.Combine(pathmydocument, getFileName("-Text.txt"));
                    }
                }
                // A new file gets a one-line header before the first entry is appended.
                if (!File.Exists(path))
                {
                    var lines = new[] { @"String开始" };
                    File.WriteAllLines(path, lines);
                }

                string logtext = string.Empty;
                // An empty row leaves out the line-number field; both formats stamp the time to
                // milliseconds.
                if (string.IsNullOrEmpty(row))
                    logtext = string.Format(@"版本:V{3},时间:{0},名称:{1},内容:{2}", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff"), name, text,SystemVersionValue) + Environment.NewLine;
                else
                    logtext = string.Format(@"版本:V{4},时间:{0},名称:{1},内容:{2},行号:{3}", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff"), name, text, row, SystemVersionValue) + Environment.NewLine;
                File.AppendAllText(path, logtext);
            }
            catch (Exception ex)
            {
                logerr = ex.ToString();
                logerr = Environment.NewLine + logerr;
                // If the failure happened before path was set, or the file itself cannot be
                // written, this second write also fails and is ignored, leaving the error only in
                // the return value.
                try { File.AppendAllText(path, logerr); } catch (Exception) { }
            }
            return logerr;
        }
        /// <summary>
        /// 获取路径
        /// </summary>
        /// <returns></returns>
        private static string GetCurDir()
        {
            // Strips everything from the last backslash, e.g. "C:\app\run.exe" becomes "C:\app";
            // with no backslash the full module path is returned.
            string curDir = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            var index = curDir.LastIndexOf('\\');
            if (index >= 0)
            {
                //获取当前运行文件夹
                curDir = curDir.Remove(index, curDir.Length - index);
            }
            return curDir;
        }
        /// <summary>
        /// 获取文件名
        /// </summary>
        /// <param name="partFileName"></param>
        /// <returns></returns>
        private static string getFileName(string partFileName = @".txt")
        {
            string logfile = partFileName;
            // The stem is fixed on the first call and reused by every later call in the process.
            if (string.IsNullOrEmpty(PartFileName))
            {
                PartFileName = DateTime.Now.ToString("yyyy-MM-dd HHmmss fff");
                // The bare name is checked with File.Exists relative to the current working
                // directory, not the log directory. Because the stem does not change inside the
                // loop, a name that already exists fails four checks: time runs 3, 2, 1, 0, then
                // -1 and breaks.
                int time = 3;
                do
                {
                    logfile = string.Format(@"{0}{1}", PartFileName, partFileName);
                    time--;
                    if (time < 0) break;
                } while (File.Exists(logfile));
                if (time < 0)
                {//避免文件名冲突
                    // The GUID name is returned for this call only; PartFileName keeps the plain
                    // timestamp stem.
                    logfile = string.Format(@"{0}-{1}{2}", DateTime.Now.ToString("yyyy-MM-dd HHmmss fff"), Guid.NewGuid().ToString("N"), partFileName);
                }
            }
            else
            {
                logfile = string.Format(@"{0}{1}", PartFileName, partFileName);//圆满
            }
            return logfile;
        }
        /// <summary>
        /// 我的文档位置
        /// </summary>
        public readonly static string MyDocumentsPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="table">数据表</param>
        /// <param name="name">名称</param>
        /// <returns></returns>
        public static string WriteLog(string path, DataTable table, string name)
        {
            if (!IsTestLogExe()) return string.Empty;
            return WriteLogEXE(path, table, name);
        }
        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="dataset">数据集</param>
        /// <param name="name">名称</param>
        /// <returns></returns>
        public static string WriteLog(string path, DataSet dataset, string name)
        {
            if (!IsTestLogExe()) return string.Empty;
            string alllog = bool.TrueString;
            // A null or table-less DataSet writes nothing and returns this message rather than
            // "True".
            if (dataset == null || (dataset.Tables.Count == 0)) return "Source data is empty";
            for (int i = 0; i < dataset.Tables.Count; i++)
            {
                // Each table's result is appended with its 1-based index, so two successful tables
                // return "True[1True][2True]".
                alllog += string.Format(@"[{0}{1}]", (i + 1), WriteLogEXE(path, dataset.Tables[i], name));
            }
            return alllog;
        }
        private static string WriteLogEXE(string path, DataTable table, string name)
        {
            string logerr = bool.TrueString;
            try
            {
                // Unlike the text writer, this method has no fallback to the executable folder and
                // does not check the testlog switch, so callers gate it.
                string logDir = string.Format(@"{0}\WelneZo\TestLog", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                if (!Directory.Exists(logDir)) Directory.CreateDirectory(logDir);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(logDir, getFileName("-Table.txt"));
                if (!File.Exists(path))
                {
                    var lines = new[] { @"Table开始" };
                    File.WriteAllLines(path, lines);
                }
                string filetext = string.Empty;
                // A null or row-less table still creates the file and its header but adds no
                // entry, and the method returns "True".
                if (table != null && table.Rows.Count > 0)
                {
                    filetext = Environment.NewLine + Environment.NewLine + string.Format(@"时间:{0},名称:{1}{5}表名:{2},列数:{3},行数:{4}", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff"), name, table.TableName, table.Columns.Count, table.Rows.Count, Environment.NewLine) + Environment.NewLine;
                    filetext += @"列名:";
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        // Every column name, and each cell value below, is written followed by a
                        // "-" separator.
                        filetext += string.Format(@"[{0}]-", table.Columns[i].ToString());
                    }
                    // The header and column list go out in one append and all data rows in a
                    // second, so a failure between them leaves a header without rows.
                    File.AppendAllText(path, filetext);
                    filetext = string.Empty;
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        filetext += Environment.NewLine + string.Format(@"数据{0}:", (i + 1));
                        for (int j = 0; j < table.Columns.Count; j++)
                        {
                            filetext += string.Format(@"[{0}]-", table.Rows[i][j].ToString());
                        }
                    }
                    File.AppendAllText(path, filetext);
                }
            }
            catch (Exception ex)
            {
                logerr = ex.ToString();
                logerr = Environment.NewLine + logerr + Environment.NewLine;
                try { File.AppendAllText(path, logerr); } catch (Exception) { }
            }
            return logerr;
        }
    }
}
