/*
 * Packs every file under a folder tree into a UTF-8 zip that keeps each file's subfolder path, and
 * unpacks a zip into a folder with up to three attempts. The two methods share no state. ZipTbp
 * writes nothing at all when the folder tree holds no files. UnzipTbp resolves each entry's path
 * against the target folder and skips any entry that would land outside it. It reports success
 * only when one whole pass finishes without throwing.
 */
using System;
using System.Text;
using System.IO;
using Ionic.Zip;
using System.Threading;

namespace WelneZo.TBPUploadLib
{
    internal static class TBPPackageHelper
    {
        /// <summary>
        /// 文件压缩成指定的zip文件及格式
        /// </summary>
        /// <param name="zpath"></param>
        /// <param name="dirPath"></param>
        internal static void ZipTbp(string zpath, string dirPath)
        {
            string[] files = Directory.GetFiles(dirPath, "*.*", SearchOption.AllDirectories);
            if (files != null && files.Length > 0)
            {
                using (ZipFile zip = new ZipFile(Encoding.UTF8))
                {
                    // The trimmed folder length is cut off each file's directory to give the entry
                    // folder: with dirPath "C:\L" and file "C:\L\img\a.png", the directory
                    // "C:\L\img" becomes "\img" and then "/img", while a top-level file gets ""
                    // and sits at the zip root.
                    int basePathLen = dirPath.Trim().Length;
                    foreach (string f in files)
                    {
                        if (File.Exists(f))
                        {
                            try
                            {
                                // Any exception while adding one file, such as a second entry with
                                // the same name, drops only that file and packing goes on.
                                zip.AddFile(f, Path.GetDirectoryName(f).Substring(basePathLen).Replace(@"\", @"/"));
                            }
                            catch
                            {
                            }
                        }
                    }
                    zip.Save(zpath);
                }
            }
        }


        /// <summary>
        /// TBP包解压函数.
        /// </summary>
        /// <param name="zPath">源文件路径.</param>
        /// <param name="toPath">解压目录路径.</param>
        /// <returns>解压成功返回True,不成功则返回False（内部无捕获异常）.</returns>
        internal static bool UnzipTbp(string zPath, string toPath)
        {


            bool isSuccess = false;
            // Each attempt reopens the zip and extracts every entry again from the start.
            for (int tryIndex = 0; tryIndex < 3; tryIndex++)
            {
                try
                {
                    using (ZipFile zip = new ZipFile(zPath))
                    {
                        // An empty or null target resolves to the current directory, so the
                        // outside-folder check still has a full base path.
                        string basePath = Path.GetFullPath(String.IsNullOrEmpty(toPath) ? "." : toPath);
                        foreach (ZipEntry entry in zip)
                        {
                            // Entries that resolve outside the base path are skipped without
                            // counting as a failure.
                            if (!IsInsideFolder(basePath, entry.FileName))
                            {
                                continue;
                            }
                            // Overwriting silently lets a retry rewrite files that a failed
                            // earlier pass already wrote.
                            entry.Extract(toPath, ExtractExistingFileAction.OverwriteSilently);
                        }
                    }
                    isSuccess = true;
                    break;
                }
                catch
                {
                    if (tryIndex < 2)
                    {
                        // Waits 2 s after the first failure and 3 s after the second; after the
                        // third failure the loop ends and false is returned.
                        Thread.Sleep((tryIndex + 2) * 1000);
                    }
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// The trailing separator stops "C:\Out" from matching "C:\Outside\x", and GetFullPath
        /// collapses "..", so root "C:\Out\" with entry "../x.txt" gives "C:\x.txt" and returns
        /// false; the comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string basePath, string entryName)
        {
            string root = basePath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(root, entryName.Replace('/', Path.DirectorySeparatorChar)));
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
