/*
 * Appends timestamped trace lines and DataTable or DataSet dumps to text files in a TestLog
 * folder, either under the application base directory or under the user's Personal folder, and
 * echoes most entries to the console. Public entry points check IsTestLogExe first and then pass
 * the work to one of two writers: the six-argument WriteLog for text and WriteLogEXE for tables.
 * Both build default file names through getFileName. On first use, getFileName fixes a timestamp
 * prefix in the shared static PartFileName, so later default-named files in the process reuse that
 * prefix. Results come back as strings: bool.TrueString on success, or the exception text on
 * failure.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.Data;

namespace TRACEBoard.Logger
{
    public static class TestLog
    {
        /// <summary>
        /// 设置输出目录
        /// </summary>
        public static readonly string MyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        /// <summary>
        /// 设置文件名称的一部份
        /// </summary>
        public static string PartFileName = string.Empty;
        /// <summary>
        /// 软件版本
        /// </summary>
        public static string SystemVersionValue = string.Empty;
        /// <summary>
        /// 判断是否活动
        /// </summary>
        public static bool IsTestLogExe()
        {
            // Returns true unconditionally, so every gate that calls it lets the write go ahead.
            return true;
        }

        /// <summary>
        /// 向文件中写入跟踪的信息
        /// </summary>
        public static string WriteLog(string text, string name)
        {
            bool isDebugExe = IsTestLogExe();
            if (false == isDebugExe) return string.Empty;

            // An empty path and an empty row make the writer use the default base-directory file
            // and the entry format without a line number.
            return WriteLog(string.Empty, text, name, string.Empty);
        }

        /// <summary>
        /// 向文件中写入跟踪的信息,保存在debug目录下的TestLog文件夹内
        /// </summary>
        public static string WriteLog(string path, string text, string name)
        {
            bool isDebugExe = IsTestLogExe();
            if (false == isDebugExe) return string.Empty;

            return WriteLog(path, text, name, string.Empty);
        }

        /// <summary>
        /// 向文件中写入跟踪的信息
        /// </summary>
        public static string WriteLogAndRow(string text, string name, string row, bool isEXE = false, bool isMyDocument = false)
        {
            try
            {
                bool isDebugExe = false;
                // When isEXE is true the IsTestLogExe gate is skipped entirely.
                if (false == isEXE)
                {
                    isDebugExe = IsTestLogExe();
                    if (false == isDebugExe) return string.Empty;
                }
                return WriteLog(string.Empty, text, name, row, isEXE, isMyDocument);
            }
            catch (Exception)
            {
                // Any exception that escapes the writer produces an empty string instead of
                // propagating to the caller.
                return string.Empty;
            }
        }

        /// <summary>
        /// 向文件中写入跟踪的信息
        /// </summary>
        public static string WriteLog(string path, string text, string name, string row, bool isEXE = false, bool isMyDocument = false)
        {
            bool isDebugExe = false;
            if (false == isEXE)
            {
                isDebugExe = IsTestLogExe();
                if (false == isDebugExe) return string.Empty;
            }

            // Stays TrueString unless the catch replaces it with the exception text.
            string result = bool.TrueString;
            try
            {
                //相对于Debug目录
                string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestLog");
                // The base-directory TestLog folder is created even when the entry will go to the
                // Personal folder.
                if (Directory.Exists(logPath) == false) Directory.CreateDirectory(logPath);
                // There are three cases: an empty path without isMyDocument takes the default
                // base-directory file; isMyDocument replaces any given path with the default file
                // under the Personal folder; otherwise the caller's path is used as it is.
                if (string.IsNullOrEmpty(path)&&(false== isMyDocument)) path = Path.Combine(logPath, getFileName("-Text.txt"));
                else
                {
                    if (true == isMyDocument)
                    {
                        //相对于我的文档
                        string newLogPath = Path.Combine(MyDocumentsPath, "TestLog");
                        if (Directory.Exists(newLogPath) == false)
                        {
                            Directory.CreateDirectory(newLogPath);
                        }
                        path = Path.Combine(newLogPath, getFileName("-Text.txt"));
                    }
                }

                // A new file gets one header line before its first entry.
                if (File.Exists(path) == false)
                {
                    string[] log = { "String开始" };
                    File.WriteAllLines(path, log);
                }

                string info = string.Empty;
                if (string.IsNullOrEmpty(row) == true)
                {
                    // For example, version "1.2", name "Init" and text "ok" give 版本:V1.2,时间:<local
                    // time to milliseconds>,名称:Init,内容:ok.
                    info = string.Format(
                    "版本:V{3},时间:{0},名称:{1},内容:{2}", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff"), name, text, SystemVersionValue) + Environment.NewLine;
                }
                else
                {
                    info = string.Format(
                    "版本:V{4},时间:{0},名称:{1},内容:{2},行号:{3}", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff"), name, text, row, SystemVersionValue) + Environment.NewLine;
                }

                Console.WriteLine(info);
                // Each entry ends in a newline, so consecutive appends stay on separate lines.
                File.AppendAllText(path, info);
            }
            catch (Exception ex)
            {
                result = ex.ToString();
                result = Environment.NewLine + result;
                // The exception text is also appended to the target file when possible; a second
                // failure there is swallowed so the caller still receives the text.
                try { File.AppendAllText(path, result); } catch (Exception) { }
            }
            return result;
        }

        /// <summary>
        /// Returns a bare file name with no folder, made of the prefix plus the given suffix;
        /// callers combine it with their own folder.
        /// </summary>
        private static string getFileName(string partFileName= ".txt")
        {
            string result = partFileName;
            if (string.IsNullOrEmpty(PartFileName))
            {
                PartFileName = DateTime.Now.ToString("yyyy-MM-dd HHmmss fff");
                // i starts at 3 and drops once per pass, and the loop stops when the name does not
                // exist or i falls below zero (after the fourth pass). PartFileName is fixed
                // before the loop, so every pass checks the same name.
                int i = 3;
                do
                {
                    result = string.Format("{0}{1}", PartFileName, partFileName);
                    i--;
                } while (File.Exists(result) && i >= 0);

                if (i < 0)
                {
                    // This GUID-tagged name is not stored in PartFileName, so it applies to this
                    // call only.
                    result = string.Format("{0}-{1}{2}", DateTime.Now.ToString("yyyy-MM-dd HHmmss fff"), Guid.NewGuid().ToString("N"), partFileName);
                }
            }
            else
            {
                // Once set, the prefix is reused without an existence check, so the text and table
                // files share it.
                result = string.Format("{0}{1}", PartFileName, partFileName);
            }
            return result;
        }

        /// <summary>
        /// 表信息写入文本(tablename,columnnames,rows)
        /// </summary>
        public static string WriteLog(string path, DataTable table, string name)
        {
            bool isDebugExe = IsTestLogExe();
            if (false == isDebugExe) return string.Empty;

            // Goes straight to the table writer, which has no isEXE bypass.
            return WriteLogEXE(path, table, name);
        }
        /// <summary>
        /// dataset信息写入文本(tablename,columnnames,rows)
        /// </summary>
        public static string WriteLog(string path, DataSet dataset, string name)
        {
            bool isDebugExe = IsTestLogExe();
            if (false == isDebugExe) return string.Empty;

            string result = bool.TrueString;
            // A null DataSet or one with no tables returns a message and writes nothing.
            if (dataset == null || dataset.Tables.Count == 0) return "Source data is empty";
            for (int i = 0; i < dataset.Tables.Count; i++)
            {
                // Each table's result is wrapped in brackets and numbered from 1, so two
                // successful tables give "True[1True][2True]".
                result += string.Format("[{0}{1}]", i + 1, WriteLogEXE(path, dataset.Tables[i], name));
            }
            return result;
        }

        /// <summary>
        /// Writes a block with the time, name, table name and counts, then the column names, then
        /// one line per row with each value written as [value]-.
        /// </summary>
        private static string WriteLogEXE(string path, DataTable table, string name)
        {
            string result = bool.TrueString;
            try
            {
                //相对于Debug目录
                string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestLog");
                if (Directory.Exists(logPath) == false) Directory.CreateDirectory(logPath);
                if (string.IsNullOrEmpty(path)) path = Path.Combine(logPath, getFileName("-Table.txt"));
                if (File.Exists(path) == false)
                {
                    string[] log = { "Table开始" };
                    File.WriteAllLines(path, log);
                }

                // A null or empty table leaves at most the header line of a new file and still
                // returns TrueString.
                if (table != null && table.Rows.Count > 0)
                {
                    string info = Environment.NewLine + Environment.NewLine + string.Format(
                        "时间:{0},名称:{1}{5}表名:{2},列数:{3},行数:{4}", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff"), name, table.TableName, table.Columns.Count, table.Rows.Count, Environment.NewLine) + Environment.NewLine;
                    info += "列名:";
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        info += string.Format("[{0}]-", table.Columns[i].ToString());
                    }
                    // The header and column names are appended first, and the row text is built
                    // and appended separately, so only the rows are echoed to the console.
                    File.AppendAllText(path, info);
                    info = string.Empty;
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        info += Environment.NewLine + string.Format("数据{0}:", i + 1);
                        for (int j = 0; j < table.Columns.Count; j++)
                        {
                            // Values go through ToString, so DBNull cells show as empty brackets.
                            info += string.Format("[{0}]-", table.Rows[i][j].ToString());
                        }
                    }
                    Console.WriteLine(info);
                    File.AppendAllText(path, info);
                }
            }
            catch (Exception ex)
            {
                result = ex.ToString();
                result = Environment.NewLine + result + Environment.NewLine;
                // The exception text, with a newline before and after, is also appended to the
                // file when possible; a failure there is ignored.
                try { File.AppendAllText(path, result); } catch (Exception) { }
            }
            return result;
        }
    }
}
