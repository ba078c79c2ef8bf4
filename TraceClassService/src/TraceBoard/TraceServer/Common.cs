using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace TraceBoard.TraceServer
{
    public static class Common
    {
        /// <summary>
        /// The running processes of the program of this name (without ".exe").
        /// </summary>
        public static List<Process> FindProcess(string processName)
        {
            return ProcessTable.GetProcessesByName(processName).ToList();
        }
    }
}
