/*
 * Collects a snapshot of the machine into an OSUseInfoData: host name, non-IPv6 addresses, OS
 * version string, installed programs read from the registry, and the programs whose names start
 * with "Microsoft Office". GetOSUseInfoData fills the object in place. It calls getOSInfo for the
 * software list, then getInfo to filter that list, so the Office list always comes from the
 * software gathered in the same call. GetJson then turns the filled object into JSON through
 * ProtocolWrap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;

namespace OSUseInfo
{
    // Data model for OS usage info.
    public class OSUseInfoData
    {
        /// <summary>
        /// opentime and savetime are part of the serialized object but are never assigned in this
        /// code, so they stay null unless a caller sets them.
        /// </summary>
        public string opentime { get; set; }
        public string savetime { get; set; }
        public string machinename { get; set; }
        public string osname { get; set; }
        /// <summary>
        /// The three lists start empty, but GetOSUseInfoData replaces each of them, and officeary
        /// becomes null when no software entries are found.
        /// </summary>
        public List<string> ipary = new List<string>();
        public List<string> softary = new List<string>();
        public List<string> officeary = new List<string>();
    }
    // Static tools to gather OS and installed software info.
    public static class OSUseInfoTools
    {
        // Populate machine name, IPv4 addresses, OS version and installed software lists.
        public static void GetOSUseInfoData(ref OSUseInfoData osinfo)
        {
            osinfo.machinename = Dns.GetHostName();
            // The address list comes from DNS resolution of the host name, so it holds whatever
            // the resolver returns for that name, not a list of network adapters.
            IPHostEntry ipHostEntry = Dns.GetHostEntry(Dns.GetHostName());
            osinfo.ipary = new List<string>();
            for (int i = 0; i < ipHostEntry.AddressList.Length; i++)
            {
                IPAddress ipAddress = ipHostEntry.AddressList[i];
                if (ipAddress.AddressFamily != AddressFamily.InterNetworkV6)
                {
                    osinfo.ipary.Add(ipAddress.ToString());
                }
            }
            var os = Environment.OSVersion;
            osinfo.osname = os.VersionString;
            // Order matters here because officeary is filtered from softary, which must be filled
            // first.
            osinfo.softary = getOSInfo();
            osinfo.officeary = getInfo(osinfo.softary, "Microsoft Office");
        }
        // Serialize OS info object to JSON using ProtocolWrap.
        public static string GetJson(OSUseInfoData osinfo)
        {
            // A null osinfo yields an empty string rather than an exception.
            return ProtocolWrap.Object2Json(osinfo);
        }
        // Enumerate HKLM registry Uninstall keys to list installed app names (skips updates).
        private static List<string> getOSInfo()
        {
            List<String> list = new List<String>();
            String type = null;
            Object displayName = null;
            Object uninstallString = null;
            Object releaseType = null;
            RegistryKey regKey = null;
            int cnt = 0;
            // Each subkey of this machine-wide Uninstall key describes one installed product.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall");
            try
            {
                // Each subkey is read inside its own try, so one subkey that cannot be opened or
                // read is skipped without ending the loop; the outer catch covers a failure of
                // GetSubKeyNames itself.
                foreach (String s in rk.GetSubKeyNames())
                {
                    try
                    {
                    regKey = rk.OpenSubKey(s);
                    displayName = regKey.GetValue("DisplayName");
                    uninstallString = regKey.GetValue("UninstallString");
                    releaseType = regKey.GetValue("ReleaseType");
                    bool isUpdate = false;
                    if (releaseType != null)
                    {
                        type = releaseType.ToString();
                        // Only the exact ReleaseType values "Security Update" and "Update" mark an
                        // entry as an update; any other value, or no value, counts as a normal
                        // program.
                        if (type == "Security Update" || type == "Update")
                        {
                            isUpdate = true;
                        }
                    }
                    // An entry is listed only when it is not an update and has both a DisplayName
                    // and an UninstallString; duplicate display names are kept as separate
                    // entries.
                    if (isUpdate == false && displayName != null && uninstallString != null)
                    {
                        cnt++;
                        list.Add(displayName.ToString());
                    }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // Closing and then nulling the subkey means a later iteration whose
                        // OpenSubKey throws does not close the previous key a second time.
                        if (regKey != null)
                        {
                            regKey.Close();
                            regKey = null;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            rk.Close();
            return list;
        }
        // Return entries from list that begin with a given case-insensitive substring (e.g., Microsoft Office).
        private static List<string> getInfo(List<string> list, string value = "Microsoft Office")
        {
            // A null or empty list returns null rather than an empty list, which is how officeary
            // can end up null.
            if (list == null || list.Count == 0)
            {
                return null;
            }
            List<String> matches = new List<String>();
            foreach (String s in list)
            {
                // Case-insensitive prefix test: "microsoft office professional plus" matches,
                // while "Viewer for Microsoft Office" does not, because the text is found at a
                // later index rather than 0.
                if (s.ToLower().IndexOf(value.ToLower()) == 0)
                {
                    matches.Add(s);
                }
            }
            return matches;
        }
    }
}
