using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using System.Diagnostics;
using System.Xml;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;

namespace WelneZo
{
    /// <summary>
    /// 用于操作PowerPoint文件的类，包括2007以上的文件操作
    /// </summary>
    public static class OpenXmlPowerPoint
    {
        #region -- 对演示文稿文件的复制与重新发布操作 --

        /// <summary>
        /// 复制并替换对演示文稿中的资源超链接引用的演示文稿文件
        /// </summary>
        /// <param name="sourcePath">演示文稿的源路径</param>
        /// <param name="targetPath">演示文稿的目标路径</param>
        /// <param name="isConvertPath">是否转换超链接为绝对路径</param>
        /// <param name="referPath">引用的演示文稿文件存储的参考目录</param>
        /// <param name="isLinkFileUseSName">是否使用随机文件名(使用文件名是为了直接打开文件查看)</param>
        /// <returns>成功返回true失败返回false</returns>
        public static bool CopyPPTFile(string sourcePath, string targetPath, bool isConvertPath = false, string referPath = null, bool isLinkFileUseSName = true)
        {
            // Produces a copy of a presentation whose local file links point at copies of the
            // linked files placed beside the target, resolving relative links against the source
            // file's own folder. Flow: copy or convert into a temporary PPTX, read every slide
            // link, copy each linked local file into the reference folder, rewrite the matching
            // Target attributes in the slide rels files, then zip the package to targetPath. A
            // missing source returns false at once.
            if (!File.Exists(sourcePath))
            {
                return false;
            }
            // Only PPTX output with isConvertPath set gets link rewriting; a .ppt target, compared
            // case-insensitively, or isConvertPath false is a plain file copy whose result is
            // returned directly.
            if (Path.GetExtension(targetPath).ToLower() == ".ppt" || !isConvertPath) //批量转出成PPTX时会过程额外的计算
            {
                return CopyFile(sourcePath, targetPath);
            }

            //为了解决创建的PPTX文件和原始文件所在的位置不是同一目录的情况，需要先将文件副本保存到临时目录，然后处理其中的资源路径，再复制到指定位置
            string topTempDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "traceclass");
            // The temporary package gets a fresh GUID name with the target's extension, so
            // concurrent calls do not collide. Temp is appended to the traceclass path with no
            // separator, so the file lands in a sibling folder whose name begins with
            // traceclassTemp, not inside traceclass itself.
            string curTempPptPath = string.Format("{0}Temp\\PPtxPackages\\{1}{2}", topTempDir, Guid.NewGuid().ToString("N"), Path.GetExtension(targetPath));
            // A .pptx source is copied byte for byte. Anything else is saved in Open XML form
            // through PowerPoint COM, because the SDK reader and the ZIP extraction below only
            // understand the PPTX package.
            if (Path.GetExtension(sourcePath).ToLower() == ".pptx")
            {
                CopyFile(sourcePath, curTempPptPath);
            }
            else
            {
                SaveAsPptInOpenXmlStandard(sourcePath, curTempPptPath);
            }

            // Both CopyFile and SaveAsPptInOpenXmlStandard log and return false instead of
            // throwing, so this existence check is what decides whether to go on.
            if (!File.Exists(curTempPptPath))
            {
                return false;
            }

            // errorNums receives the numbers of slides whose hyperlinks could not be read; a
            // non-empty list later forces the unpack and repack path and switches on XML repair of
            // the slide files.
            List<string> errorNums = new List<string>();
            // Keys have the form slideNumber:relationshipId, for example 3:rId2 for a link in
            // slide3.xml; values are the relationship URIs as stored in the package.
            Dictionary<string, string> dic = GetAllExternalHyperlinksInPresentation(curTempPptPath, errorNums);
            Dictionary<string, string> dicPath = new Dictionary<string, string>();
            foreach (string key in dic.Keys)
            {
                dicPath.Add(key, GetAbsolutePath(dic[key], sourcePath)); //转为绝对路径便于访问
            }
            // Without a reference folder the default is the target's base name plus .files, so
            // target D:\out\lesson.pptx gives lesson.files.
            if (string.IsNullOrEmpty(referPath))
            {
                referPath = string.Format("{0}.files", Path.GetFileNameWithoutExtension(targetPath));
            }
            string absoluteDir = GetAbsolutePath(referPath, targetPath);
            if (absoluteDir.IndexOf("file:///") == 0) //正规化路径
            {
                absoluteDir = absoluteDir.Substring("file:///".Length);
            }
            // i counts resources actually copied. It numbers the copies when readable names are
            // used and decides below whether any rels file has to be rewritten at all.
            int i = 0;
            Dictionary<string, string> dicRPaths = new Dictionary<string, string>();
            foreach (string key in dicPath.Keys)
            {
                string linkedFile = dicPath[key];
                if (linkedFile.IndexOf("file:///") == 0) //正规化路径
                {
                    linkedFile = linkedFile.Substring("file:///".Length);
                    linkedFile = WebUtilityEx.UrlDecode(linkedFile);
                    // When the resolved path does not exist, the bare file name is tried in the
                    // source file's folder, so a linked file sitting beside the presentation is
                    // still found when its recorded folder is gone.
                    if (!File.Exists(linkedFile))
                    {
                        linkedFile = string.Format("{0}\\{1}", Path.GetDirectoryName(sourcePath), Path.GetFileName(linkedFile));
                    }
                    if (File.Exists(linkedFile))
                    {
                        try
                        {
                            string copyPath = string.Empty;
                            // With isLinkFileUseSName the copy gets a GUID name with the
                            // lower-cased extension; otherwise it keeps its file name behind a
                            // two-digit counter, so the first copied report.doc becomes
                            // 01.report.doc. The counter uses i, so only successful copies advance
                            // it.
                            if (isLinkFileUseSName)
                            {
                                copyPath = string.Format("{0}\\{1}{2}", absoluteDir, Guid.NewGuid().ToString("N"), Path.GetExtension(linkedFile).ToLower());
                            }
                            else
                            {
                                copyPath = string.Format("{0}\\{1}.{2}", absoluteDir, (i + 1).ToString().PadLeft(2, '0'), Path.GetFileName(linkedFile));
                            }
                            // The reference folder is created on first use and existing copies are
                            // overwritten, so repeating the call refreshes them. The stored value
                            // is the copy's path relative to the target, e.g.
                            // lesson.files/01.report.doc.
                            Directory.CreateDirectory(Path.GetDirectoryName(copyPath));
                            File.Copy(linkedFile, copyPath, true);
                            dicRPaths.Add(key, GetRelativePath(copyPath, targetPath));
                            i++;
                        }
                        catch (Exception ex)
                        {
                            // A failed copy is logged and its key is left out of dicRPaths, so
                            // that link's Target is not touched later; i is not incremented
                            // either.
                            TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace,
                                                                        "复制文件到指定的目录", "95：" + "public static bool CopyPPTFile(string sourcePath, string targetPath, bool isConvertPath = false, string referPath = null)",
                                                                        false, false);
                        }
                    }
                }
                else
                {
                    dicRPaths.Add(key, dicPath[key]);
                }
            }
            // When nothing was copied and every slide was read without error, the package needs no
            // edits: the temporary file is copied to the target and deleted, a failed delete being
            // ignored, and the copy's result is returned.
            if (i <= 0 && errorNums.Count <= 0)
            {
                bool res = CopyFile(curTempPptPath, targetPath);
                try
                {
                    File.Delete(curTempPptPath);
                }
                catch
                { ;}
                return res;
            }

            //替换引用关系
            string xDir = string.Format("{0}\\{1}", Path.GetDirectoryName(curTempPptPath), Path.GetFileNameWithoutExtension(curTempPptPath));
            UnPackagePptx(curTempPptPath, xDir);
            if (i > 0)
            {
                // Each slide rels file is visited; the slide number comes from its name,
                // slide3.xml.rels giving 3, which is matched against the first half of every
                // dictionary key.
                string[] arrSlideXrFiles = Directory.GetFiles(string.Format("{0}\\ppt\\slides\\_rels", xDir), "*.xml.rels");
                foreach (string curXrFile in arrSlideXrFiles)
                {
                    string snum = Path.GetFileName(curXrFile).Replace(".xml.rels", string.Empty).Replace("slide", string.Empty);
                    Dictionary<string, string> dicXrPath = new Dictionary<string, string>(); //每个文件需要替换的路径
                    //dictionary key=文件名:rIndex_rIndexID;val=目标文件绝对路径
                    foreach (string key in dicRPaths.Keys)
                    {
                        // Splitting slideNumber:relationshipId on the colon yields the slide
                        // number and the relationship Id; only entries of the current slide go
                        // into dicXrPath, keyed by Id.
                        string[] arrs = key.Split(':');
                        if (arrs[0] == snum)
                        {
                            dicXrPath.Add(arrs[1], dicRPaths[key]);
                        }
                    }
                    if (dicXrPath.Keys.Count > 0)
                    {
                        // XmlResolver is null, so no external DTD or entity is fetched while
                        // loading. Every Relationship child whose Id has a new path gets its
                        // Target replaced.
                        XmlDocument xmldoc = new XmlDocument() { XmlResolver = null };
                        xmldoc.Load(curXrFile);
                        foreach (XmlNode xn in xmldoc.DocumentElement.ChildNodes)
                        {
                            if (xn.Name == "Relationship")
                            {
                                string rid = xn.Attributes["Id"].Value;
                                if (dicXrPath.ContainsKey(rid))
                                {
                                    // The new path is trimmed and its spaces written as %20, e.g.
                                    // lesson.files/01.my file.doc becomes
                                    // lesson.files/01.my%20file.doc.
                                    dicXrPath[rid] = dicXrPath[rid].Trim().Replace(" ", "%20"); //保存时自动编码
                                    xn.Attributes["Target"].Value = dicXrPath[rid];
                                }
                            }
                        }
                        // The rewritten rels file is saved indented and without a byte order mark;
                        // closing the writer flushes and releases the file before the folder is
                        // zipped.
                        XmlWriterSettings settings = new XmlWriterSettings();
                        settings.Indent = true;
                        settings.Encoding = new UTF8Encoding(false); //必须指定编码，否则PP2007无法打开文件
                        XmlWriter wr = XmlWriter.Create(curXrFile, settings);
                        xmldoc.Save(wr);
                        wr.Close();
                    }
                }
            }
            // The extracted folder is zipped straight to targetPath; repair of the slide XML runs
            // only when errorNums is non-empty.
            bool packed = PackagePptx(targetPath, xDir, (errorNums.Count > 0)); //确保保存最终的文件
            try
            {
                // The temporary file and folder are removed in separate try blocks, so a failure
                // on one does not stop the other; the method's result is the packing result alone.
                File.Delete(curTempPptPath);
            }
            catch
            { ;}
            try
            {
                Directory.Delete(xDir, true);
            }
            catch
            { ;}
            return packed;
        }
        /// <summary>
        /// 复制并替换对演示文稿中的资源超链接引用的演示文稿文件,注意前两个参数相同时不会复制文件资源
        /// </summary>
        /// <param name="sourcePath">演示文稿的源路径</param>
        /// <param name="targetPath">演示文稿的目标路径</param>
        /// <param name="citationPath">超链接引用的演示文稿的路径</param>
        /// <param name="isConvertPath">是否转换超链接为绝对路径</param>
        /// <param name="referPath">引用的演示文稿文件存储的参考目录</param>
        /// <param name="isLinkFileUseSName">是否使用随机文件名(使用文件名是为了直接打开文件查看)</param>
        /// <param name="isUseAbsolutePath">是否使用资源文件的绝对路径(如果使用绝对路径还会把资源文件放在固定位置)</param>
        /// <returns>成功返回true失败返回false</returns>
        public static bool CopyPPTFile(string sourcePath, string targetPath, string citationPath, bool isConvertPath = false, string referPath = null, bool isLinkFileUseSName = true, bool isUseAbsolutePath = true)
        {
            // Same flow as the overload above, with three differences. Relative links resolve
            // against citationPath instead of sourcePath. A missing linked file is also looked for
            // inside referPath next to citationPath. With isUseAbsolutePath the copies are
            // duplicated into a fixed ProgramData folder and linked by absolute file URI.
            if (!File.Exists(sourcePath))
            {
                return false;
            }
            // A .ppt target or isConvertPath false is again a plain copy of the source.
            if (Path.GetExtension(targetPath).ToLower() == ".ppt" || !isConvertPath) //批量转出成PPTX时会过程额外的计算
            {
                return CopyFile(sourcePath, targetPath);
            }
            //为了解决创建的PPTX文件和原始文件所在的位置不是同一目录的情况，需要先将文件副本保存到临时目录，然后处理其中的资源路径，再复制到指定位置
            string topTempDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "traceclass");
            // The temporary package goes to the same traceclassTemp\PPtxPackages location as in
            // the first overload, under a new GUID name.
            string curTempPptPath = string.Format("{0}Temp\\PPtxPackages\\{1}{2}", topTempDir, Guid.NewGuid().ToString("N"), Path.GetExtension(targetPath));
            if (Path.GetExtension(sourcePath).ToLower() == ".pptx")
            {
                CopyFile(sourcePath, curTempPptPath);
            }
            else
            {
                SaveAsPptInOpenXmlStandard(sourcePath, curTempPptPath);
            }

            if (!File.Exists(curTempPptPath))
            {
                return false;
            }
            #region 测试得到相对与绝对路径
            // specCopyToDir is WelneZo\PPTResourceFiles under the common application data folder;
            // it is created up front even when no link gets copied later.
            string localAppDataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string specCopyToDir = string.Format("{0}\\WelneZo\\PPTResourceFiles", localAppDataDir);
            Directory.CreateDirectory(specCopyToDir);
            List<string> errorNums = new List<string>();
            Dictionary<string, string> dic = GetAllExternalHyperlinksInPresentation(curTempPptPath, errorNums);
            Dictionary<string, string> dicPath = new Dictionary<string, string>();
            foreach (string key in dic.Keys)
            {
                // Relative targets resolve against citationPath rather than sourcePath, so links
                // read from one file are interpreted relative to another location.
                dicPath.Add(key, GetAbsolutePath(dic[key], citationPath)); //转为绝对路径便于访问
            }
            if (string.IsNullOrEmpty(referPath))
            {
                referPath = string.Format("{0}.files", Path.GetFileNameWithoutExtension(targetPath));
            }
            string absoluteDir = GetAbsolutePath(referPath, targetPath);
            if (absoluteDir.IndexOf("file:///") == 0) //正规化路径
            {
                absoluteDir = absoluteDir.Substring("file:///".Length);
            }
            string absoluteDir2 = GetAbsolutePath(referPath, specCopyToDir + "\\Test.pptx");
            if (absoluteDir2.IndexOf("file:///") == 0) //正规化路径
            {
                absoluteDir2 = absoluteDir2.Substring("file:///".Length);
            }
            // i counts successful copies, as in the first overload, and drives both the numbering
            // and the decision to rewrite rels files.
            int i = 0;
            Dictionary<string, string> dicRPaths = new Dictionary<string, string>();
            foreach (string key in dicPath.Keys)
            {
                string linkedFile = dicPath[key];
                if (linkedFile.IndexOf("file:///") == 0) //正规化路径
                {
                    linkedFile = linkedFile.Substring("file:///".Length);
                    linkedFile = WebUtilityEx.UrlDecode(linkedFile);
                    // Lookup order for a linked file: the resolved path, then the bare name in
                    // citationPath's folder, then the bare name inside citationPath's folder plus
                    // referPath, e.g. D:\c\lesson.files\report.doc.
                    if (!File.Exists(linkedFile))
                    {
                        linkedFile = string.Format("{0}\\{1}", Path.GetDirectoryName(citationPath), Path.GetFileName(linkedFile));
                    }
                    if (!File.Exists(linkedFile))
                    {
                        linkedFile = string.Format("{0}\\{1}\\{2}", Path.GetDirectoryName(citationPath), referPath, Path.GetFileName(linkedFile));
                    }
                    if (File.Exists(linkedFile))
                    {
                        try
                        {
                            string lsFileName = Path.GetFileName(linkedFile);
                            string copyPath = string.Empty;
                            // GUID naming keeps only the extension; otherwise the original name is
                            // cleaned and given a two-digit counter, so copying an already
                            // numbered file does not stack prefixes.
                            if (isLinkFileUseSName)
                            {
                                copyPath = string.Format("{0}\\{1}{2}", absoluteDir, Guid.NewGuid().ToString("N"), Path.GetExtension(lsFileName).ToLower());
                            }
                            else
                            {
                                //处理演示文稿关联文件命名混淆的情况
                                for (int j = 0; j < 250; j++) //多处理.插值，但是不能无限去处理
                                {
                                    // Doubled dots are collapsed, at most 250 passes, so
                                    // report..doc ends as report.doc; the cap bounds the loop.
                                    if (lsFileName.IndexOf("..") < 0)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        lsFileName = lsFileName.Replace("..", ".");
                                    }
                                }
                                while(true)
                                {
                                    // Leading all-digit segments are stripped while the name has
                                    // more than two dot-separated parts. Trace: 03.04.report.doc
                                    // becomes 04.report.doc, then report.doc, and stops at two
                                    // parts; a two-part name such as 01.doc is kept even though 01
                                    // is numeric.
                                    string[] lsArrs = lsFileName.Split('.');
                                    if(lsArrs ==null || lsArrs.Length<=2)
                                    {
                                        break;
                                    }
                                    if(Regex.IsMatch(lsArrs[0], @"^\d{1,}$"))
                                    {
                                        lsFileName = lsFileName.Substring(lsFileName.IndexOf(".") + 1);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                // The cleaned name gets the counter: the first copy of report.doc
                                // is saved as 01.report.doc in absoluteDir.
                                copyPath = string.Format("{0}\\{1}.{2}", absoluteDir, (i + 1).ToString().PadLeft(2, '0'), lsFileName);
                            }
                            Directory.CreateDirectory(Path.GetDirectoryName(copyPath));
                            File.Copy(linkedFile, copyPath, true);
                            //这是一个关键提示，需要复制到独立的目录中，使得所有课件都只需要取目击目录下面的绝对路径即可，问题是考虑到是否比较容易看到资源文件，
                            //是否能够直接查看呢，如果直接复制到了预定好的目录，则所有点击得到的都应该是绝对路径，这样我们可以使用#的办法来对关联链接自动的去确定文件的名字，源文件名字还是s前缀，课件则是连续数字和.分割加上源文件名字还是保留真实文件名，绝对路径给出之后会自动去跳转固定目录的文件达到一致效果
                            if (isUseAbsolutePath)
                            {
                                Directory.CreateDirectory(absoluteDir2);
                                string absoluteCopyPath = string.Format("{0}\\{1}", absoluteDir2, Path.GetFileName(copyPath));
                                File.Copy(copyPath, absoluteCopyPath, true);
                                dicRPaths.Add(key, GetAbsolutePath(Path.GetFileName(absoluteCopyPath), absoluteCopyPath));
                            }
                            else
                            {
                                dicRPaths.Add(key, GetRelativePath(copyPath, targetPath));
                            }

                            i++;
                        }
                        catch (Exception ex)
                        {
                            // A failed copy is logged and the link stays out of dicRPaths, leaving
                            // its Target as it was.
                            TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace,
                                                                        "复制文件到指定的目录", "95：" + "public static bool CopyPPTFile(string sourcePath, string targetPath, bool isConvertPath = false, string referPath = null)",
                                                                        false, false);
                        }
                    }
                }
                else
                {
                    // Non-file links are carried over unchanged.
                    dicRPaths.Add(key, dicPath[key]);
                }
            }
            // Same early exit as the first overload: no copies and no unreadable slides means a
            // plain copy of the temporary file, which is then deleted.
            if (i <= 0 && errorNums.Count <= 0)
            {
                bool res = CopyFile(curTempPptPath, targetPath);
                try
                {
                    File.Delete(curTempPptPath);
                }
                catch
                { ;}
                return res;
            }

            //替换引用关系
            string xDir = string.Format("{0}\\{1}", Path.GetDirectoryName(curTempPptPath), Path.GetFileNameWithoutExtension(curTempPptPath));
            // Extraction and rels rewriting match the first overload: keys are split on the colon
            // per slide and Targets replaced by relationship Id.
            UnPackagePptx(curTempPptPath, xDir);
            if (i > 0)
            {
                string[] arrSlideXrFiles = Directory.GetFiles(string.Format("{0}\\ppt\\slides\\_rels", xDir), "*.xml.rels");
                foreach (string curXrFile in arrSlideXrFiles)
                {
                    string snum = Path.GetFileName(curXrFile).Replace(".xml.rels", string.Empty).Replace("slide", string.Empty);
                    Dictionary<string, string> dicXrPath = new Dictionary<string, string>(); //每个文件需要替换的路径
                    //dictionary key=文件名:rIndex_rIndexID;val=目标文件绝对路径
                    foreach (string key in dicRPaths.Keys)
                    {
                        string[] arrs = key.Split(':');
                        if (arrs[0] == snum)
                        {
                            dicXrPath.Add(arrs[1], dicRPaths[key]);
                        }
                    }
                    if (dicXrPath.Keys.Count > 0)
                    {
                        XmlDocument xmldoc = new XmlDocument() { XmlResolver = null };
                        xmldoc.Load(curXrFile);
                        foreach (XmlNode xn in xmldoc.DocumentElement.ChildNodes)
                        {
                            if (xn.Name == "Relationship")
                            {
                                string rid = xn.Attributes["Id"].Value;
                                if (dicXrPath.ContainsKey(rid))
                                {
                                    // Spaces in the new Target, relative or absolute, are written
                                    // as %20 after trimming.
                                    dicXrPath[rid] = dicXrPath[rid].Trim().Replace(" ", "%20"); //保存时自动编码
                                    xn.Attributes["Target"].Value = dicXrPath[rid];
                                }
                            }
                        }
                        XmlWriterSettings settings = new XmlWriterSettings();
                        settings.Indent = true;
                        settings.Encoding = new UTF8Encoding(false); //必须指定编码，否则PP2007无法打开文件
                        XmlWriter wr = XmlWriter.Create(curXrFile, settings);
                        xmldoc.Save(wr);
                        wr.Close();
                    }
                }
            }
            // The packing result is returned; temporary file and folder removal errors are
            // ignored.
            bool packed = PackagePptx(targetPath, xDir, (errorNums.Count > 0)); //确保保存最终的文件
            try
            {
                File.Delete(curTempPptPath);
            }
            catch
            { ;}
            try
            {
                Directory.Delete(xDir, true);
            }
            catch
            { ;}
            return packed;
            #endregion
        }
        /// <summary>
        /// 获取目标文件相对与参考文件的相对路径(只用于LocalFile类型的路径)
        /// </summary>
        /// <param name="sourcePath">需要得到相对路径的目标(源)文件</param>
        /// <param name="basePath">参考(保存时使用的参考目录对应的)文件</param>
        /// <returns>存储目标文件相对与参考文件的相对路径</returns>
        public static string GetRelativePath(string sourcePath, string basePath)
        {
            // Builds a forward-slash path from basePath's folder to sourcePath by comparing
            // backslash segments case-insensitively. Paths on different roots cannot be related,
            // so sourcePath is returned as given.
            if (Path.GetPathRoot(sourcePath).ToLower() != Path.GetPathRoot(basePath).ToLower())
            {
                //保证必须在同一驱动器上才能构建相对文件路径
                return sourcePath;
            }
            #region
            // Both paths are normalized first, so forward slashes and doubled or trailing
            // separators do not create empty segments that would break the segment comparison.
            string temp1 = GetCompactPath(basePath);
            string[] arr1 = temp1.Split('\\');
            string temp2 = GetCompactPath(sourcePath);
            string[] arr2 = temp2.Split('\\');
            int count = arr1.Length < arr2.Length ? arr1.Length : arr2.Length;
            int x = 0;
            // x counts the leading segments both paths share, compared without case.
            for (int i = 0; i < count; i++)
            {
                if (arr1[i].ToLower() != arr2[i].ToLower())
                {
                    break;
                }
                x++;
            }
            string returnPath = string.Empty;
            // When everything but basePath's file name is shared, sourcePath lies in or below the
            // base folder and only its remaining segments are kept: base D:\out\a.pptx and source
            // D:\out\a.files\x.doc give x = 2 and the result a.files/x.doc.
            if (x == arr1.Length - 1)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = count - 1; i < arr2.Length; i++)
                {
                    sb.Append(string.Format("{0}\\", arr2[i]));
                }
                returnPath = sb.ToString().TrimEnd('\\').Replace("\\", "/");
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                // Otherwise one ../ is written per unshared folder of the base, not counting its
                // file name: base D:\out\sub\a.pptx and source D:\res\x.doc share only D:, so x =
                // 1, two ../ are written and the result is ../../res/x.doc.
                for (int i = 0; i < arr1.Length - x - 1; i++)
                {
                    sb.Append("../");
                }
                for (int i = x; i < arr2.Length; i++)
                {
                    sb.Append(string.Format("{0}\\", arr2[i]));
                }
                returnPath = sb.ToString().TrimEnd('\\').Replace("\\", "/");
            }
            return returnPath;
            #endregion
        }
        /// <summary>
        /// 获取文本指定行和列的字符
        /// </summary>
        /// <param name="value">字符列表</param>
        /// <param name="lineNumber">行号,从1开始</param>
        /// <param name="linePosition">列号,从1开始</param>
        /// <returns></returns>
        public static string GetChar(string value, int lineNumber, int linePosition)
        {
            string result = null;
            byte[] bbb = System.Text.Encoding.UTF8.GetBytes(value);
            using (MemoryStream stream = new MemoryStream())//内存流用于读字符串
            {
                stream.Write(bbb, 0, bbb.Length);
                stream.Position = 0;
                using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                {
                    int number = 1;
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (number++ == lineNumber)
                        {
                            if (line.Length >= linePosition)
                            {
                                result = line[linePosition - 1].ToString();
                            }
                            break;
                        }
                    }
                }

            }
            return result;
        }
        /// <summary>
        /// 获取指定路径较为紧凑的路径(只用于本地文件路径)
        /// </summary>
        /// <param name="filePath">文件路径(目录或文件)</param>
        /// <returns>紧凑的路径，不符合系统标准的路径都会被转换为标准的路径</returns>
        private static string GetCompactPath(string filePath)
        {
            #region
            // Turns forward slashes into backslashes, drops blank segments and rejoins with single
            // backslashes and no separator at either end: /D:/out//a.pptx/ becomes D:\out\a.pptx.
            // A UNC prefix \\server loses its leading backslashes the same way.
            filePath = filePath.Replace("/", "\\");
            string temp = filePath.Trim('\\');
            string[] arrs = temp.Split('\\');
            StringBuilder sb = new StringBuilder();
            foreach (string part in arrs)
            {
                if (!string.IsNullOrEmpty(part.Trim()))
                {
                    sb.Append(string.Format("{0}\\", part));
                }
            }
            return sb.ToString().Trim('\\');
            #endregion
        }
        /// <summary>
        /// 获取指定的PPT文件对应的PPT附件文件(仅PPTX文件)
        /// </summary>
        /// <param name="pptPath">PPT文件的绝对路径</param>
        /// <returns>PPT附件文件的全路径列表</returns>
        public static string[] GetPptSyFiles(string pptPath)
        {
            // Returns the files directly inside the presentation's companion folder,
            // D:\c\lesson.pptx mapping to D:\c\lesson.files. Subfolders are not searched; an empty
            // path, a missing presentation or a missing folder give null.
            if (string.IsNullOrEmpty(pptPath) || (!string.IsNullOrEmpty(pptPath) && !File.Exists(pptPath)))
            {
                return null;
            }
            string xDirName = string.Format("{0}\\{1}.files", Path.GetDirectoryName(pptPath), Path.GetFileNameWithoutExtension(pptPath));
            if (Directory.Exists(xDirName))
            {
                return Directory.GetFiles(xDirName);
            }
            return null;
        }
        /// <summary>
        /// 得到postname".files" of ppt infile.
        /// 根据指定的PPT文件获取对应的PPT附件目录(仅PPTX文件)
        /// </summary>
        /// <param name="isAbsolutelyPath">是否返回绝对路径</param>
        /// <param name="pptPath">PPT文件的绝对路径</param>
        /// <returns>PPT附件目录的全路径</returns>
        public static string GetPptSyDefaultDir(string pptPath, bool isAbsolutelyPath = false)
        {
            // Gives the companion folder either as a full path beside the file or as the bare name
            // lesson.files; an empty or missing path yields an empty string rather than null.
            if (string.IsNullOrEmpty(pptPath) || (!string.IsNullOrEmpty(pptPath) && !File.Exists(pptPath)))
            {
                return string.Empty;
            }
            if (isAbsolutelyPath)
            {
                return string.Format("{0}\\{1}.files", Path.GetDirectoryName(pptPath), Path.GetFileNameWithoutExtension(pptPath));
            }
            return string.Format("{0}.files", Path.GetFileNameWithoutExtension(pptPath));
        }
        #endregion

        #region -- 对演示文稿的所有外部超链接的获取操作 --

        /// <summary>
        /// 得到指定的演示文稿中的所有超链接
        /// </summary>
        /// <param name="fileName">演示文稿的名字</param>
        /// <param name="errorNums">处理有问题返回出错的编号</param>
        /// <returns>超链接列表，key是幻灯片编号_超链接编号,value是链接的完整路径</returns>
        public static Dictionary<string, string> GetAllExternalHyperlinksInPresentation(string fileName, List<string> errorNums)
        {
            // Collects link targets from every slide: first HyperlinkType elements (click and
            // hover links) matched to the slide's hyperlink relationships by Id, then the slide's
            // other external relationships. The first value stored for a key wins. A failure to
            // open the package is logged and an empty or partial dictionary is returned, not null.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                // The package is opened read-only; nothing here changes it.
                using (PresentationDocument document = PresentationDocument.Open(fileName, false))
                {
                    foreach (SlidePart slidePart in document.PresentationPart.SlideParts)
                    {
                        // The slide number comes from the part URI, /ppt/slides/slide3.xml giving
                        // 3, so keys line up with the slideN.xml.rels file names the callers
                        // rewrite.
                        string snum = Path.GetFileNameWithoutExtension(slidePart.Uri.ToString()).Replace("slide", string.Empty);
                        IEnumerable<DocumentFormat.OpenXml.Drawing.HyperlinkType> hyperlinks = null;
                        try
                        {
                            hyperlinks = slidePart.Slide.Descendants<DocumentFormat.OpenXml.Drawing.HyperlinkType>();
                            foreach (DocumentFormat.OpenXml.Drawing.HyperlinkType hl in hyperlinks)
                            {
                                // Each hyperlink element is compared with every hyperlink
                                // relationship of the slide; on a matching Id the relationship Uri
                                // is stored as text under slideNumber:Id.
                                foreach (HyperlinkRelationship rl in slidePart.HyperlinkRelationships)
                                {
                                    if (rl.Id.Equals((string)hl.Id) && !dic.ContainsKey(string.Format("{0}:{1}", snum, hl.Id)))
                                    {
                                        dic.Add(string.Format("{0}:{1}", snum, hl.Id), rl.Uri.ToString());
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // A slide whose hyperlinks cannot be enumerated is recorded by number
                            // and still has its external relationships read. A null errorNums is
                            // replaced by a new local list, so the caller does not receive the
                            // numbers in that case.
                            if (errorNums == null)
                            {
                                errorNums = new List<string>();
                            }
                            errorNums.Add(snum);
                        }

                        // External relationships, which the SDK keeps apart from hyperlink
                        // relationships, such as links to outside media files, are added unless
                        // the same key already exists.
                        foreach (ExternalRelationship hl in slidePart.ExternalRelationships)
                        {
                            if (!dic.ContainsKey(string.Format("{0}:{1}", snum, hl.Id)))
                            {
                                dic.Add(string.Format("{0}:{1}", snum, hl.Id), hl.Uri.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace,
                                                            "获取指定演示文稿中的所有超链接信息", "225：" + "public static Dictionary<string, string> GetAllExternalHyperlinksInPresentation(string fileName)",
                                                            false, false);
            }
            return dic;
        }

        #endregion

        #region -- 对演示文稿的打包与解压缩操作 --

        /// <summary>
        /// 将目录下的文件打存为演示文稿文件(这种方式解压缩文件ppt2007无法处理,最可靠的还是ZIP文件,需要按创建时的顺序进行压缩和解压缩,这是一个隐含的严重附加条件)
        /// </summary>
        /// <param name="fileName">需要存储的文件名</param>
        /// <param name="packagesPath">需要打包的文件所在的目录</param>
        /// <param name="isCheckRepair">是否检查打包的所有XML文件</param>
        /// <returns>成功返回true失败返回false</returns>
        public static bool PackagePptx(string fileName, string packagesPath, bool isCheckRepair = false)
        {
            // Zips every file under packagesPath, subfolders included, into fileName, storing each
            // file under its folder relative to packagesPath; an empty folder returns false
            // without writing anything. The file list is taken before repair, which rewrites files
            // in place under the same names.
            string[] files = Directory.GetFiles(packagesPath, "*", SearchOption.AllDirectories);
            if (isCheckRepair)
            {
                // With isCheckRepair every .xml under ppt\slides, subfolders included, passes
                // through CheckAndRepairXMLFile before zipping; its result is not used.
                string[] slidefiles = Directory.GetFiles(string.Format("{0}\\ppt\\slides", packagesPath), "*.xml", SearchOption.AllDirectories);
                if (slidefiles != null)
                {
                    foreach (string sf in slidefiles)
                    {
                        CheckAndRepairXMLFile(sf);
                    }
                }
            }
            if (files.Length > 0)
            {
                // Entry names are encoded as UTF-8 so non-ASCII file names survive in the archive.
                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(System.Text.Encoding.UTF8))
                {
                    foreach (string file in files)
                    {
                        // The archive folder is the file's directory minus the packagesPath
                        // prefix, with forward slashes: for packagesPath C:\t\x,
                        // C:\t\x\ppt\slides\slide1.xml goes to ppt/slides and [Content_Types].xml
                        // to the root. packagesPath is expected without a trailing backslash,
                        // since root files' directory must be at least as long as it.
                        int len = packagesPath.Length;
                        string xDir = Path.GetDirectoryName(file).Substring(len).Replace("\\", "/").Trim('/');
                        zip.AddFile(file, xDir);
                    }
                    zip.Save(fileName);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 检查和修复存储XML文件,确保每个XML文件都能正常打开,有时候导出的文件包含错乱的站位编码字节序列,那么会在某一行造成错误
        /// </summary>
        /// <param name="xmlPath"></param>
        public static bool? CheckAndRepairXMLFile(string xmlPath)
        {
            // Loads the XML in a loop. On each XmlException the character at the reported line and
            // column is looked up in a text copy; if it is U+FFFD or not a legal XML character,
            // every occurrence is deleted, the text is saved as UTF-8 and loading is retried.
            // Returns true once loading succeeds and null when the file is missing, the character
            // cannot be found or is legal, or another exception occurs; it never returns false.
            if (!File.Exists(xmlPath))
            {
                return null;
            }
            // The text is read once; each pass edits this copy and overwrites the file, removing
            // one more distinct bad character per pass.
            string xText = ReaderText(xmlPath, System.Text.Encoding.UTF8);
            while (true)
            {
                try
                {
                    XmlDocument xdc = new XmlDocument() { XmlResolver = null };
                    xdc.Load(xmlPath);
                    break;
                }
                catch (XmlException ome)
                {
                    string badChar = GetChar(xText, ome.LineNumber, ome.LinePosition);
                    // Only U+FFFD or characters that XmlConvert.IsXmlChar rejects are deleted; any
                    // other character at the error position ends the repair with null, which also
                    // keeps the loop from repeating forever on the same error.
                    if (badChar == null || (XmlConvert.IsXmlChar(badChar[0]) && badChar[0] != '\uFFFD'))
                    {
                        return null;
                    }
                    xText = xText.Replace(badChar, string.Empty);
                    SaveText(xText, xmlPath, System.Text.Encoding.UTF8);
                }
                catch (Exception xex)
                {
                    Console.WriteLine(xex.Message);
                    return null;
                }
            }
            return true;
        }
        /// <summary>
        /// 读取文件内容
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="encoding">编码</param>
        public static string ReaderText(string filePath, Encoding encoding)
        {
            // Returns null for a missing file, otherwise the whole content. FileShare.Read lets
            // other readers keep the file open; a byte order mark in the file takes precedence
            // over the given encoding, as StreamReader detects it by default.
            if (!File.Exists(filePath))
            {
                return null;
            }
            string text = string.Empty;
            using (FileStream fsRead = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (StreamReader sr = new StreamReader(fsRead, encoding))
                {
                    text = sr.ReadToEnd();
                }
            }
            return text;
        }
        /// <summary>
        /// 解压缩演示文稿文件
        /// </summary>
        /// <param name="fileName">需要解压缩的文件名,.pptx后缀格式文件</param>
        /// <param name="packagesPath">解压缩后的文件存储目录</param>
        public static bool UnPackagePptx(string fileName, string packagesPath)
        {
            // Extracts the whole archive into packagesPath, overwriting files already there but
            // leaving other existing files in place; errors are logged and returned as false.
            try
            {
                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(fileName))
                {
                    zip.ExtractAll(packagesPath, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                }
            }
            catch (Exception ex)
            {
                TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace,
                                                            "将演示文稿文件解压到指定目录", "281：" + "public static bool UnPackagePptx(string fileName, string packagesPath)",
                                                            false, false);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 将ppt文件保存为标准的openxml格式pptx文件
        /// </summary>
        /// <param name="pptPath">ppt源文件完整路径</param>
        /// <param name="pptxPath">另存为的文件的完整路径,包含完整的文件名包括扩展名</param>
        /// <returns>保存成功返回true,失败返回false</returns>
        public static bool SaveAsPptInOpenXmlStandard(string pptPath, string pptxPath)
        {
            // Converts through a new PowerPoint COM instance: up to two creation attempts 200 ms
            // apart, then open, save, close. If both attempts fail, lsPptApp stays null, the Open
            // call throws and the catch logs it as an ordinary failure returning false.
            Microsoft.Office.Interop.PowerPoint.Application lsPptApp = null;
            Microsoft.Office.Interop.PowerPoint.Presentation lsPres = null;
            try
            {
                #region 创建PowerPoint程序
                for (int i = 0; i < 2; i++)
                {
                    try
                    {
                        lsPptApp = new Microsoft.Office.Interop.PowerPoint.Application();
                        break;
                    }
                    catch
                    {
                        Thread.Sleep(200);
                    }
                }
                // Open's three flags are ReadOnly, Untitled and WithWindow, all off: the file
                // opens editable, under its own name and without a window.
                lsPres = lsPptApp.Presentations.Open(pptPath, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse);
                // Loop-until-stopped is set on the opened presentation before SaveAs, so the
                // converted file carries that setting.
                lsPres.SlideShowSettings.LoopUntilStopped = Microsoft.Office.Core.MsoTriState.msoTrue;
                Directory.CreateDirectory(Path.GetDirectoryName(pptxPath));
                // The folder of pptxPath is created first; ppSaveAsDefault uses PowerPoint's
                // default format and msoTriStateMixed is passed for the embed-fonts flag.
                lsPres.SaveAs(pptxPath, Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                #endregion
            }
            catch (Exception ex)
            {
                TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace,
                                                         "使用 PowerPoint COM 组件保存 PowerPoint 文件", "319：" + "public static bool SaveAsPptInOpenXmlStandard(string pptPath, string pptxPath)",
                                                         false, false);
                return false;
            }
            finally
            {
                // Cleanup runs after success and failure alike: the presentation is closed,
                // PowerPoint is quit only when the instance has no other presentation open, and
                // the COM reference is released; each step ignores its own errors.
                if (lsPres != null)
                {
                    try
                    {
                        lsPres.Close();
                    }
                    catch
                    { ;}
                }
                if (lsPptApp != null)
                {
                    int count = lsPptApp.Presentations.Count;
                    if (count == 0)
                    {
                        try
                        {
                            lsPptApp.Quit();
                        }
                        catch
                        { ;}
                    }
                    try
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(lsPptApp);
                    }
                    catch
                    { ;}
                    lsPptApp = null;
                }
            }
            return true;
        }

        #endregion

        #region -- 对文件的常规操作 --

        /// <summary>
        /// 获取相对路径对应的绝对路径文件名(注意绝对路径文件没有调整为正规格式前可能还无法打开，此方法仅用于SourcePath本身就是绝对路径的情况)
        /// </summary>
        /// <param name="sourcePath">需要得到绝对路径的源文件</param>
        /// <param name="basePath">参考(存储)的文件的物理路径</param>
        /// <returns>存储目标文件相对与参考文件的相对路径</returns>
        public static string GetAbsolutePath(string sourcePath, string basePath)
        {
            if (string.IsNullOrEmpty(sourcePath) || string.IsNullOrEmpty(basePath))
            {
                return sourcePath;
            }
            basePath = Path.GetDirectoryName(basePath);
            basePath.Replace("/", "\\");
            if (sourcePath.IndexOf("../") >= 0)
            {
                int index = sourcePath.LastIndexOf("../") + 3;
                int upNum = index / 3;
                string[] arrs = GetCompactPath(basePath).Split('\\');
                StringBuilder sb = new StringBuilder();
                // When the climb would reach or pass the drive, j falls back to all segments, so
                // no folder is climbed at all.
                int j = arrs.Length - upNum > 0 ? arrs.Length - upNum : arrs.Length;
                for (int i = 0; i < j; i++)
                {
                    sb.Append(string.Format("{0}\\", arrs[i]));
                }
                return string.Format("file:///{0}{1}", sb.ToString(), sourcePath.Substring(index).Replace("/", "\\"));
            }
            else if (sourcePath.IndexOf(":") < 0)
            {
                return string.Format("file:///{0}\\{1}", basePath, sourcePath);
            }
            else
            {
                return sourcePath;
            }
        }
        /// <summary>
        /// 复制Office文档文件
        /// </summary>
        /// <param name="sourcePath">文件的源绝对路径</param>
        /// <param name="targetPath">文件的目标地址</param>
        /// <returns>成功返回true失败返回false</returns>
        public static bool CopyFile(string sourcePath, string targetPath)
        {
            // Creates the target folder and copies with overwrite; any error, a missing source
            // included, is logged and returned as false.
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                File.Copy(sourcePath, targetPath, true);
            }
            catch (Exception ex)
            {
                TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace,
                                                            "复制文件到指定的位置", "461：" + "public static bool CopyFile(string sourcePath, string targetPath)",
                                                            false, false);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 删除指定的PPT文件及其附属文件
        /// </summary>
        /// <param name="pptPath">需要删除的PPT文件</param>
        /// <param name="isCheckSyFiles">是否检查关联了文件并删除</param>
        /// <returns></returns>
        public static bool DeletePptFile(string pptPath, bool isCheckSyFiles = true)
        {
            // Returns false for an empty or missing path and when the presentation itself cannot
            // be deleted. The companion <name>.files folder is then removed recursively; a failure
            // there is ignored and the result stays true.
            if (string.IsNullOrEmpty(pptPath) || (!string.IsNullOrEmpty(pptPath) && !File.Exists(pptPath)))
            {
                return false;
            }
            try
            {
                File.Delete(pptPath);
                if (isCheckSyFiles)
                {
                    string xDirName = string.Format("{0}\\{1}.files", Path.GetDirectoryName(pptPath), Path.GetFileNameWithoutExtension(pptPath));
                    try
                    {
                        Directory.Delete(xDirName, true);
                    }
                    catch { }
                }
                return true;
            }
            catch
            { ;}
            return false;
        }
        /// <summary>
        /// 发布PPT附属资源到ProgramDate静态目录
        /// </summary>
        /// <param name="pptFilePath">需要发布附属资源的PPT文件路径</param>
        /// <param name="isNullOfTbpVerRecorder">初始文件是否没有创建PPT软件的版本</param>
        /// <param name="compareVersion">比较PPT软件版本的回调函数</param>
        public static void ReleasePPTResourceFiles(string pptFilePath, bool isNullOfTbpVerRecorder, Func<string, int> compareVersion)
        {
            // Works only when the presentation and its <name>.files folder both exist. It may
            // first rewrite the presentation's links through the second CopyPPTFile overload, then
            // copies every file of the companion folder into <common
            // data>\WelneZo\PPTResourceFiles\<name>.files. Any exception is logged and swallowed.
            try
            {
                if (File.Exists(pptFilePath))
                {
                    string lsFilesPath = string.Format("{0}\\{1}.files", Path.GetDirectoryName(pptFilePath), Path.GetFileNameWithoutExtension(pptFilePath));
                    if (Directory.Exists(lsFilesPath))
                    {
                        int lsComVal = -1;
                        if (!isNullOfTbpVerRecorder)
                        {
                            lsComVal = compareVersion("3.0.1.15");
                        }
                        if (lsComVal < 1) //3.0.1.15以下版本所有的演示文稿需要全部替换
                        {
                            string xpptPath = string.Format("{0}\\TempXs\\{1}", Path.GetDirectoryName(pptFilePath), Path.GetFileName(pptFilePath));
                            CopyPPTFile(pptFilePath, xpptPath, pptFilePath, true);
                            CopyFile(xpptPath, pptFilePath);
                            Directory.Delete(Path.GetDirectoryName(xpptPath), true);
                        }

                        // The companion folder is listed after the rewrite, top level only; each
                        // file is copied by name into the fixed folder, replacing earlier copies.
                        string[] arrFiles = Directory.GetFiles(lsFilesPath, "*.*");

                        if (arrFiles != null && arrFiles.Length > 0)
                        {
                            string localAppDataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData); //得到ProgramDate目录

                            string pptSyFilePath = string.Format("{0}\\WelneZo\\PPTResourceFiles\\{1}.files", localAppDataDir, Path.GetFileNameWithoutExtension(pptFilePath));

                            foreach (string sf in arrFiles)
                            {
                                string ssf = string.Format("{0}\\{1}", pptSyFilePath, Path.GetFileName(sf));
                                CopyFile(sf, ssf);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.ToString(), "public static void ReleasePPTResourceFiles(string pptFilePath),发布PPT关联资源到ProgramData静态目录,出错", "1335", false, false);
            }
        }
        /// <summary>
        ///保存文本内容
        /// </summary>
        /// <param name="value">文字</param>
        /// <param name="filePath">文件路径</param>
        /// <param name="encoding">编码</param>
        public static bool SaveText(string value, string filePath, Encoding encoding)
        {
            // Writes value as the encoding's raw bytes, truncating any existing file; GetBytes
            // emits no byte order mark. The encoding call sits outside the try, so a null value
            // throws, while IO errors return false.
            byte[] bb = encoding.GetBytes(value);
            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Create))
                {
                    fs.Write(bb, 0, bb.Length);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        #endregion

        #region -- 对演示文稿文件的其它操作 --

        /// <summary>
        /// 获取演示文稿的缩略图(第一页)
        /// </summary>
        /// <param name="pptPath">演示文稿的路径</param>
        /// <param name="pageNo">页码默认为第一页</param>
        /// <returns>返回演示文稿的截图</returns>
        public static System.Drawing.Bitmap GetPPTFileThumbnailImage(string pptPath, int pageNo = 1)
        {
            // Renders one page through the shared PowerPointPrintHelper and loads its first output
            // file. Up to three attempts are made; after each successful PrintOut the output list
            // is polled up to 200 times 10 ms apart, about two seconds, with DoEvents pumping the
            // calling thread's messages. If every attempt fails a blank 1000 by 800 bitmap is
            // returned, so the result is not null.
            System.Drawing.Bitmap bm = null;
            for (int i = 0; i < 3; i++)
            {
                PowerPointControlLib.PowerPointPrintHelper pprinter = PowerPointControlLib.PowerPointPrintHelper.GetShareInstance();
                if (pprinter.PrintOut(pptPath, pageNo, pageNo))
                {
                    for (int j = 0; j < 200; j++)
                    {
                        if (pprinter.PrintOutFiles.Length > 0)
                        {
                            break;
                        }
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(10);
                    }
                    if (pprinter.PrintOutFiles.Length > 0)
                    {
                        // The first output file is loaded with ToolsHelper.GetImageFromFile and
                        // cast to Bitmap; a null load counts as a failed attempt and the loop
                        // tries again.
                        bm = (System.Drawing.Bitmap)PowerPointControlLib.Comms.ToolsHelper.GetImageFromFile(pprinter.PrintOutFiles[0]);
                    }
                }
                if (bm != null)
                {
                    break;
                }
            }
            if (bm == null)
            {
                bm = new System.Drawing.Bitmap(1000, 800);
            }
            return bm;
        }
        /// <summary>
        /// 获取演示文稿的缩略图（小图）
        /// </summary>
        /// <param name="pptPath">演示文稿的路径</param>
        /// <returns>返回演示文稿的缩略图</returns>
        public static System.Drawing.Bitmap GetPPTFileThumbnailImageSmall(string pptPath)
        {
            // Prefers the thumbnail stored inside a .pptx package and otherwise prints the first
            // slide and passes it to GetZoomImage with 160 by 120. The package route is taken only
            // after InitializPPTHost, when the host is marked initialized, PPTUseHostType is 0 and
            // the path ends with .pptx in lower case.
            System.Drawing.Bitmap bm = null;
            PowerPointControlLib.PowerPointPrintHelper.InitializPPTHost();
            if (PowerPointControlLib.PowerPointPrintHelper.IsUseInitialized && PowerPointControlLib.PowerPointPrintHelper.PPTUseHostType == 0 && pptPath.EndsWith(".pptx"))
            {
                #region 压缩包有的话，解压缩出来更快
                try
                {
                    // docProps/thumbnail.jpeg is extracted into memory and copied into a new
                    // Bitmap, so the returned image does not depend on the stream or the zip, both
                    // disposed here. Any error, such as a file that is not a ZIP, falls through to
                    // the printing route.
                    using (Ionic.Zip.ZipFile zfile = new Ionic.Zip.ZipFile(pptPath))
                    {
                        foreach (Ionic.Zip.ZipEntry enTry in zfile.Entries)
                        {
                            if (enTry.FileName == "docProps/thumbnail.jpeg")
                            {
                                #region
                                using (MemoryStream mst = new MemoryStream())
                                {
                                    enTry.Extract(mst);
                                    mst.Position = 0;

                                    using (Image lsThumb = Image.FromStream(mst))
                                    {
                                        bm = new Bitmap(lsThumb);
                                    }
                                }
                                #endregion
                                break;
                            }
                        }
                    }
                }
                catch
                { ;}
                #endregion
            }
            if (bm == null)
            {
                #region 备用方案
                // Same three-attempt printing as GetPPTFileThumbnailImage, always page 1; a blank
                // 160 by 120 bitmap is returned when no image could be produced.
                for (int i = 0; i < 3; i++)
                {
                    PowerPointControlLib.PowerPointPrintHelper pprinter = PowerPointControlLib.PowerPointPrintHelper.GetShareInstance();
                    if (pprinter.PrintOut(pptPath, 1, 1))
                    {
                        for (int j = 0; j < 200; j++)
                        {
                            if (pprinter.PrintOutFiles.Length > 0)
                            {
                                break;
                            }
                            System.Windows.Forms.Application.DoEvents();
                            Thread.Sleep(10);
                        }
                        if (pprinter.PrintOutFiles.Length > 0)
                        {
                            Image lsImg = PowerPointControlLib.Comms.ToolsHelper.GetImageFromFile(pprinter.PrintOutFiles[0]);
                            if (lsImg != null)
                            {
                                bm = PowerPointControlLib.Comms.ToolsHelper.GetZoomImage((System.Drawing.Bitmap)lsImg, new Size(160, 120));
                            }
                        }
                    }
                    if (bm != null)
                    {
                        break;
                    }
                }
                if (bm == null)
                {
                    bm = new System.Drawing.Bitmap(160, 120);
                }
                return bm;
                #endregion
            }
            return bm;
        }
        /// <summary>
        /// 将ppt转为图片
        /// </summary>
        /// <param name="pptPath">ppt路径</param>
        /// <param name="imgPath">转成后的图片路径，支持4中格式（JPG，JPEG，GIF，PNG）</param>
        /// <param name="outCount">转换出的图片数</param>
        /// <returns></returns>
        public static bool PptToImages(string pptPath, string imgPath, out int outCount)
        {
            // Exports every slide at 1024 by 768 through a new PowerPoint instance. imgPath is a
            // format string taking the slide index: D:\out\s{0}.png writes s0.png, s1.png and so
            // on, and the filter name is the extension without its dot, here png.
            outCount = 0;
            Microsoft.Office.Interop.PowerPoint.Application lsPptApp = null;
            Microsoft.Office.Interop.PowerPoint.Presentation lsPres = null;
            try
            {
                #region 创建PowerPoint程序
                // Creation gets two tries 200 ms apart; a null application makes Open throw, and
                // the message goes to the console before false is returned.
                for (int i = 0; i < 2; i++)
                {
                    try
                    {
                        lsPptApp = new Microsoft.Office.Interop.PowerPoint.Application();
                        break;
                    }
                    catch
                    {
                        Thread.Sleep(200);
                    }
                }
                lsPres = lsPptApp.Presentations.Open(pptPath, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse);
                lsPres.SlideShowSettings.LoopUntilStopped = Microsoft.Office.Core.MsoTriState.msoTrue;
                foreach (Microsoft.Office.Interop.PowerPoint.Slide slide in lsPres.Slides)
                {
                    // outCount is incremented while the file name is formatted, before the export
                    // runs, so after a failure it includes the slide that failed.
                    slide.Export(string.Format(imgPath, outCount++), System.IO.Path.GetExtension(imgPath).Trim('.'), 1024, 768);
                }
                #endregion
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
            finally
            {
                // Cleanup matches SaveAsPptInOpenXmlStandard: close, quit only when no
                // presentation remains open, release, each step ignoring errors.
                if (lsPres != null)
                {
                    try
                    {
                        lsPres.Close();
                    }
                    catch
                    { ;}
                }
                if (lsPptApp != null)
                {
                    int count = lsPptApp.Presentations.Count;
                    if (count == 0)
                    {
                        try
                        {
                            lsPptApp.Quit();
                        }
                        catch
                        { ;}
                    }
                    try
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(lsPptApp);
                    }
                    catch
                    { ;}
                    lsPptApp = null;
                }
            }
            return true;
        }
        /// <summary>
        /// PPT封面
        /// </summary>
        /// <param name="pptPath">PPT路径</param>
        public static System.Drawing.Bitmap PptFirstSlideThumbnailImage(string pptPath)
        {
            // Paths over 254 characters are only logged here; the method carries on.
            if (!string.IsNullOrEmpty(pptPath) && pptPath.Length > 254)
            {
                TRACEBoard.Logger.TestLog.WriteLogAndRow(string.Format("ppt file={0}\r\n 字符串长度={1}", pptPath, pptPath.Length), "public static System.Drawing.Bitmap PptFirstSlideThumbnailImage(string pptPath)", "1136", false, false);
            }
            Microsoft.Office.Interop.PowerPoint.Application app = null;
            Microsoft.Office.Interop.PowerPoint.Presentation pres = null;
            string tempFile = string.Empty;
            // A path longer than 250 characters is copied to a GUID-named .pptx in the temp folder
            // and that copy is opened instead; the finally block deletes it.
            if (pptPath.Length > 250)
            {
                tempFile = Path.GetTempPath() + Guid.NewGuid().ToString("N") + ".pptx";
                File.Copy(pptPath, tempFile, true);
            }
            else
            {
                tempFile = pptPath;
            }
            // The BMP export goes to its own GUID name in the temp folder and is deleted in the
            // finally block, also when export never ran.
            string tmpBmpFile = Path.GetTempPath() + Guid.NewGuid().ToString("N") + ".bmp";
            try
            {
                #region 创建PowerPoint程序
                for (int i = 0; i < 2; i++)
                {
                    try
                    {
                        app = new Microsoft.Office.Interop.PowerPoint.Application();
                        break;
                    }
                    catch
                    {
                        Thread.Sleep(200);
                    }
                }
                pres = app.Presentations.Open(tempFile, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse);
                pres.SlideShowSettings.LoopUntilStopped = Microsoft.Office.Core.MsoTriState.msoTrue;
                // Slides is 1-based in COM, so index 1 is the first slide. The return inside try
                // still runs the finally block; null is returned when there are no slides or an
                // error was logged.
                if (pres.Slides.Count > 0)
                {
                    pres.Slides[1].Export(tmpBmpFile, "bmp", 0, 0);
                    System.IO.FileStream stream = new System.IO.FileStream(tmpBmpFile, System.IO.FileMode.Open);
                    System.Drawing.Bitmap bm;
                    // The BMP is decoded from the stream and copied into a second Bitmap that no
                    // longer needs the stream, so the stream and file can be closed and deleted
                    // before the copy is returned.
                    using (System.Drawing.Bitmap lsBm = new System.Drawing.Bitmap(stream))
                    {
                        bm = new System.Drawing.Bitmap(lsBm);
                    }
                    stream.Close();
                    stream.Dispose();
                    stream = null;
                    return bm;
                }
                #endregion
            }
            catch (Exception ex)
            {
                TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace,
                                                        string.Format("生成幻灯片缩略图", new object[] { }), "969：" + "PptFirstSlideThumbnailImage()", false, false);
            }
            finally
            {
                #region 卸载文件对象
                // Cleanup matches the other COM methods but logs each failure instead of ignoring
                // it.
                if (pres != null)
                {
                    try
                    {
                        pres.Close();
                    }
                    catch (Exception ex)
                    {
                        TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace
                                                                , string.Format("生成幻灯片缩略图,lsPres.Close();", new object[] { }), "983：" + "PptFirstSlideThumbnailImage()", false, false);
                    }
                }
                if (app != null)
                {
                    int count = app.Presentations.Count;
                    if (count == 0)
                    {
                        try
                        {
                            app.Quit();
                        }
                        catch (Exception ex)
                        {
                            TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace
                                                                            , string.Format("生成幻灯片缩略图", new object[] { }), "994：" + "PptFirstSlideThumbnailImage()", false, false);
                        }
                    }
                    try
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(app);
                    }
                    catch (Exception ex)
                    {
                        TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace
                                                                    , string.Format("生成幻灯片缩略图", new object[] { }), "1007：" + "PptFirstSlideThumbnailImage()", false, false);
                    }
                    app = null;
                }

                try
                {
                    File.Delete(tmpBmpFile);
                }
                catch (Exception ex)
                {
                    TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace
                                                                , string.Format("生成幻灯片缩略图,删除文件", new object[] { }), "1021：" + "PptFirstSlideThumbnailImage()", false, false);
                }
                // Only a temporary copy made for a long path is deleted; the caller's file is left
                // alone.
                if (tempFile != pptPath)
                {
                    try
                    {
                        File.Delete(tempFile);
                    }
                    catch
                    { ;}
                }
                #endregion
            }
            return null;
        }
        /// <summary>
        /// 设置演讲文稿中每页幻灯片的切换事件(滑动不会自动一片切换，等待三秒自动切换)
        /// </summary>
        /// <param name="pres">演示文稿对象</param>
        public static void SetSlideShowTransition(Microsoft.Office.Interop.PowerPoint.Presentation pres)
        {
            // For every slide, timed advance is switched off and advance on click switched on, so
            // a slide show waits for a click on each slide. A null presentation does nothing and
            // COM errors are logged.
            try
            {
                if (pres == null)
                {
                    return;
                }
                foreach (Microsoft.Office.Interop.PowerPoint.Slide slide in pres.Slides)
                {
                    slide.SlideShowTransition.AdvanceOnTime = Microsoft.Office.Core.MsoTriState.msoFalse;
                    slide.SlideShowTransition.AdvanceOnClick = Microsoft.Office.Core.MsoTriState.msoTrue;
                }
            }
            catch (Exception ex)
            {
                TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.ToString(), "SetSlideShowTransition(Presentation pres)", "1484", false, false);
            }
        }

        /// <summary>
        /// 获取指定演示文稿的缩略图序列,字符串定义为""
        /// </summary>
        /// <param name="srcFile">演示文稿文件的全路径</param>
        /// <param name="OnNewThumbnail">返回缩略图的回调函数</param>
        /// <returns>成功返回true出错返回false</returns>
        public static bool FetchSlideThumbnailList(string srcFile, Action<System.Drawing.Bitmap> OnNewThumbnail)
        {
            // Exports each slide as a PNG in the temp folder and hands a Bitmap of it to
            // OnNewThumbnail, one slide at a time in slide order, deleting each PNG afterwards.
            // ErrInfo is emptied at the start and set to the exception message on failure, when
            // false is returned; thumbnails already delivered stay delivered.
            Microsoft.Office.Interop.PowerPoint.Application app = null;
            Microsoft.Office.Interop.PowerPoint.Presentation pres = null;
            try
            {
                ErrInfo = string.Empty;
                #region 创建PowerPoint程序
                for (int i = 0; i < 2; i++)
                {
                    try
                    {
                        app = new Microsoft.Office.Interop.PowerPoint.Application();
                        break;
                    }
                    catch
                    {
                        Thread.Sleep(200);
                    }
                }
                pres = app.Presentations.Open(srcFile, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse);
                pres.SlideShowSettings.LoopUntilStopped = Microsoft.Office.Core.MsoTriState.msoTrue;
                foreach (Microsoft.Office.Interop.PowerPoint.Slide slide in pres.Slides)
                {
                    string imgFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString() + ".png");
                    slide.Export(imgFile, "png", 0, 0);
                    if (OnNewThumbnail != null)
                    {
                        // The Bitmap is built on the open file stream, which GDI+ needs for the
                        // image's lifetime, and the stream is closed right after the callback
                        // returns, so a callback that keeps the image should copy it. Ownership of
                        // the Bitmap passes to the callback.
                        System.IO.FileStream stream = new System.IO.FileStream(imgFile, System.IO.FileMode.Open);
                        System.Drawing.Bitmap bm = new System.Drawing.Bitmap(stream);
                        OnNewThumbnail(bm);
                        stream.Close();
                        stream.Dispose();
                        stream = null;
                    }
                    try
                    {
                        // The PNG is deleted whether or not a callback was given; a failed delete
                        // is ignored.
                        File.Delete(imgFile);
                    }
                    catch (Exception)
                    { }
                }
                return true;
                #endregion
            }
            catch (Exception ex)
            {
                ErrInfo = ex.Message;
                TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.ToString(),
                                                        "public static void FetchSlideThumbnailList(string srcFile)", "1241", false, false);
                return false;
            }
            finally
            {
                #region 卸载文件对象
                // Cleanup matches PptFirstSlideThumbnailImage: close, quit only when no
                // presentation remains open, release, logging each failure.
                if (pres != null)
                {
                    try
                    {
                        pres.Close();
                    }
                    catch (Exception ex)
                    {
                        TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace
                                                                , "public static void FetchSlideThumbnailList(string srcFile)", "1254", false, false);
                    }
                    pres = null;
                }
                if (app != null)
                {
                    int count = app.Presentations.Count;
                    if (count == 0)
                    {
                        try
                        {
                            app.Quit();
                        }
                        catch (Exception ex)
                        {
                            TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace
                                                                            , "public static void FetchSlideThumbnailList(string srcFile)", "1268", false, false);
                        }
                    }
                    try
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(app);
                    }
                    catch (Exception ex)
                    {
                        TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace
                                                                    , "public static void FetchSlideThumbnailList(string srcFile)", "1281", false, false);
                    }
                    app = null;
                }
                #endregion
            }
        }


        /// <summary>
        /// PPT文件分割功能
        /// </summary>
        /// <param name="pptFile">需要分割的PPT文件</param>
        /// <param name="dirPath">分割后的PPT存储目录</param>
        /// <param name="splitArgs">输出文件编号与页码的对应关系key=输出文件序号，拆分的文件名(*.pptx)，;val=分割的页码</param>
        /// <param name="isConvertPath">是否格式化分割文件中超链接路径为资源文件的绝对路径</param>
        /// <param name="isLinkFileUseSName">是否使用随机文件名(仅isConvertPath为ture时有效，使用文件名是为了直接打开文件查看)</param>
        /// <param name="isUseAbsolutePath">是否使用资源文件的绝对路径(如果使用绝对路径还会把资源文件放在固定位置,否则相对路径是一个关联同级目录的文件夹形成的文件名称都是：01.任意资源名,02.任意资源名)</param>
        /// <param name="pptThums">页码不出现在分割列表时使用的缩略图数组到视图目录下面的绝对路径</param>
        /// <param name="proRateCallback">进度变化更改的回调函数(当前进度，总共多少项)</param>
        /// <returns>返回分割的文件的实际路径列表</returns>
        public static List<string> PowerPointSlideSplit(string pptFile, string dirPath, Dictionary<string, string> splitArgs, bool isConvertPath = true, bool isLinkFileUseSName = false,
                                                        bool isUseAbsolutePath = true, string[] pptThums = null, ProgressRateChangedHandel proRateCallback = null)
        {
            // Builds one PPTX per splitArgs entry holding only the requested slides of pptFile.
            // The source is extracted once; per output, copies of presentation.xml and its rels
            // are trimmed to the kept slides, slide, media, embedding and shared parts are
            // gathered, hyperlinked files are optionally copied and relinked, and the selection is
            // zipped to the output path. The list returned holds output paths whose packaging did
            // not throw.
            List<string> lsFiles = new List<string>();
            //获取原始PPT文件
            if (!File.Exists(pptFile))
            {
                // A missing source or an empty output folder returns an empty list before anything
                // is written.
                return lsFiles;
            }
            //获取临时目录
            if (string.IsNullOrEmpty(dirPath))
            {
                return lsFiles;
            }
            string topTempDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "traceclass");
            // All intermediate files live under a GUID folder in traceclassTemp (Temp appended
            // without a separator), deleted at the end of the method.
            string tmpWorksDir = string.Format("{0}Temp\\{1}", topTempDir, Guid.NewGuid().ToString("N"));

            PowerPointControlLib.PowerPointHelper PPT = new PowerPointControlLib.PowerPointHelper();
            //打开文件到目标目录
            string pptxFile = string.Empty;
            // A .pptx is used in place; other formats are converted by PowerPoint COM into
            // PPTX-WORKS\<guid>.pptx, and a failed conversion shows up only in the File.Exists
            // test below, which then skips all work and returns an empty list.
            if (Path.GetExtension(pptFile).ToLower() == ".pptx")
            {
                pptxFile = pptFile;
            }
            else
            {
                pptxFile = string.Format("{0}\\PPTX-WORKS\\{1}.pptx", tmpWorksDir, Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Path.GetDirectoryName(pptxFile));
                SaveAsPptInOpenXmlStandard(pptFile, pptxFile);
            }
            if (File.Exists(pptxFile))
            {
                //解压文件
                string uzDir = string.Format("{0}\\PPTX-WORKS\\{1}_uzfiles", tmpWorksDir, Path.GetFileName(pptxFile));
                // Anything already at the extraction path, file or folder, is removed first,
                // because ExtractAll overwrites but does not delete leftover files.
                if (File.Exists(uzDir))
                {
                    try
                    {
                        File.Delete(uzDir);
                    }
                    catch
                    { ;}
                }
                if (Directory.Exists(uzDir))
                {
                    try
                    {
                        Directory.Delete(uzDir, true);
                    }
                    catch
                    { ;}
                }
                // If extraction fails nothing is produced and the empty list is returned after
                // cleanup.
                if (UnPackagePptx(pptxFile, uzDir))
                {
                    //解压后的目录
                    //config dirs of slides---------------config dirs of slides---------------config dirs of slides-------------//
                    string mediaPath = Path.Combine(uzDir, "ppt", "media") + Path.DirectorySeparatorChar;
                    string slidePath = Path.Combine(uzDir, "ppt", "slides") + Path.DirectorySeparatorChar;
                    string embedPath = Path.Combine(uzDir, "ppt", "embeddings") + Path.DirectorySeparatorChar;
                    string canopyDir = Path.Combine(uzDir, "ppt", "presentation.xml");
                    string viewXml = Path.Combine(uzDir, "ppt", "_rels", "presentation.xml.rels");

                    List<string> mediaFiles = new List<string>();
                    List<string> embedFiles = new List<string>();
                    List<string> slidesFiles = new List<string>();

                    List<int> slideNums = new List<int>();
                    Dictionary<int, string[]> dicPageRelations = new Dictionary<int, string[]>();
                    string thumbFile = string.Empty;

                    // Every extracted file goes into one bucket: media, embeddings, slide parts
                    // keyed by slide number, or shared parts that every output receives.
                    // presentation.xml and its rels are kept out of the shared parts because each
                    // output gets its own trimmed copies. The thumbnail path is noted without
                    // skipping, so the thumbnail also lands among the shared parts.
                    string[] arrAllFiles = Directory.GetFiles(uzDir, "*.*", SearchOption.AllDirectories);
                    foreach (string lsFile in arrAllFiles)
                    {
                        if (lsFile.EndsWith(Path.Combine("docProps", "thumbnail.jpeg")))
                        {
                            thumbFile = lsFile;
                        }
                        if (lsFile.IndexOf(mediaPath) == 0)
                        {
                            mediaFiles.Add(lsFile);
                            continue;
                        }
                        if (lsFile.IndexOf(embedPath) == 0)
                        {
                            embedFiles.Add(lsFile);
                            continue;
                        }
                        if (lsFile.IndexOf(slidePath) == 0)
                        {
                            // The slides folder holds slideN.xml and _rels\slideN.xml.rels;
                            // stripping slide and .xml yields the same number for both,
                            // slide3.xml.rels giving 3. An unparsable name leaves inum at 0, since
                            // TryParse sets its output to zero on failure.
                            string snum = Path.GetFileNameWithoutExtension(lsFile).Replace("slide", string.Empty).Replace(".xml", string.Empty);
                            int inum = 1;
                            int.TryParse(snum, out inum);
                            if (!dicPageRelations.ContainsKey(inum))
                            {
                                slideNums.Add(inum);
                                dicPageRelations.Add(inum, new string[2]);
                            }
                            // Index 0 holds the slide XML and index 1 its rels file; a slide
                            // without a rels file keeps null at index 1.
                            if (lsFile.EndsWith(".xml"))
                            {
                                dicPageRelations[inum][0] = lsFile;
                            }
                            else
                            {
                                dicPageRelations[inum][1] = lsFile;
                            }
                            continue;
                        }
                        if (lsFile != canopyDir && lsFile != viewXml)
                        {
                            slidesFiles.Add(lsFile);
                            continue;
                        }
                    }
                    // Numeric sorting keeps slide 10 after slide 9.
                    slideNums.Sort();
                    //处理viewProps.xml
                    string viewPropsXmlPath = string.Format("{0}\\ppt\\viewProps.xml", uzDir);
                    if (File.Exists(viewPropsXmlPath))
                    {
                        #region
                        XmlDocument xdoc = new XmlDocument() { XmlResolver = null };
                        xdoc.Load(viewPropsXmlPath);
                        bool removed = false;
                        foreach (XmlNode xn in xdoc.DocumentElement.ChildNodes)
                        {
                            if (xn.Name == "p:outlineViewPr")
                            {
                                XmlNode sldLst = null;
                                foreach (XmlNode child in xn.ChildNodes)
                                {
                                    if (child.Name == "p:sldLst")
                                    {
                                        sldLst = child;
                                    }
                                }
                                if (sldLst != null)
                                {
                                    xn.RemoveChild(sldLst);
                                    removed = true;
                                }
                            }
                        }
                        // viewProps.xml is written back only when a list was actually removed,
                        // without a byte order mark.
                        if (removed)
                        {
                            XmlWriterSettings settings = new XmlWriterSettings();
                            settings.Indent = true;
                            settings.Encoding = new UTF8Encoding(false);
                            XmlWriter xmlWriter = XmlWriter.Create(viewPropsXmlPath, settings);
                            xdoc.Save(xmlWriter);
                            xmlWriter.Close();
                        }
                        #endregion
                    }

                    // Without split arguments each slide becomes its own output under dirPath with
                    // a GUID name. Keys run from 1 to the slide count, so they match slide numbers
                    // only when the package numbers its slides from 1 without gaps.
                    if (splitArgs == null || splitArgs.Count <= 0)
                    {
                        splitArgs = new Dictionary<string, string>();
                        for (int i = 0; i < slideNums.Count; i++)
                        {
                            splitArgs.Add((i + 1).ToString(), string.Format("{0}\\{1}.pptx", dirPath, Guid.NewGuid().ToString("N")));
                        }
                    }
                    if (splitArgs != null && splitArgs.Count > 0)
                    {
                        //PPt文件附件与称文件目录(第一次打开存储的，PPT每次收到变化的时候更新当前文件)
                        //默认PPt文件素材目录与文件之间的映射关系是：PPTNAME.pptm--->PPTNAME.files目录
                        int mx = 1;
                        // isSetThum stays false throughout, so the shared-part media scan below
                        // runs for every output.
                        bool isSetThum = false;//PPT输出文件一般都不包含封面，除非是只有一个完整的PPT页面输出，这种情况下封面的角色就完全等同于输出内容
                        // sExtFiles is created once for all outputs and collects media referenced
                        // by shared parts; it grows with each output, and repeats are dropped when
                        // dicFiles is built.
                        List<string> sExtFiles = new List<string>();
                        foreach (string key in splitArgs.Keys)
                        {
                            string sfile = splitArgs[key];
                            // The output folder is created and the path listed before packaging;
                            // the path is removed from the list again if packaging throws.
                            Directory.CreateDirectory(Path.GetDirectoryName(sfile)); //支持提示错误		

                            lsFiles.Add(sfile);

                            #region CORE方法，存储文件
                            try
                            {
                                // The key is a comma-separated list of slide numbers such as 2,4;
                                // zero, negative, unparsable and repeated entries are skipped.
                                string[] arrPNum = key.Split(',');
                                if (arrPNum != null && arrPNum.Length > 0)
                                {
                                    List<int> sComSlideNums = new List<int>();
                                    foreach (string ps in arrPNum)
                                    {
                                        int ii = 0;
                                        int.TryParse(ps, out ii);
                                        if (ii > 0 && !sComSlideNums.Contains(ii))
                                        {
                                            sComSlideNums.Add(ii);
                                        }
                                    }
                                    List<int> hideSildes = new List<int>();
                                    // hideSildes holds every slide not asked for: slides 1 to 5
                                    // with key 2,4 give 1, 3 and 5. When no number in the key
                                    // parses, the list stays empty and the untrimmed presentation
                                    // files are used.
                                    if (sComSlideNums.Count > 0)
                                    {
                                        foreach (int hn in slideNums)
                                        {
                                            if (!sComSlideNums.Contains(hn))
                                            {
                                                hideSildes.Add(hn);
                                            }
                                        }
                                    }
                                    //存储PPTX的presentation.xml文件的路径如果与presentation.xml.rels不是同一目录，则需要修改其中所有关系的映射路径：Relationships.Relationship.Target="../slides/开始逐个访问更改"
                                    string tmpDir = Guid.NewGuid().ToString("N");
                                    string newCanopyDir = string.Format("{0}\\PPTX-PS\\{1}\\presentation.xml", tmpWorksDir, tmpDir);
                                    string newViewRelDir = string.Format("{0}\\PPTX-PS\\{1}\\presentation.xml.rels", tmpWorksDir, tmpDir);
                                    Directory.CreateDirectory(Path.GetDirectoryName(newCanopyDir));
                                    if (hideSildes.Count > 0)
                                    {
                                        Dictionary<string, XmlNode> dicHideRIds = new Dictionary<string, XmlNode>();

                                        XmlDocument xvdoc = new XmlDocument() { XmlResolver = null };
                                        xvdoc.Load(viewXml);
                                        #region
                                        // Relationships whose Type ends in /slide and whose target
                                        // slideN is hidden are remembered by Id; for the example
                                        // above the Ids pointing at slide1, slide3 and slide5 are
                                        // collected.
                                        foreach (XmlNode xn in xvdoc.DocumentElement.ChildNodes)
                                        {
                                            if (xn.Name == "Relationship")
                                            {
                                                string type = xn.Attributes["Type"].Value;
                                                if (type.EndsWith("/slide"))
                                                {
                                                    string sId = xn.Attributes["Id"].Value;
                                                    string sTarget = xn.Attributes["Target"].Value;
                                                    string snum = Path.GetFileNameWithoutExtension(sTarget).Replace("slide", string.Empty);
                                                    int inum = 1;
                                                    int.TryParse(snum, out inum);
                                                    if (inum > 0 && hideSildes.Contains(inum))
                                                    {
                                                        dicHideRIds.Add(sId, xn);
                                                    }
                                                }
                                            }
                                        }
                                        // Nodes are removed after the scan rather than during it,
                                        // because removing a child while enumerating ChildNodes
                                        // would disturb the enumeration.
                                        foreach (XmlNode xn in dicHideRIds.Values)
                                        {
                                            xn.ParentNode.RemoveChild(xn);
                                        }
                                        XmlWriterSettings settings = new XmlWriterSettings();
                                        settings.Indent = true;
                                        settings.Encoding = new UTF8Encoding(false);
                                        XmlWriter xmlWriter = XmlWriter.Create(newViewRelDir, settings);
                                        xvdoc.Save(xmlWriter);
                                        xmlWriter.Close();

                                        // Entries in presentation.xml's p:sldIdLst are matched to
                                        // the removed Ids through r:id; each dictionary value is
                                        // swapped for its sldId node, which is then removed,
                                        // keeping the slide list consistent with the trimmed
                                        // relationships.
                                        XmlDocument xcdoc = new XmlDocument() { XmlResolver = null };
                                        xcdoc.Load(canopyDir);
                                        foreach (XmlNode xn in xcdoc.DocumentElement.ChildNodes)
                                        {
                                            if (xn.Name == "p:sldIdLst")
                                            {
                                                foreach (XmlNode xn2 in xn.ChildNodes)
                                                {
                                                    string sId = xn2.Attributes["r:id"].Value;
                                                    if (dicHideRIds.ContainsKey(sId))
                                                    {
                                                        dicHideRIds[sId] = xn2;
                                                    }
                                                }
                                            }
                                        }
                                        foreach (XmlNode xn in dicHideRIds.Values)
                                        {
                                            xn.ParentNode.RemoveChild(xn);
                                        }
                                        XmlWriterSettings settings2 = new XmlWriterSettings();
                                        settings2.Indent = true;
                                        settings2.Encoding = new UTF8Encoding(false);
                                        XmlWriter xmlWriter2 = XmlWriter.Create(newCanopyDir, settings2);
                                        xcdoc.Save(xmlWriter2);
                                        xmlWriter2.Close();
                                        #endregion
                                    }
                                    else
                                    {
                                        // With nothing to hide the extracted originals are
                                        // packaged directly.
                                        newCanopyDir = canopyDir;
                                        newViewRelDir = viewXml;
                                    }

                                    List<string> mtList = new List<string>();
                                    List<string> embList = new List<string>();
                                    // Media and embeddings are collected only when the package has
                                    // any. For each kept slide its rels file is read: ../media/
                                    // and ../embeddings/ targets map to files under the extracted
                                    // ppt folder, and a ../drawings/ target leads to that
                                    // drawing's own rels file, whose ../media/ targets are added
                                    // too.
                                    if (mediaFiles.Count > 0 || embedFiles.Count > 0)
                                    {
                                        foreach (int spNum in sComSlideNums)
                                        {
                                            if (dicPageRelations.ContainsKey(spNum))
                                            {
                                                XmlDocument xdoc = new XmlDocument() { XmlResolver = null };
                                                xdoc.Load(dicPageRelations[spNum][1]);
                                                foreach (XmlNode xn in xdoc.DocumentElement.ChildNodes)
                                                {
                                                    if (xn.Name == "Relationship")
                                                    {
                                                        string snum = xn.Attributes["Target"].Value;
                                                        if (snum.IndexOf("../media/") == 0)
                                                        {
                                                            string tDir = string.Format("{0}\\ppt\\media\\{1}", uzDir, Path.GetFileName(snum));
                                                            if (File.Exists(tDir))
                                                            {
                                                                mtList.Add(tDir);
                                                            }
                                                        }
                                                        else if (snum.IndexOf("../embeddings/") == 0)
                                                        {
                                                            string tDir = string.Format("{0}\\ppt\\embeddings\\{1}", uzDir, Path.GetFileName(snum));
                                                            if (File.Exists(tDir))
                                                            {
                                                                embList.Add(tDir);
                                                            }
                                                        }
                                                        else if (snum.IndexOf("../drawings/") == 0)
                                                        {
                                                            // A target ../drawings/data1.xml is followed through
                                                            // ppt\drawings\_rels\data1.xml.rels.
                                                            string drawdir = string.Format("{0}\\ppt\\drawings\\_rels\\{1}.rels", uzDir, Path.GetFileName(snum));
                                                            if (File.Exists(drawdir))
                                                            {
                                                                XmlDocument xdoc2 = new XmlDocument() { XmlResolver = null };
                                                                xdoc2.Load(drawdir);

                                                                foreach (XmlNode xn2 in xdoc2.DocumentElement.ChildNodes)
                                                                {
                                                                    if (xn2.Name == "Relationship")
                                                                    {
                                                                        string tar2 = xn2.Attributes["Target"].Value;
                                                                        if (tar2.IndexOf("../media/") == 0)
                                                                        {
                                                                            string tDir = string.Format("{0}\\ppt\\media\\{1}", uzDir, Path.GetFileName(tar2));
                                                                            if (File.Exists(tDir))
                                                                            {
                                                                                mtList.Add(tDir);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (!isSetThum)
                                        {
                                            // Rels files among the shared parts, for example
                                            // layouts and masters, are scanned too, so media they
                                            // use is included; embeddings they reference go
                                            // straight into embList.
                                            foreach (string specKey in slidesFiles)
                                            {
                                                if (specKey.EndsWith(".xml.rels"))
                                                {
                                                    XmlDocument xdoc = new XmlDocument() { XmlResolver = null };
                                                    xdoc.Load(specKey);
                                                    foreach (XmlNode xn in xdoc.DocumentElement.ChildNodes)
                                                    {
                                                        if (xn.Name == "Relationship")
                                                        {
                                                            string target = xn.Attributes["Target"].Value;
                                                            if (target.IndexOf("../media/") == 0)
                                                            {
                                                                string tDir = string.Format("{0}\\ppt\\media\\{1}", uzDir, Path.GetFileName(target));
                                                                if (File.Exists(tDir))
                                                                {
                                                                    sExtFiles.Add(tDir);
                                                                }
                                                            }
                                                            else if (target.IndexOf("../embeddings/") == 0)
                                                            {
                                                                string tDir = string.Format("{0}\\ppt\\embeddings\\{1}", uzDir, Path.GetFileName(target));
                                                                if (File.Exists(tDir))
                                                                {
                                                                    embList.Add(tDir);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // The growing shared media list is appended to this
                                        // output's media; duplicates fall away in dicFiles.
                                        mtList.AddRange(sExtFiles);
                                    }
                                    //处理文件中的超链接：      
                                    if (isConvertPath)
                                    {
                                        //源文件中的关联文件存储的目标文件的引用路径
                                        string absoluteCitationDir = string.Format("{0}.files", Path.GetFileNameWithoutExtension(sfile));
                                        string absoluteCitationUrlDir = GetAbsolutePath(absoluteCitationDir, sfile);  //绝对路径便于存储到当前目录
                                        if (absoluteCitationUrlDir.IndexOf("file:///") == 0)//正规化路径一定要，否则无法存储
                                        {
                                            absoluteCitationUrlDir = absoluteCitationUrlDir.Substring("file:///".Length);
                                        }
                                        // k numbers this output's copied files for the 01., 02.
                                        // naming and starts again at zero for each output.
                                        int k = 0;
                                        foreach (int spNum in sComSlideNums)
                                        {
                                            if (dicPageRelations.ContainsKey(spNum))
                                            {
                                                XmlDocument xdoc = new XmlDocument() { XmlResolver = null };
                                                xdoc.Load(dicPageRelations[spNum][1]);
                                                bool isChange = false;
                                                foreach (XmlNode xn in xdoc.DocumentElement.ChildNodes)
                                                {
                                                    if (xn.Name == "Relationship")
                                                    {
                                                        string type = xn.Attributes["Type"].Value;
                                                        if (type.EndsWith("/hyperlink"))//文件资源关联
                                                        {
                                                            string target = xn.Attributes["Target"].Value;
                                                            string absoluteUrlDir = GetAbsolutePath(target, pptFile);  //绝对路径便于访问
                                                            if (absoluteUrlDir.IndexOf("file:///") == 0)//正规化路径一定要，否则无法访问
                                                            {
                                                                string sAbsoluteSourceDir = absoluteUrlDir.Substring("file:///".Length);
                                                                // Percent escapes are decoded; a path beginning with
                                                                // two backslashes is skipped, leaving that link
                                                                // untouched.
                                                                sAbsoluteSourceDir = WebUtilityEx.UrlDecode(sAbsoluteSourceDir);
                                                                //预检  
                                                                if (sAbsoluteSourceDir.IndexOf("\\\\") == 0)
                                                                {
                                                                    //网络共享路径绝对路径但是无法访问,不处理
                                                                    continue;
                                                                }
                                                                // Fallbacks: the bare file name beside pptFile, then
                                                                // inside a folder named after this output's .files
                                                                // folder beside pptFile, e.g.
                                                                // D:\c\part1.files\report.doc.
                                                                if (!File.Exists(sAbsoluteSourceDir))
                                                                {
                                                                    sAbsoluteSourceDir = string.Format("{0}\\{1}", Path.GetDirectoryName(pptFile), Path.GetFileName(sAbsoluteSourceDir));
                                                                }
                                                                if (!File.Exists(sAbsoluteSourceDir))
                                                                {
                                                                    sAbsoluteSourceDir = string.Format("{0}\\{1}\\{2}", Path.GetDirectoryName(pptFile), absoluteCitationDir, Path.GetFileName(sAbsoluteSourceDir));
                                                                }
                                                                if (File.Exists(sAbsoluteSourceDir))
                                                                {
                                                                    try
                                                                    {
                                                                        string lsFileName = Path.GetFileName(sAbsoluteSourceDir);
                                                                        string tarnsCitationUrlDir = string.Empty;
                                                                        // Naming follows the second CopyPPTFile overload:
                                                                        // GUID names, or the original name after dot
                                                                        // collapsing and numeric-prefix stripping with a
                                                                        // two-digit counter, so 01.report.doc is saved again
                                                                        // as 01.report.doc for the first file.
                                                                        if (isLinkFileUseSName)
                                                                        {
                                                                            tarnsCitationUrlDir = string.Format("{0}\\{1}{2}",
                                                                                absoluteCitationUrlDir, Guid.NewGuid().ToString("N"), Path.GetExtension(lsFileName).ToLower());
                                                                        }
                                                                        else
                                                                        {
                                                                            //处理演示文稿关联文件命名混淆的情况
                                                                            for (int j = 0; j < 250; j++) //多处理.插值，但是不能无限去处理
                                                                            {
                                                                                if (lsFileName.IndexOf("..") < 0)
                                                                                {
                                                                                    break;
                                                                                }
                                                                                else
                                                                                {
                                                                                    lsFileName = lsFileName.Replace("..", ".");
                                                                                }
                                                                            }
                                                                            while (true)
                                                                            {
                                                                                string[] lsArrs = lsFileName.Split('.');
                                                                                if (lsArrs == null || lsArrs.Length <= 2)
                                                                                {
                                                                                    break;
                                                                                }
                                                                                if (Regex.IsMatch(lsArrs[0], @"^\d{1,}$"))
                                                                                {
                                                                                    lsFileName = lsFileName.Substring(lsFileName.IndexOf(".") + 1);
                                                                                }
                                                                                else
                                                                                {
                                                                                    break;
                                                                                }
                                                                            }

                                                                            tarnsCitationUrlDir = string.Format("{0}\\{1}.{2}", absoluteCitationUrlDir, (k + 1).ToString().PadLeft(2, '0'), lsFileName);
                                                                        }
                                                                        Directory.CreateDirectory(Path.GetDirectoryName(tarnsCitationUrlDir));
                                                                        File.Copy(sAbsoluteSourceDir, tarnsCitationUrlDir, true);

                                                                        if (isUseAbsolutePath)
                                                                        {
                                                                            //需要复制到独立的目录中，使得所有课件都只需要取目击目录下面的绝对路径即可，问题是考虑到是否比较容易看到资源文件，
                                                                            //是否能够直接查看呢，如果直接复制到了预定好的目录，则所有点击得到的都应该是绝对路径，这样我们可以使用#的办法来对关联链接自动的去确定文件的名字，源文件名字还是s前缀，课件则是连续数字和.分割加上源文件名字还是保留真实文件名，绝对路径给出之后会自动去跳转固定目录的文件达到一致效果
                                                                            string tempSavePath = string.Format("{0}PPTResourceFiles\\{1}", PowerPointControlLib.Globals.AppCommProgramDataWork, absoluteCitationDir);
                                                                            Directory.CreateDirectory(tempSavePath);
                                                                            string tempSaveFilePath = string.Format("{0}\\{1}", tempSavePath, Path.GetFileName(tarnsCitationUrlDir));
                                                                            File.Copy(tarnsCitationUrlDir, tempSaveFilePath, true);
                                                                            xn.Attributes["Target"].Value = GetAbsolutePath(Path.GetFileName(tempSaveFilePath), tempSaveFilePath);
                                                                        }
                                                                        else
                                                                        {
                                                                            xn.Attributes["Target"].Value = GetRelativePath(tarnsCitationUrlDir, sfile);
                                                                        }
                                                                        // A successful copy marks the rels file for saving
                                                                        // and advances the counter; a failed one is logged
                                                                        // and its Target kept.
                                                                        isChange = true;
                                                                        k++;
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        TRACEBoard.Logger.TestLog.WriteLogAndRow(ex.Message + ex.Source + ex.StackTrace,
                                                                                                                    "复制文件到指定的目录", "public static List<string> PowerPointSlideSplit(string pptFile, string dirPath, Dictionary<string, string> splitArgs, bool isConvertPath = false, bool isLinkFileUseSName = true)", false, false);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // The rels file is written back inside the shared
                                                // extraction folder, so a later output that includes
                                                // the same slide reads the rewritten Target instead
                                                // of the original one.
                                                if (isChange)
                                                {
                                                    XmlWriterSettings settings = new XmlWriterSettings();
                                                    settings.Indent = true;
                                                    settings.Encoding = new UTF8Encoding(false);
                                                    XmlWriter xwriter = XmlWriter.Create(dicPageRelations[spNum][1], settings);
                                                    xdoc.Save(xwriter);
                                                    xwriter.Close();
                                                }
                                            }
                                        }
                                    }
                                    //存储文件  
                                    Dictionary<string, string> dicFiles = new Dictionary<string, string>();
                                    // dicFiles maps each file to its folder inside the archive, so
                                    // <uzDir>\ppt\slides\slide2.xml goes to ppt/slides; a file
                                    // already present is not added twice.
                                    foreach (string f in slidesFiles)
                                    {
                                        if (!dicFiles.ContainsKey(f))
                                        {
                                            dicFiles.Add(f, Path.GetDirectoryName(f).Substring(uzDir.Length).Replace("\\", "/").Trim('/'));
                                        }
                                    }
                                    foreach (int sI in sComSlideNums)
                                    {
                                        if (dicPageRelations.ContainsKey(sI))
                                        {
                                            foreach (string f in dicPageRelations[sI])
                                            {
                                                if (!dicFiles.ContainsKey(f))
                                                {
                                                    dicFiles.Add(f, Path.GetDirectoryName(f).Substring(uzDir.Length).Replace("\\", "/").Trim('/'));
                                                }
                                            }
                                        }
                                    }
                                    foreach (string f in mtList)
                                    {
                                        if (!dicFiles.ContainsKey(f))
                                        {
                                            dicFiles.Add(f, Path.GetDirectoryName(f).Substring(uzDir.Length).Replace("\\", "/").Trim('/'));
                                        }
                                    }
                                    foreach (string f in embList)
                                    {
                                        if (!dicFiles.ContainsKey(f))
                                        {
                                            dicFiles.Add(f, Path.GetDirectoryName(f).Substring(uzDir.Length).Replace("\\", "/").Trim('/'));
                                        }
                                    }
                                    // The trimmed or original presentation.xml and its rels are
                                    // placed as ppt/presentation.xml and
                                    // ppt/_rels/presentation.xml.rels whatever folder they sit in.
                                    dicFiles.Add(newCanopyDir, "ppt");
                                    dicFiles.Add(newViewRelDir, "ppt/_rels");

                                    int bnum = 0;
                                    // The first number of the key picks the cover image: key 3,4
                                    // gives bnum 2 and uses pptThums[2]. An unparsable first entry
                                    // gives -1 and no cover change.
                                    int.TryParse(arrPNum[0], out bnum);
                                    bnum--;
                                    // The chosen image is passed to GetZoomImage with 256 by 256
                                    // and saved as JPEG over docProps/thumbnail.jpeg in the shared
                                    // extraction folder; when no image applies, the output carries
                                    // whichever thumbnail was last written there.
                                    if (!string.IsNullOrEmpty(thumbFile) && File.Exists(thumbFile) && pptThums != null && bnum >= 0 && bnum < pptThums.Length)
                                    {
                                        Image img = PowerPointControlLib.Comms.ToolsHelper.GetImageFromFile(pptThums[bnum]);
                                        if (img != null)
                                        {
                                            Image srcImg = img;
                                            img = PowerPointControlLib.Comms.ToolsHelper.GetZoomImage((Bitmap)img, new Size(256, 256));
                                            if (img != null)
                                            {
                                                img.Save(thumbFile, System.Drawing.Imaging.ImageFormat.Jpeg);
                                                img.Dispose();
                                            }
                                            srcImg.Dispose();
                                        }
                                    }

                                    // The selected files are zipped with UTF-8 entry names
                                    // straight to the output path.
                                    using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(System.Text.Encoding.UTF8))
                                    {
                                        foreach (string f in dicFiles.Keys)
                                        {
                                            zip.AddFile(f, dicFiles[f]);
                                        }
                                        zip.Save(sfile);
                                    }
                                }
                            }
                            catch
                            {
                                // Any exception while building this output drops it from the
                                // result list, without a log entry, and processing moves on to the
                                // next key.
                                lsFiles.Remove(sfile);
                            }
                            #endregion

                            //通知当前转换进度--------------------------notify progress--------------notify progress--------//
                            if (proRateCallback != null)
                            {
                                // The progress index counts outputs processed, clamped to the
                                // total. Each report runs on its own background thread, so the
                                // callback runs off the calling thread and reports may arrive out
                                // of order; callback exceptions are swallowed and the loop returns
                                // on its first pass.
                                int lsIdex = mx++;
                                int lsTCount = splitArgs.Count;
                                if (lsIdex > lsTCount)
                                {
                                    lsIdex = lsTCount;
                                }
                                Thread thd = new Thread(() =>
                                {
                                    while (true)
                                    {
                                        System.Windows.Forms.Application.DoEvents();
                                        try
                                        {
                                            proRateCallback(lsIdex, lsTCount);
                                        }
                                        catch
                                        { ;}
                                        System.Windows.Forms.Application.DoEvents();
                                        return;
                                    }
                                });
                                thd.IsBackground = true;
                                thd.Start();
                            }
                        }
                    }
                }
            }
            // The PowerPointHelper is disposed and the whole work folder, with the extracted
            // package, any converted PPTX and the trimmed copies, is deleted, ignoring errors;
            // output files and copied link targets remain.
            try
            {
                PPT.Dispose();
            }
            catch
            { ;}
            try
            {
                Directory.Delete(tmpWorksDir, true);
            }
            catch
            { ;}
            return lsFiles;
        }
        /// <summary>
        /// Written by FetchSlideThumbnailList: emptied at its start and given the exception message
        /// when it fails. As a static field it is shared by all callers and threads.
        /// </summary>
        public static string ErrInfo = string.Empty;
        #endregion
    }
}
