/*
 * Either signals a running TraceClassService over a local named pipe or, when no such process is
 * found, launches its executable from this program's folder. Main checks the process list first,
 * so one call takes only one of these two paths.
 */
using System;
using System.Diagnostics;
using ELTAREL.IPC;
using System.Windows.Forms;
using System.IO;

namespace ShortCutRun
{
    class Program
    {
        static void Main(string[] args)
        {
            if (CheckTraceClassServiceIsRun())
            {
                string pipename = "TraceclassScancodeGotoClass";
                IInterProcessConnection con = null;
                try
                {
                    // "." targets the pipe on the local machine; the message is sent once and the
                    // connection is closed right after.
                    con = new ClientPipeConnection(pipename, ".");
                    con.Connect();
                    con.Write("lanuchscancode");
                    con.Close();
                }
                catch (Exception)
                {
                    try
                    {
                        // Any failure here is swallowed too, including when the constructor threw
                        // and con is still null.
                        con.Dispose();
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                using (Process ps = new Process())
                {
                    string svrEXE = Path.Combine(Application.StartupPath, "TraceClassService.exe");
                    // If the executable is missing, the program exits without doing anything.
                    if (File.Exists(svrEXE))
                    {
                        ps.StartInfo.UseShellExecute = false;
                        ps.StartInfo.CreateNoWindow = true;
                        ps.StartInfo.FileName = svrEXE;
                        ps.StartInfo.Arguments = "scancode";
                        ps.Start();
                    }
                }
            }
        }
        /// <summary>
        /// 检测TraceClassService是否正在运行
        /// </summary>
        static bool CheckTraceClassServiceIsRun()
        {
            Process[] ps = ProcessTable.GetProcessesByName("TraceClassService");
            // A null result and an empty array both count as not running.
            if (ps != null && ps.Length > 0)
            {
                return true;
            }
            return false;
        }
    }
}
