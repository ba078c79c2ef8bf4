/*
 * Extracts a package archive into a target folder, making up to three attempts and optionally
 * reporting progress as a whole percentage. UnzipTbp opens the archive, attaches the progress
 * handler, then calls EnsureEntriesInsideFolder, which resolves every entry against the target
 * folder and throws if any would land outside it. That check runs before ExtractAll, so a rejected
 * archive writes nothing and counts as one failed attempt.
 */
using Ionic.Zip;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.Management;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml.XPath;
using WelneZo.TBPUploadLib;
using TRACEBoard.Logger;
using System.Threading;

namespace WelneZo.BeginClassLib
{
    /// <summary>
    /// tbp lib
    /// </summary>
    public static class TBPPackageHelper
    {
        /// <summary>
        /// Unzip Tb package
        /// </summary>
        /// <param name="zPath"></param>
        /// <param name="toPath"></param>
        /// <returns></returns>
        public static bool UnzipTbp(string zPath, string toPath,IntValueIncrementEventHandler progressChangeNotice=null)
        {
            // Stays false unless one attempt finishes without throwing; after three failures the
            // method returns false and never rethrows.
            var result = false;
            var tryTimes = 0;

            while (tryTimes < 3)
            {
                try
                {
                    using (ZipFile zip = new ZipFile(zPath))
                    {
                        if (progressChangeNotice != null) {
                            // Converts entry counts to a rounded percentage, e.g. 1 of 3 entries
                            // gives 33.33, which is reported as 33.
                            zip.ExtractProgress += (sender, e) =>
                            {
                                // Exceptions thrown by the listener are swallowed, so progress
                                // reporting can never abort the extraction.
                                try
                                {
                                    if (e.EntriesExtracted >= 0 && e.EntriesTotal > 0)
                                    {
                                        progressChangeNotice(Convert.ToInt32(Math.Round((e.EntriesExtracted*1d) / (e.EntriesTotal*1d) * 100d, 0)));
                                    }
                                }
                                catch { }
                            };
                        }
                        EnsureEntriesInsideFolder(zip, toPath);
                        zip.ExtractAll(toPath, ExtractExistingFileAction.OverwriteSilently);
                    }
                    result = true;
                }
                catch (Exception ex)
                {
                    TestLog.WriteLogAndRow(ex.ToString(), "TBPPackageHelper.UnzipTbp(string zpath,string topath)", "29");
                    if (tryTimes < 2)
                    {
                        // Waits 2 s after the first failure and 3 s after the second; the third
                        // failure ends the loop with no wait.
                        System.Threading.Thread.Sleep((tryTimes + 2) * 1000);
                    }
                    tryTimes++;
                    continue;
                }
                break;
            }
            return result;
        }

        private static void EnsureEntriesInsideFolder(ZipFile zip, string toPath)
        {
            string separator = System.IO.Path.DirectorySeparatorChar.ToString();
            // A null or empty target means the current directory. The trailing separator stops a
            // false prefix match, e.g. base "C:\out" would otherwise accept "C:\outside\x".
            string basePath = System.IO.Path.GetFullPath(string.IsNullOrEmpty(toPath) ? "." : toPath);
            if (!basePath.EndsWith(separator))
            {
                basePath += separator;
            }
            foreach (ZipEntry entry in zip)
            {
                string entryName = (entry.FileName ?? string.Empty).Replace('/', System.IO.Path.DirectorySeparatorChar);
                string entryPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, entryName));
                // The second test lets through an entry that resolves to the base folder itself,
                // such as "." or "sub/..".
                if (!entryPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(entryPath + separator, basePath, StringComparison.OrdinalIgnoreCase))
                {
                    throw new System.IO.InvalidDataException("Zip entry path is outside the target folder: " + entry.FileName);
                }
            }
        }
    }
}
