// Stand-in for WelneZo.LiveUpdate.exe, the updater the class server (TraceClassService) runs at its start
// ("-nupnui -wprightbottom") and from its tray menu 检查更新 ("-wprightbottom"), then reads
// HKEY_CURRENT_USER\Software\Really\TraceClassService\Update (RemindRedMark, LastVersion) to mark
// the menu. There is no update server here: it reports that there is no update, i.e. the latest
// version is the installed one (HKEY_CURRENT_USER\Software\TraceClass\Version TraceClassServer)
// and nothing is to be reminded of, and prints so.
using System;
using Microsoft.Win32;

namespace WelneZo.LiveUpdate
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string installed = string.Empty;
            using (RegistryKey version = Registry.CurrentUser.OpenSubKey(@"Software\TraceClass\Version", false))
            {
                if (version != null && version.GetValue("TraceClassServer") != null)
                {
                    installed = version.GetValue("TraceClassServer").ToString();
                }
            }
            using (RegistryKey update = Registry.CurrentUser.CreateSubKey(@"Software\Really\TraceClassService\Update"))
            {
                update.SetValue("LastVersion", installed);
                update.SetValue("RemindRedMark", "0");
            }
            Console.WriteLine("no update");
        }
    }
}
