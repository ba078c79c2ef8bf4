/*
 * Starts an HTTP request as soon as it is constructed and keeps the request and its response for
 * the public methods to consume. Unzip copies the response body to a temporary file, extracts its
 * entries into a target folder while skipping any whose path resolves outside it, and returns the
 * path of the entry with an .apk extension. SaveFileAs copies the body byte for byte to a file,
 * and SaveJsonAs reads it as UTF-8 text and writes it out. Each of these disposes the response
 * stream it reads, and Dispose closes the response and aborts the request.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Ionic.Zip;
using TRACEBoard.Logger;
using TraceBoard.Models.Objects.Cloud;

namespace TraceBoard.Models.CloudProxy.Objects
{
    /// <summary>
    /// 文件响应
    /// </summary>
    public class FileResponse : IFileResponse, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// HttpWebRequest
        /// </summary>
        private HttpWebRequest _Request;

        /// <summary>
        /// WebResponse
        /// </summary>
        private WebResponse _Response;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="url"></param>
        public FileResponse(string url)
        {
            // The network call happens inside the constructor, so connection failures surface here
            // as CloudProxyException.
            GetFileStream(url);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 解压到指定文件夹
        /// </summary>
        /// <param name="targetDir">解压目标文件夹</param>
        /// <returns>当前文件名</returns>
        public string Unzip(string targetDir)
        {
            // GetTempFileName creates an empty file; File.Create below truncates it before the
            // download is written in.
            string zipFileName = Path.GetTempFileName();
            try
            {
                //先通过流写入到文件
                using (Stream s = _Response.GetResponseStream())
                {
                    // 3600000 ms is one hour, matching the request timeout set in GetFileStream.
                    s.ReadTimeout = 3600000;
                    var b = new byte[102400];
                    using (FileStream fs = File.Create(zipFileName))
                    {
                        using (var br = new BinaryReader(s))
                        {
                            // A read returning 0 marks the end of the body; partial reads are
                            // written with their actual size.
                            int readSize = br.Read(b, 0, 102400);
                            while (readSize > 0)
                            {
                                fs.Write(b, 0, readSize);
                                readSize = br.Read(b, 0, 102400);
                            }
                        }
                    }
                }
                // Returns the extracted .apk path, or an empty string when no such entry was
                // extracted.
                return GetZipFile(zipFileName, targetDir);
            }
            finally
            {
                // The temporary zip is removed whether extraction succeeded or threw.
                File.Delete(zipFileName);
            }
        }

        /// <summary>
        /// 二进制流式下载
        /// </summary>
        /// <param name="fileNamePath">包含文件名的全路径</param>
        public void SaveFileAs(string fileNamePath)
        {
            // Only BinaryReader's character reads would use this encoding; the byte reads below
            // copy the body unchanged.
            Encoding encode = Encoding.UTF8;

            using (Stream s = _Response.GetResponseStream())
            {
                //判断目录是否存在，如果不存在则新建
                string path = Path.GetDirectoryName(fileNamePath);
                if (!Directory.Exists(path))
                {
                    // CreateDirectory also creates any missing parent folders.
                    Directory.CreateDirectory(path);
                }

                // FileMode.Create truncates an existing file so leftover bytes from a longer older
                // version cannot remain.
                using (var fs = File.Open(fileNamePath, FileMode.Create, FileAccess.Write))
                {
                    var b = new byte[102400];
                    using (new BinaryWriter(fs, encode))
                    {
                        using (var br = new BinaryReader(s, encode))
                        {
                            int readSize = br.Read(b, 0, 102400);
                            while (readSize > 0)
                            {
                                fs.Write(b, 0, readSize);
                                readSize = br.Read(b, 0, 102400);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 下载Json文件
        /// </summary>
        /// <param name="fileNamePath">包含文件名的全路径</param>
        public void SaveJsonAs(string fileNamePath)
        {
            Encoding encode = Encoding.UTF8;

            using (Stream s = _Response.GetResponseStream())
            {
                //判断目录是否存在，如果不存在则新建
                string path = Path.GetDirectoryName(fileNamePath);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // Encoding.UTF8 makes the StreamWriter write a byte order mark before the text.
                using (var sw = new StreamWriter(File.Create(fileNamePath), encode))
                {
                    using (var br = new StreamReader(s, encode))
                    {
                        // The whole body is held in memory as one string before being written.
                        sw.Write(br.ReadToEnd());
                    }
                }
            }
        }

        #endregion

        #region 接口方法

        /// <summary>
        /// 实现Dispose方法
        /// </summary>
        public void Dispose()
        {
            //Close the request
            _Response.Close();
            // Aborting after closing the response releases the connection held by the request.
            _Request.Abort();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// 解压zip文件到临时目录
        /// </summary>
        /// <param name="zipFilePath">包含文件名的全路径</param>
        /// <param name="targetDir">解压目标文件夹</param>
        private static string GetZipFile(string zipFilePath, string targetDir)
        {
            //先判断目标文件夹是否存在，如果不存在，先建立临时目录	
            if (!Directory.Exists(targetDir))
            {
                Directory.CreateDirectory(targetDir);
            }
            // Stays empty unless an entry with an .apk extension passes the path check.
            string workfile = string.Empty;
            // Matches an extension that is exactly ".apk" in any letter case, so ".apk.bak" or
            // ".apks" do not match.
            var reg = new Regex(@"^\.(apk)$", RegexOptions.IgnoreCase);
            try
            {
                //重复解压覆盖目标文件
                using (ZipFile unzip = ZipFile.Read(zipFilePath))
                {
                    foreach (ZipEntry e in unzip)
                    {
                        string ext = Path.GetExtension(e.FileName);

                        try
                        {
                            // Entries such as "../x.apk" or rooted paths resolve outside targetDir
                            // and are logged and skipped instead of extracted.
                            if (!IsInsideDirectory(targetDir, e.FileName))
                            {
                                TestLog.WriteLogAndRow("Skipped zip entry outside target folder: " + e.FileName, "DownLoadMedia", "GetZipFile");
                                continue;
                            }

                            if (reg.IsMatch(ext))
                            {
                                // If the archive holds several .apk entries, the last one seen is
                                // returned.
                                workfile = Path.Combine(targetDir, e.FileName);
                            }

                            e.Extract(targetDir, ExtractExistingFileAction.OverwriteSilently);
                        }
                        catch (Exception ex)
                        {
                            // A failing entry is logged and the loop moves on, so one bad entry
                            // does not stop the rest being extracted.
                            TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace, "DownLoadMedia", "GetZipFile");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures reading the archive are logged rather than thrown, and the method
                // returns whatever path was found so far.
                TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace, "DownLoadMedia", "GetZipFile");
            }
            return workfile;
        }

        /// <summary>
        /// 判断条目解压后的路径是否位于目标文件夹内
        /// </summary>
        /// <param name="baseDir">目标文件夹</param>
        /// <param name="entryName">压缩条目名</param>
        private static bool IsInsideDirectory(string baseDir, string entryName)
        {
            string root = Path.GetFullPath(baseDir);
            // The trailing separator keeps "C:\out" from prefix-matching "C:\outside\a.txt", since
            // the root becomes "C:\out\".
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            // GetFullPath resolves ".." segments, so "C:\out\" plus "..\a.txt" becomes "C:\a.txt"
            // and fails the prefix test.
            string full = Path.GetFullPath(Path.Combine(root, entryName));
            // The comparison ignores case, matching case-insensitive file systems.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 获得远程文件流
        /// </summary>
        /// <param name="url">资源文件的下载路径</param>
        private void GetFileStream(string url)
        {
            try
            {
                // A URL whose scheme does not produce an HttpWebRequest leaves null here, and the
                // next line's exception is wrapped by the catch below.
                _Request = WebRequest.Create(url) as HttpWebRequest;
                _Request.Timeout = 3600000;
                // A null proxy makes the request connect directly and skip any configured proxy.
                _Request.Proxy = null;
                // GetResponse throws WebException for error status codes as well as for connection
                // failures.
                _Response = _Request.GetResponse();
            }
            catch (Exception ex)
            {
                // Every failure is rethrown with the same message, keeping the original exception
                // as the inner exception.
                throw new CloudProxyException("连接到文件服务器失败!", ex);
            }
        }

        #endregion
    }
}
