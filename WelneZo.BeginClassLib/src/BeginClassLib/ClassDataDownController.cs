using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using Newtonsoft.Json;

using FenmeNo.Logger;
using TraceBoard.Models.Objects.Cloud;
using System.ComponentModel;
using WelneZo.TBPUploadLib;
using System.Net;
using Ionic.Zip;

namespace WelneZo.BeginClassLib {
    /// <summary>
    /// 班级下载控制器
    /// </summary>
    public class ClassDataDownController {
        //下载完成的事件
        public event AsyncCompletedEventHandler DownloadCompleted;
        //下载进度条改变事件
        public event IntValueIncrementEventHandler ProgressChanged;
        /// <summary>
        /// Worker thread that runs ClassDatasCreateMethod; it is created and started only by Start.
        /// </summary>
        private Thread threadClassDatasCreate = null;
        //开始下载
        private bool IsStarted = false;

        //学生集合
        public ClassStudents StudentInfos { get; private set; }

        //小组集合
        public List<ClassGroupItem> GroupItems { get; private set; }

        //当前状态
        public CreateClassDataState DownStatus { get; private set; }

        /// <summary>
        /// 下载班级数据的独享
        /// </summary>
        public ClassDataDownController(ClassStudents studentInfos, List<ClassGroupItem> groupItems) {
            //设置属性值
            StudentInfos = studentInfos;
            GroupItems = groupItems;
        }

        /// <summary>
        /// 开启下载数据线程
        /// </summary>
        public void Start() {
            // Only the first call starts a worker; the flag is never reset, so one instance runs
            // its job at most once.
            if (IsStarted)
                return;
            IsStarted = true;
            // A background thread does not keep the process alive; both events are raised on this
            // thread, not on the caller's.
            threadClassDatasCreate = new Thread(ClassDatasCreateMethod) { IsBackground = true };
            threadClassDatasCreate.Start();
        }

        //开始创建班级数据
        private void ClassDatasCreateMethod() {
            // exErr keeps an exception that aborted the main steps and becomes Error in the
            // completion args; state stays Default unless a step records an error.
            Exception exErr = null;
            CreateClassDataState state = CreateClassDataState.Default;

            //初始化临时的目录
            string xmlFile = Path.Combine(Tb5DataHelper.TbpWorkFolderClassForTemp, "class.xml");

            // Any exception escaping this block skips the remaining steps, but copying and the
            // completion event below still run.
            try {
                TestLog.WriteLogAndRow(string.Format("TbpWork-Class-Temp: {0}", Tb5DataHelper.TbpWorkFolderClassForTemp), "void ClassDatasCreateMethod()", "56");

                //创建本地储存目录
                Directory.CreateDirectory(Path.GetDirectoryName(xmlFile));

                //1.创建XML班级数据信息文件
                XmlDocument xDocument = new XmlDocument();
                // Each run starts a fresh manifest holding only an empty <class> root, overwriting
                // any earlier class.xml in the temp folder.
                XmlDeclaration xDeclaration = xDocument.CreateXmlDeclaration("1.0", "utf-8", null);
                xDocument.AppendChild(xDeclaration);
                XmlElement xRootElement = xDocument.CreateElement("class");
                xDocument.AppendChild(xRootElement);
                xDocument.Save(xmlFile);

                // Reloaded as an XElement so file entries can be added with LINQ to XML; it is
                // written back before the photo step reads the file again.
                XElement xPElement = XElement.Load(xmlFile);

                // With null StudentInfos no students entry is written at all, and the photo step
                // is skipped too.
                if (this.StudentInfos != null) {
                    //学生数据
                    bool isSuccess = false;
                    try {
                        //新建学生信息文件
                        string studentsFile = Path.Combine(Tb5DataHelper.TbpWorkFolderClassForTemp, "students.json");
                        // File.CreateText overwrites any students.json left from an earlier run.
                        using (StreamWriter sw = File.CreateText(studentsFile))
                        {
                            sw.Write(JsonConvert.SerializeObject(this.StudentInfos));
                        }

                        // Enum values are stored as their names through ToString; the photo step
                        // later writes Completed the same way.
                        XElement xFileElement = new XElement("file",
                            new XAttribute("type", XmlClassFileType.Students),
                            new XAttribute("state", XmlClassState.Completed),
                            new XAttribute("path", studentsFile));
                        xPElement.Add(xFileElement);
                        // Success is set before the item loop, so if the loop throws, the
                        // Completed entry stays with only the items added so far.
                        isSuccess = true;

                        //循环添加学生文档记录
                        foreach (ClassStudentInfo info in this.StudentInfos.parray) {
                            // Each student starts as state None with an empty path; the photo step
                            // finds the item by id and marks it Completed with the local path.
                            xFileElement.Add(new XElement("item",
                                new XAttribute("id", info.psid),
                                new XAttribute("state", XmlClassState.None),
                                new XAttribute("path", string.Empty)));
                        }

                    }
                    catch (Exception ex) {
                        TestLog.WriteLogAndRow(ex.ToString(), "void ClassDatasCreateMethod()", "94");
                    }

                    // A None placeholder keeps a students entry in the manifest whenever
                    // StudentInfos was given, even after a failure.
                    if (!isSuccess) {
                        xPElement.Add(new XElement("file",
                            new XAttribute("type", XmlClassFileType.Students),
                            new XAttribute("state", XmlClassState.None),
                            new XAttribute("path", string.Empty)));
                    }
                }

                if (this.GroupItems != null) {
                    //小组数据
                    bool isSuccess = false;
                    try {
                        // Returns an empty string when nothing usable was found; a thrown download
                        // error lands in the catch below.
                        string xmlDatas = GetLastClassGroup();
                        if (!string.IsNullOrEmpty(xmlDatas)) {
                            // Content is wrapped in a <groups> root unless, after trimming and
                            // lowercasing, it already starts with one; for example "<group/>"
                            // becomes "<groups><group/></groups>".
                            if (!xmlDatas.Trim().ToLower().StartsWith("<groups>")) {
                                xmlDatas = string.Format("<groups>{0}</groups>", xmlDatas);
                            }
                            //将文件保存到本地
                            string groupFile = Path.Combine(Tb5DataHelper.TbpWorkFolderClassForTemp, "group.grp");
                            using (StreamWriter sw = File.CreateText(groupFile))
                            {
                                sw.Write(xmlDatas);
                            }

                            xPElement.Add(new XElement("file",
                                            new XAttribute("type", XmlClassFileType.Group),
                                            new XAttribute("state", XmlClassState.Completed),
                                            new XAttribute("path", groupFile)));

                            isSuccess = true;
                        }
                    }
                    catch (Exception ex) {
                        TestLog.WriteLogAndRow(ex.ToString(), "void ClassDatasCreateMethod()", "128");
                    }

                    // On failure a None group entry is written; the run is marked DownStuError
                    // only when group items existed, so an empty list adds the placeholder without
                    // an error.
                    if (!isSuccess) {
                        xPElement.Add(new XElement("file",
                                        new XAttribute("type", XmlClassFileType.Group),
                                        new XAttribute("state", XmlClassState.None),
                                        new XAttribute("path", string.Empty)));

                        //小组数据是必要的
                        if (this.GroupItems != null && this.GroupItems.Count > 0)
                            state = CreateClassDataState.DownStuError;
                    }
                }
                // The file entries must be on disk here because the photo step reloads class.xml
                // from the file.
                xPElement.Save(xmlFile);
                // Reports 50 here; the photo loop then reports its own percentage of students
                // handled.
                this.SetProgressValue(50);

                //2.下载学生头像
                if (this.StudentInfos != null && this.StudentInfos.parray != null && this.StudentInfos.parray.Count > 0) {
                    // Each photo result is saved to class.xml at once, so the file reflects
                    // progress even if a later student fails.
                    XmlDocument xFileDoc = new XmlDocument();
                    xFileDoc.Load(xmlFile);
                    // Each student has its own try, so one failure only logs and the loop
                    // continues with the next student.
                    for (int i = 0; i < this.StudentInfos.parray.Count; i++) {
                        try {
                            //对学生的图像进行获取操作
                            ClassStudentInfo info = this.StudentInfos.parray[i];
                            // Students without a photo URL keep state None, but the progress still
                            // advances for them.
                            if (!string.IsNullOrEmpty(info.pimg)) {
                                //先查看本地缓存里面是否存在图像
                                string localPath = Path.Combine(
                                    Path.GetDirectoryName(Path.GetDirectoryName(Tb5DataHelper.TbpWorkFolder)),
                                    "classdata", "students", info.psid + Path.GetExtension(info.pimg));

                                //创建目录
                                Directory.CreateDirectory(Path.GetDirectoryName(localPath));

                                //找到当前班级 -- 当前学生 照片文件的 Mark
                                string curStuImgMark = string.Empty;
                                // Cache files are named "{psid}_{mark}.ext" in the class's
                                // StuImages folder; an empty result means nothing is cached for
                                // this student.
                                string curStuImgCachePath = GetStuImgCachePath(Tb5DataHelper.ClassId, info.psid);
                                if (!string.IsNullOrEmpty(curStuImgCachePath)) {
                                    // The mark is the text after the first underscore; for example
                                    // "12_ab3.jpg" gives "ab3", which must equal the photo URL's
                                    // file name without extension, "ab3" for ".../ab3.png", for
                                    // the cache to be used.
                                    string curStuImgCachePathMark = Path.GetFileNameWithoutExtension(curStuImgCachePath);
                                    if (curStuImgCachePathMark.IndexOf("_") >= 0)
                                        curStuImgMark = curStuImgCachePathMark.Substring(curStuImgCachePathMark.IndexOf("_") + 1);
                                }

                                // 显示文件的Mark值必须一致
                                if (File.Exists(curStuImgCachePath) && Path.GetFileNameWithoutExtension(info.pimg) == curStuImgMark) {
                                    //存在本地缓存图片文件         
                                    File.Copy(curStuImgCachePath, localPath, true);

                                    //Refresh
                                    XmlNode itemNode = xFileDoc.SelectSingleNode(string.Format("//item[@id='{0}']", info.psid));
                                    // If no item with this id exists, itemNode is null and the
                                    // resulting exception is caught by the per-student catch.
                                    itemNode.Attributes["state"].Value = XmlClassState.Completed.ToString();
                                    itemNode.Attributes["path"].Value = localPath;
                                    xFileDoc.Save(xmlFile);
                                }
                                else {
                                    //下载并更新XML数据
                                    TestLog.WriteLogAndRow(string.Format("StudentPicUrl: {0}", info.pimg), "void ClassDatasCreateMethod()", "185");
                                    // Reached on a cache miss or when the cached mark differs from
                                    // the current photo URL.
                                    bool isDownSuccess = Tb5DataHelper.DownloadFile(info.pimg, localPath);
                                    if (isDownSuccess) {
                                        //Refresh
                                        XmlNode itemNode = xFileDoc.SelectSingleNode(string.Format("//item[@id='{0}']", info.psid));
                                        itemNode.Attributes["state"].Value = XmlClassState.Completed.ToString();
                                        itemNode.Attributes["path"].Value = localPath;
                                        xFileDoc.Save(xmlFile);
                                        // Stores the new photo under the URL's mark so the next
                                        // run can take it from the cache.
                                        SaveStuImgToCacheDir(Tb5DataHelper.ClassId, info.psid, localPath, Path.GetFileNameWithoutExtension(info.pimg));
                                    }
                                    else {
                                        //下载失败
                                        state = CreateClassDataState.DownStuError;
                                        // One failed photo marks the whole run DownStuError, but
                                        // the remaining students are still processed.
                                        TestLog.WriteLogAndRow("void ClassDatasCreateMethod()", "下载学生头像失败,请联系学习中管理员", "299");
                                    }
                                }
                            }
                        }
                        catch (Exception ex) {
                            TestLog.WriteLogAndRow(ex.ToString(), "void ClassDatasCreateMethod()", "200");
                        }
                        // Percentage of students handled, rounded; with 4 students, i = 0 gives 25
                        // and i = 3 gives 100.
                        this.SetProgressValue(Convert.ToInt32(Math.Round((i + 1) * 1.0 / this.StudentInfos.parray.Count * 100, 0)));
                    }
                }
            }
            catch (Exception ex) {
                // Logged and kept for the completion args; the run still goes on to copy and
                // notify.
                exErr = ex;
                TestLog.WriteLogAndRow(ex.ToString(), "void ClassDatasCreateMethod()", "223");
            }
            // Runs even after a failure, so whatever was written to the temp folder is published.
            this.CopyClassDatas(xmlFile);

            //最终状态是完成创建
            if (state == CreateClassDataState.Default)
                state = CreateClassDataState.Succeed;

            //完成的状态
            this.DownStatus = state;

            //完成的通知
            try {
                // UserState is 200 on success and the numeric state value otherwise; Cancelled is
                // always false and handler exceptions are swallowed.
                if (this.DownloadCompleted != null)
                    this.DownloadCompleted(this, new AsyncCompletedEventArgs(exErr, false,
                        this.DownStatus == CreateClassDataState.Succeed ? 200 : (int)this.DownStatus));
            }
            catch { }

        }
        /// <summary>
        /// Copies the whole temp class folder into the real class folder, but only if a manifest
        /// was written; errors are only logged.
        /// </summary>
        internal void CopyClassDatas(string xmlFile) {
            //做完任务后，拷贝文件
            try {
                if (File.Exists(xmlFile)) {
                    /////////////////////////////////////拷贝目录
                    //拷贝到真实的目录
                    Tb5DataHelper.CopyDir(
                        Tb5DataHelper.TbpWorkFolderClassForTemp,
                        Tb5DataHelper.TbpWorkFolderClass);
                }
            }
            catch (Exception ex) {
                TestLog.WriteLogAndRow(ex.ToString(), "void ClassDatasCreateMethod()", "215");
            }
        }

        //获取最新的班级小组数据
        private string GetLastClassGroup() {
            string xmlDatas = string.Empty;
            // Picks the group item with the largest puploadtime; ties keep the first, and items
            // with puploadtime of 0 or less are never chosen because ptime starts at 0.
            if (this.GroupItems != null && this.GroupItems.Count > 0) {
                long ptime = 0; string presUrl = string.Empty;
                foreach (ClassGroupItem info in this.GroupItems) {
                    if (ptime < info.puploadtime) {
                        ptime = info.puploadtime;
                        presUrl = info.presurl;
                    }
                }
                if (!string.IsNullOrEmpty(presUrl)) {
                    TestLog.WriteLogAndRow(string.Format("GroupUrl: {0}", presUrl), "private string GetLastClassGroup()", "261");
                    WebClient webClient = new WebClient() { Proxy = null, Encoding = Encoding.UTF8 };
                    // Up to three attempts 35 ms apart, repeated only while the reply is empty; an
                    // exception from DownloadString ends the loop and reaches the caller.
                    for (int i = 0; i < 3; i++) {
                        string _xmlDatas = webClient.DownloadString(presUrl);
                        if (!string.IsNullOrEmpty(_xmlDatas)) {
                            xmlDatas = _xmlDatas;
                            break;
                        }
                        System.Threading.Thread.Sleep(35);
                    }
                }
            }
            // Empty when there are no items, no URL was chosen, or all three replies were empty.
            return xmlDatas;
        }

        //进度数据
        private void SetProgressValue(int progressValue) {
            try {
                // Handler exceptions are swallowed so a failing listener cannot stop the worker
                // thread.
                if (this.ProgressChanged != null)
                    this.ProgressChanged(progressValue);
            }
            catch { }
        }

        //根据班级学生的ID得到最新的 班级-学生 的图像
        private static string GetStuImgCachePath(string classID, string stuID) {
            string result = string.Empty;
            // AppCommProgramDataWork is joined without a separator, so it must end with one for
            // the path to be "…StuImages/{classID}".
            string stuDir = string.Format("{0}StuImages{1}{2}", Tb5DataHelper.AppCommProgramDataWork,
                Path.DirectorySeparatorChar, classID);
            // Creating the folder first keeps GetFiles from throwing on a first run for this
            // class.
            Directory.CreateDirectory(stuDir);
            // Matches "{stuID}_*.*"; if several marks are cached, the first returned file is used.
            // With no match the result is empty and File.Exists on it is false.
            string[] stuPaths = Directory.GetFiles(stuDir, string.Format("{0}_*.*", stuID));
            if (stuPaths != null && stuPaths.Length > 0)
                result = stuPaths[0];
            return result;
        }

        //保存图像到本地
        private static void SaveStuImgToCacheDir(string classID, string stuID, string localPath, string mark) {
            try {
                // Produces "…StuImages/{classID}/{stuID}_{mark}{ext}", the name GetStuImgCachePath
                // searches for; the extension comes from the downloaded file.
                string newStuImgPath = string.Format("{0}StuImages{5}{1}{5}{2}_{3}{4}",
                        Tb5DataHelper.AppCommProgramDataWork, classID, stuID, mark,
                        Path.GetExtension(localPath), Path.DirectorySeparatorChar);
                Directory.CreateDirectory(Path.GetDirectoryName(newStuImgPath));
                // Overwrites a cached file with the same mark; errors are only logged, so a failed
                // cache copy does not fail the student.
                File.Copy(localPath, newStuImgPath, true);
            }
            catch (Exception ex) {
                TestLog.WriteLogAndRow(ex.ToString(), "static void SaveStuImgToCacheDir(string classID, string stuID, string localPath, string mark)", "313");
            }
        }
    }
}
