/*
 * Runs a series of independent environment checks for the trace service and prints one JSON result
 * to standard error. Main starts with Status 0 and an empty error list. Each failed check sets
 * Status to 1 and appends its own code, so every failure is reported instead of stopping at the
 * first. The checks cover network reachability, the SQL CE desktop DLL, a running
 * TraceClassService process, a test query through DBTest, and an error marker file.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TraceBoard.Models.License;

namespace TraceBoard.ServiceCheck
{
    class Program
    {
        static void Main(string[] args)
        {
            RetMessage retMsg = new RetMessage();
            retMsg.Status = 0;
            retMsg.ErrorCode = new List<ErrorCode>();
            var networkResult = LicenseValidater.ValidateNetwork();
            if (networkResult == NetworkResult.NoNetwork)
            {
                retMsg.Status = 1;
                retMsg.ErrorCode.Add(ServiceCheck.ErrorCode.NoNetwork);
            }
            //判断sqlce是否安装
            string disk = Environment.SystemDirectory.Length >= 3 ? Environment.SystemDirectory.Substring(0, 3) : Path.DirectorySeparatorChar.ToString();
            // The drive root is the first three characters of the system directory, for example
            // "C:\" from "C:\Windows\system32". If that path is shorter, it falls back to the
            // directory separator.
            string sqlCeDllPath = @"Program Files\Microsoft SQL Server Compact Edition\v4.0\Desktop\System.Data.SqlServerCe.dll";
            var path = Path.Combine(disk, sqlCeDllPath);
            if (!File.Exists(path))
            {
                retMsg.Status = 1;
                retMsg.ErrorCode.Add(ServiceCheck.ErrorCode.NotFoundSQLite);
            }
            //判断服务是否启动
            var processes = System.Diagnostics.ProcessTable.GetProcessesByName("TraceClassService");
            if (processes == null || processes.Length <= 0)
            {
                retMsg.Status = 1;
                retMsg.ErrorCode.Add(ServiceCheck.ErrorCode.ServiceNotRun);
            }
            //判断sqlce是否正常
            var ssceResult = CheckSSCERuntime();
            if (!ssceResult)
            {
                retMsg.Status = 1;
                retMsg.ErrorCode.Add(ServiceCheck.ErrorCode.SSCERuntimeError);
            }
            //检查服务是否启动失败
            var commonPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var environmentPath = Path.Combine(commonPath, "TraceClass");
            var tempPath = Path.Combine(environmentPath, "temp", "environment.txt");
            if (File.Exists(tempPath))
            {
                // Trim removes trailing whitespace such as a newline before the exact,
                // case-sensitive match. A missing file counts as no failure.
                string text = File.ReadAllText(tempPath).Trim();
                if (text == "error")
                {
                    retMsg.Status = 1;
                    retMsg.ErrorCode.Add(ServiceCheck.ErrorCode.ServiceStartError);
                }
            }
            // The result goes to standard error, not standard output.
            Console.Error.WriteLine(JsonConvert.SerializeObject(retMsg));

        }
        /// <summary>
        /// 验证sqlce是否正常
        /// </summary>
        /// <returns></returns>
        private static Boolean CheckSSCERuntime()
        {
            try
            {
                // An empty table still passes, since FirstOrDefault returns the default value. Any
                // exception from opening, querying or disposing the context makes the check return
                // false.
                using (var dbtest = new DBTest())
                {
                    var value = dbtest.Lessions.FirstOrDefault();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

    }

    /// <summary>
    /// As Main builds it, Status is 1 exactly when ErrorCode holds at least one entry.
    /// </summary>
    public class RetMessage
    {
        /// <summary>
        /// 返回结果值。0 成功 1失败
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// 错误值
        /// </summary>
        public List<ErrorCode> ErrorCode { get; set; }
    }
}
