/*
 * Receives lesson files and starts, checks and backs up a class session, keeping files on disk,
 * the database and the history XML in step. A file arrives either as a network stream (a 4-byte
 * length, then gzip data written to a .tbk file) or as a local file copy, and is then packed into
 * a zip next to it. StartNewClass reads the package config, finds the default package resource,
 * opens it in a preview page and saves a new User row plus the shared lesson record
 * `_global.Current`. ReloadLessionState loads that lesson record detached, so later contexts can
 * attach it and write it back. BackupClassData copies the lesson folders into the history
 * directory and calls DataContext.SwitchToReviewClassModel, then CreateBackXml and
 * UpdateResourcesPath, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Enums;
using TraceBoard.Core;
using TraceBoard.Models.Data;
using TraceBoard.Models.ClassModel.Data;
using System.IO;
using System.Data.Entity;
using System.Xml;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Models.Activities;
using System.Threading;
using TraceBoard.Models.Exceptions;
using Newtonsoft.Json;
using TraceBoard.Internationality;
using TRACEBoard.Logger;
using System.Xml.Linq;
using Ionic.Zip;
using System.Configuration;


namespace TraceBoard.Models.ClassModel
{
    partial class Global
    {
        #region 开始新课程相关

        /// <summary>
        /// 上传课件压缩包并解压
        /// </summary>
        /// <param name="zipFilePath"></param>
        /// <param name="stream"></param>
        [System.Obsolete]
        private void uploadCompressedFile(string zipFilePath, System.IO.Stream stream)
        {
            //读取前4个字节，获取后面的字节长度
            byte[] buffer = new byte[1024];
            stream.Read(buffer, 0, 4);
            // The first four bytes hold the expected decompressed length, read by BitConverter in
            // machine byte order: on a little-endian machine the bytes 00 04 00 00 give 1024. The
            // length is compared against bytes read out of the gzip stream, so it counts
            // decompressed bytes, not bytes on the wire.
            int expectedLength = BitConverter.ToInt32(buffer, 0);
            int currentLength = 0;
            Logger.Instance.Info("传输文件大小为：" + expectedLength.ToString());
            // A zero length is rejected before any file on disk is touched.
            if (expectedLength == 0)//文件内容为0
            {
                throw new ClassModelException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "File Length"));
            }
            try
            {
                //接收文件并解压.
                string fileZipPath = zipFilePath.Replace(".zip", ".tbk");//解压后的文件路径.

                //文件存在先删除.
                if (File.Exists(fileZipPath))
                {
                    File.Delete(fileZipPath);
                }

                // FileMode.Create makes a new file or truncates an old one, so the .tbk path
                // always ends up holding only this transfer's data.
                using (System.IO.FileStream fs = new System.IO.FileStream(fileZipPath, FileMode.Create))
                {
                    // leaveOpen is true, so disposing the gzip wrapper leaves the caller's stream
                    // open; the caller still owns it.
                    using (Ionic.Zlib.GZipStream gzip = new Ionic.Zlib.GZipStream(stream, Ionic.Zlib.CompressionMode.Decompress, true))
                    {
                        // The loop ends once the running total reaches or passes expectedLength,
                        // or when the gzip stream returns no more data. A stream that ends early
                        // is caught by the length check in finally.
                        while (currentLength < expectedLength)
                        {
                            int length = gzip.Read(buffer, 0, 1024);
                            if (length <= 0)
                            {
                                break;
                            }
                            fs.Write(buffer, 0, length);
                            currentLength += length;
                        }
                    }
                }

                //文件存在先删除.
                if (File.Exists(zipFilePath))
                {
                    File.Delete(zipFilePath);
                }

                // The old zip was deleted first, so this builds a fresh archive holding just the
                // .tbk file at its root (empty directory path in the archive).
                using (ZipFile zip = new ZipFile())
                {
                    zip.AddFile(fileZipPath, "");
                    zip.Save(zipFilePath);
                }
            }
            catch (ClassModelException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_015"), e);
            }
            finally
            {
                Logger.Instance.Info("接收文件大小为：" + currentLength.ToString());
                // An exception thrown inside finally replaces any exception coming from the catch
                // blocks. A short transfer therefore surfaces as classmodel_message_015 even when
                // another error caused it.
                if (currentLength < expectedLength)
                {
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_015"));
                }
            }
        }

        /// <summary>
        /// 上传课件压缩包并解压
        /// </summary>
        /// <param name="zipFilePath"></param>
        /// <param name="filePath"></param>
        private void uploadCompressedFile(string zipFilePath, string filePath)
        {
            Logger.Instance.Debug("Global::uploadCompressedFile(zipFilePath={0}, filePath={1})", zipFilePath, filePath);

            try
            {
                // Both paths come from the zip path. For example, "D:\cls\l1.zip" gives
                // "D:\cls\l1.tbk", the file that is put inside the zip.
                string tbkFilePath = zipFilePath.Replace(".zip", ".tbk");

                //文件存在先删除.
                if (File.Exists(tbkFilePath))
                {
                    File.Delete(tbkFilePath);
                }

                //重命名
                File.Copy(filePath, tbkFilePath);

                //文件存在先删除.
                if (File.Exists(zipFilePath))
                {
                    File.Delete(zipFilePath);
                }

                // Same packing step as the stream overload. The source file at filePath was copied
                // rather than moved, so it stays in place after the zip is built.
                using (ZipFile zip = new ZipFile())
                {
                    zip.AddFile(tbkFilePath, "");
                    zip.Save(zipFilePath);
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error("uploadCompressedFile：{0}", e);

                // Every failure here, from the copy, a delete or the zip save, is logged and then
                // rethrown as classmodel_message_015 with the original as inner exception.
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_015"), e);
            }
        }

        /// <summary>
        /// 上传课件
        /// </summary>
        /// <param name="tbkFilePath"></param>
        /// <param name="stream"></param>
        /// <param name="generateJpg">生成pic</param>
        private void uploadFile(string tbkFilePath, System.IO.Stream stream, bool generateJpg = false)
        {
            // 读取前4个字节，获取后面的字节长度.
            byte[] buffer = new byte[1024];

            stream.Read(buffer, 0, 4);

            // Same 4-byte length prefix as the stream overload of uploadCompressedFile. The value
            // counts decompressed bytes.
            int expectedLength = BitConverter.ToInt32(buffer, 0);

            int currentLength = 0;

            Logger.Instance.Info("传输文件大小为：" + expectedLength.ToString());

            if (expectedLength == 0)
            {
                // 文件内容为0.
                throw new ClassModelException(string.Format(ResourceCulture.Instance.GetString("common_message_002"), "File Length"));
            }
            try
            {
                // This inner try only logs decompression or write errors and lets the method go
                // on. The finally block then decides failure by comparing the received byte count
                // with expectedLength.
                try
                {
                    //接收文件
                    using (System.IO.FileStream fs = System.IO.File.Create(tbkFilePath))
                    {
                        using (Ionic.Zlib.GZipStream gzip = new Ionic.Zlib.GZipStream(stream, Ionic.Zlib.CompressionMode.Decompress, true))
                        {
                            while (currentLength < expectedLength)
                            {
                                int length = gzip.Read(buffer, 0, 1024);
                                if (length <= 0)
                                {
                                    break;
                                }
                                fs.Write(buffer, 0, length);
                                currentLength += length;
                            }

                            fs.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    JApplication.Current.Logger.Error("解压缩网络流出错：{0} {1} {2}", ex.ToString(), currentLength, expectedLength);
                }

                // When images are asked for, they go to an "image" folder beside the .tbk file,
                // created if missing. If ExportTbk2Jpg returns false, the ClassModelException
                // below is rethrown unchanged by the first catch.
                if (generateJpg)
                {
                    string dir = Path.GetDirectoryName(tbkFilePath);

                    string imageDir = Path.Combine(dir, "image");

                    if (!Directory.Exists(imageDir))
                    {
                        Directory.CreateDirectory(imageDir);
                    }

                    //生成图片
                    if (!Common.ExportTbk2Jpg(tbkFilePath, imageDir))
                    {
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_015"));
                    }
                }
            }
            catch (ClassModelException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                JApplication.Current.Logger.Error("文件上传出错：{0}", e.ToString());
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_015"), e);
            }
            finally
            {
                Logger.Instance.Info("接收文件大小为：" + currentLength.ToString());
                // Same rule as the other stream overload: a byte count below expectedLength throws
                // here, which overrides any exception from the catch blocks.
                if (currentLength < expectedLength)
                {
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_015"));
                }
            }
        }

        /// <summary>
        /// 开始新课程
        /// </summary>
        /// <param name="rsid"></param>
        /// <param name="connectionId"></param>
        /// <param name="ip"></param>
        /// <param name="welneZoInfo"></param>
        private void StartNewClass(string rsid, long connectionId, string ip, WelneZoClassInfo welneZoInfo)
        {
            Logger.Instance.Debug("Global::StartNewClass()");

            using (DataContext ctx = new DataContext())
            {
                // The package config is read and the class data initialised before the Resources
                // query, so the lookup sees the data loaded for this teacher and lesson.
                ReadPackageConfig(rsid, welneZoInfo.TeacherId, welneZoInfo.LessionId);

                classroomInstance.InitClassData();

                Resource res = ctx.Resources.FirstOrDefault(r => r.PackageId == PackageIds.LessionDefaultPackageId);

                // Starting needs a resource in the default lesson package that has a non-empty
                // path; otherwise the start is aborted with classmodel_message_006.
                if (res == null || string.IsNullOrEmpty(res.Path))
                {
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_006"));
                }

                // The extension is lower-cased before comparing, so "Lesson.TBK" counts as .tbk
                // while "Lesson.pptx" does not.
                bool isPptClass = System.IO.Path.GetExtension(res.Path).ToLower() == ".tbk";


                //隐藏画笔栏(总是隐藏).
                if (isPptClass)
                {
                    ClassroomFacade.Instance.Board.FullScreen(welneZoInfo.BookHandle);
                }

                // The new User row is only queued on the context. It is written by the SaveChanges
                // call below, so if page.Open throws first, the row is dropped when the context is
                // disposed.
                ctx.Users.Add(new User()
                {
                    UserId = "04DC56B4B5CB49B3B6A765ED83D77C73",
                    ConnectionId = connectionId,
                    UserType = 3,
                    IsOnline = true,
                    LastActiveTime = DateTime.Now.Ticks,
                    IpAddress = ip,
                    LessionId = welneZoInfo.LessionId
                });

                //start Class
                _global.Current.MainHandle = (int)welneZoInfo.BookHandle;

                IPreviewPage page = null;

                // A .tbk resource opens a WelneZo preview page at screen index -1. Any other
                // extension opens a PPTPage preview on the default primary screen.
                if (isPptClass)
                {
                    ClassConfig.Instance.IsPptClass = false;

                    page = ClassroomFacade.Instance.Preview.GetPage(PreviewType.WelneZo, -1, true);
                }
                else
                {
                    ClassConfig.Instance.IsPptClass = true;

                    //优化启动速度
                    if (ClassConfig.Instance.PPTEnvironmentStatus < 50)
                    {
                        page = ClassroomFacade.Instance.Preview.GetPage(PreviewType.PPTPage, ClassroomFacade.Instance.Preview.DefaultPrimaryScreenIndex, true);
                    }
                    else
                    {
                        page = ClassroomFacade.Instance.Preview.GetPage(PreviewType.PPTPage, ClassroomFacade.Instance.Preview.DefaultPrimaryScreenIndex, true);
                    }
                }

                // The resource opens against the same book handle that was just stored in
                // MainHandle.
                page.Open(res.Path, welneZoInfo.BookHandle);


                // Blocks the calling thread for 500 ms between opening the page and recording the
                // lesson status, start time and screen index.
                Thread.Sleep(500);


                _global.Current.LessionStatus = 4;
                _global.Current.StartTime = DateTime.Now.Ticks;
                _global.Current.PrimaryScreenIndex = Common.GetDefaultPrimaryScreenIndex();

                // The first SaveChanges writes the queued User. Current is then attached as
                // Modified so that all its columns are updated, because it is held detached (see
                // ReloadLessionState). It is detached again so it is no longer tied to this
                // context once the context is disposed.
                ctx.SaveChanges();

                ctx.Entry(_global.Current).State = System.Data.Entity.EntityState.Modified;
                ctx.SaveChanges();
                ctx.Entry(_global.Current).State = System.Data.Entity.EntityState.Detached;
            }
        }
        #endregion

        #region 删除testing
        /// <summary>
        /// 加载试题 (下发试题包)
        /// </summary>
        public T ParserTestingJsonObject<T>(string fileUrl)
        {
            T parsed = default(T);

            Logger.Instance.Debug("Global::ParserTestingJsonObject(file={0})", fileUrl);

            try
            {
                // The lock stops two threads in this process from reading JSON files through this
                // method at the same time.
                lock (syncReadJson)
                {
                    //Read Json String
                    using (FileStream fileStream = File.Open(fileUrl, FileMode.Open))
                    {
                        using (StreamReader reader = new StreamReader(fileStream))
                        {
                            string jsonString = reader.ReadToEnd();
                            //反序列化Json为对象
                            reader.Close();
                            fileStream.Close();
                            // The whole file is read into a string before parsing, so the file
                            // handle is closed before deserialisation starts.
                            parsed = JsonConvert.DeserializeObject<T>(jsonString);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("解析试题Json错误, 请检查试题格式是否正确, path={0}", fileUrl);
                Logger.Instance.Error(ex.Message);
                Logger.Instance.Error(ex.StackTrace);

                // Any failure, whether a missing file (FileMode.Open) or JSON that does not fit T,
                // becomes classmodel_message_031. The original exception appears only in the log.
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_031"));
            }
            return parsed;
        }
        #endregion

        #region 重连课堂
        /// <summary>
        /// 重载课堂状态
        /// </summary>
        private void ReloadLessionState()
        {
            Logger.Instance.Debug("Global::ReloadLessionState()");

            using (DataContext ctx = new DataContext())
            {
                // Picks the first lesson whose ServerAddress equals the configured one. It is
                // detached so it can later be attached and saved by another context, as
                // StartNewClass does.
                Current = ctx.Lessions.FirstOrDefault(l => l.ServerAddress == Config.ServerAddress);

                ctx.Entry(Current).State = System.Data.Entity.EntityState.Detached;
            }
        }

        private void CheckLessionIsNull()
        {
            Logger.Instance.Debug("Global::CheckLessionIsNull()");

            // Precondition for lesson operations: a Current lesson with a null or empty LessionId
            // is rejected with classmodel_message_039.
            if (string.IsNullOrEmpty(this.Current.LessionId))
            {
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_039"));
            }
        }

        private void CheckAndAddTimelyTestPackage()
        {
            Logger.Instance.Debug("Global::CheckAndAddTimelyTestPackage()");

            // Check-then-insert under a lock, so concurrent callers of this method in this process
            // cannot both find no row and add two.
            lock (syncViewPackageCount)
            {
                using (DataContext ctx = new DataContext())
                {
                    // A match needs both the current timely testing id and type "testing"; a
                    // package with the same id but another type does not count.
                    IQueryable<Package> testPackage = ctx.Packages.Where(p => p.PackageId == Current.CurrentTimelyTestingId && p.PackageType == "testing");

                    if (testPackage.Count() <= 0)
                    {
                        ctx.Packages.Add(new Package()
                        {
                            LessionId = Current.LessionId,
                            PackageId = Current.CurrentTimelyTestingId,
                            PackageType = "testing"
                        });
                        ctx.SaveChanges();
                    }
                }
            }
        }
        #endregion

        #region 回顾当前课堂
        private Enums.CloudResourceType2 GetCloudResourceType(string packgeType)
        {
            // Matching is exact and case-sensitive. "selfprobe" and "groupprobe" both map to
            // Probe, while "Activity" or any unknown type gives the cast value -1, which is not a
            // named member.
            Enums.CloudResourceType2 cloudResourceType = (Enums.CloudResourceType2)(-1);
            if (packgeType == "examination")
            {
                cloudResourceType = CloudResourceType2.Examination;
            }
            else if (packgeType == "activity")
            {
                cloudResourceType = CloudResourceType2.Activity;
            }
            else if (packgeType == "selfprobe" || packgeType == "groupprobe")
            {
                cloudResourceType = CloudResourceType2.Probe;
            }

            return cloudResourceType;
        }

        public void BackupClassData()
        {
            try
            {
                // A ReviewclassMaxCount of zero or less turns backup off entirely: no files, XML
                // or database paths are touched.
                if (Global.Instance.Config.ReviewclassMaxCount <= 0)
                {
                    return;
                }

                if (File.Exists(ClassConfig.Instance.HistoryXml))
                {
                    XDocument doc = XDocument.Load(ClassConfig.Instance.HistoryXml);

                    // Trims history before adding the new entry. With a maximum of 5 and 5 Lession
                    // elements, the first one in document order is removed together with its
                    // folder, leaving 4. Only one element is removed per call.
                    if (doc.Descendants("Lession").Count() >= Global.Instance.Config.ReviewclassMaxCount)
                    {
                        XElement item = doc.Descendants("Lession").FirstOrDefault();
                        string lessionPath = Path.Combine(ClassConfig.Instance.HistoryClassDir, item.Attribute("lessioncode").Value);

                        if (item != null)
                        {
                            item.Remove();
                            doc.Save(ClassConfig.Instance.HistoryXml);
                        }

                        if (Directory.Exists(lessionPath))
                        {
                            Directory.Delete(lessionPath, true);
                        }
                    }
                }

                // The class directory is initialised for the current lesson before ClassDir and
                // HistoryClassDir are read below.
                Global.Instance.InitClassDir(Global.Instance.Current.LessionId);

                string classDir = Global.Instance.Config.ClassDir;

                string historyClassDir = Global.Instance.Config.HistoryClassDir;

                if (!Directory.Exists(historyClassDir))
                {
                    Directory.CreateDirectory(historyClassDir);
                }

                //ppt备课
                string originalPath = Path.Combine(classDir, Global.Instance.Current.LessionId, _global.Current.Code);

                string targetPath = Path.Combine(historyClassDir, _global.Current.Code);
                // Any earlier backup under the same lesson code is removed so the copies below
                // start from an empty target.
                if (Directory.Exists(targetPath))
                {
                    Directory.Delete(targetPath, true);
                }

                Common.CopyDirectory(originalPath, historyClassDir);

                //上传文件路径也要考虑进去
                if (Directory.Exists(Path.Combine(classDir, Global.Instance.Current.LessionId, "upload")))
                {                    
                    // The lesson's upload folder is copied into historyClassDir\Code. This matches
                    // how UpdateResourcesPath rewrites upload paths.
                    Common.CopyDirectory(Path.Combine(classDir, Global.Instance.Current.LessionId, "upload"),
                        targetPath); 
                }

                string dataDir = Path.Combine(classDir, "data");
                Common.CopyDirectory(dataDir, targetPath);       

                // This is the same path as targetPath: HistoryClassDir combined with the lesson
                // code.
                string dbPath = Path.Combine(Global.Instance.Config.HistoryClassDir, Global.Instance.Current.Code);

                // The switch comes after the files are copied. CreateBackXml and
                // UpdateResourcesPath run after it, so UpdateResourcesPath's new DataContext is
                // created after the switch.
                DataContext.SwitchToReviewClassModel(dbPath);

                CreateBackXml(Global.Instance.Config.HistoryXml, Global.Instance.Current.LessionId);

                //更新资源路径
                UpdateResourcesPath(Global.Instance.Config.HistoryClassDir);
            }
            catch (Exception ex)
            {
                // Every error is logged and swallowed, so callers get no exception. Steps that
                // finished before the error, such as copied folders or a trimmed history entry,
                // stay as they are.
                Logger.Instance.Error("Global::BackupClassData, error={0}", ex);
            }
        }

        private void UpdateResourcesPath(string historyPath)
        {
            using (DataContext ctx = new DataContext())
            {
                // Loads every resource so each stored path can be rewritten in memory before one
                // SaveChanges.
                var query = ctx.Resources.Select(r => r).ToList();

                query.ForEach(r => {
                    if (r.Path.Contains(Path.Combine(Instance.Config.ClassDir, Current.LessionId, "upload")))
                    {
                        r.Path = r.Path.Replace(Path.Combine(Instance.Config.ClassDir, Current.LessionId), Path.Combine(historyPath, Current.Code));
                    }
                    else
                    {
                        r.Path = r.Path.Replace(Path.Combine(Instance.Config.ClassDir, Current.LessionId), historyPath);
                    }
                });

                ctx.SaveChanges();
            }
        }

        /// <summary>
        /// 创建回顾课程目录下的Xml文件(用于回顾课程查询)
        /// </summary>
        /// <param name="path"></param>
        /// <param name="lessionid"></param>
        private void CreateBackXml(string path, string lessionid)
        {
            //从HISTORY里面获取课堂日期时间
            if (File.Exists(Global.Instance.Config.HistoryConfig))
            {
                // ClassDate and ClassTime are filled from the StartClassTime node's date and time
                // attributes only when they are still empty. Values already set are kept.
                XmlDocument doc = new XmlDocument();

                doc.Load(Global.Instance.Config.HistoryConfig);

                if (string.IsNullOrEmpty(Global.Instance.Config.ClassDate))
                {
                    Global.Instance.Config.ClassDate = doc.SelectSingleNode("OtherAttribute/StartClassTime").Attributes["date"].Value;
                }
                if (string.IsNullOrEmpty(Global.Instance.Config.ClassTime))
                {
                    Global.Instance.Config.ClassTime = doc.SelectSingleNode("OtherAttribute/StartClassTime").Attributes["time"].Value;
                }
            }

            // With no history file, a new HistoryClass root is built holding just this lesson.
            // Otherwise the existing file gets a new entry appended.
            if (!File.Exists(path))
            {
                XmlDocument doc = new XmlDocument();
                XmlElement element = doc.CreateElement("HistoryClass");
                doc.AppendChild(element);

                XmlElement lessionElement = doc.CreateElement("Lession");

                XmlAttribute attrCode = doc.CreateAttribute("lessioncode");
                attrCode.Value = Global.Instance.Current.Code;

                string pointName = string.Empty;
                string dtString = string.Empty;
                // The "language" app setting picks the label: 0 uses the Chinese label with date
                // and time as stored. Any other number uses "WelneZo" with reformatted values.
                if (int.Parse(ConfigurationManager.AppSettings["language"]) == 0)//中文 
                {
                    pointName = "电子教案";
                    dtString = Global.Instance.Config.ClassDate + " " + Global.Instance.Config.ClassTime;
                }
                else
                {
                    pointName = "WelneZo";
                    DateTime time = Convert.ToDateTime(Global.Instance.Config.ClassDate);
                    // The date is reformatted to day/month/year and the time to a 12-hour clock
                    // with an AM/PM designator, both parsed and formatted with the current
                    // culture.
                    dtString = time.ToString("dd/MM/yyyy")
                         + " " + Convert.ToDateTime(Global.Instance.Config.ClassTime).ToString("hh:mm tt"); ;
                }

                // An existing PointName is kept; only an empty one is built from label, date and
                // time.
                if (string.IsNullOrEmpty(Global.Instance.Current.PointName))
                {
                    Global.Instance.Current.PointName = string.Format("{0} {1}", pointName, dtString);
                }
                XmlAttribute attrName = doc.CreateAttribute("lessionname");
                attrName.Value = Global.Instance.Current.PointName;

                XmlAttribute attrDate = doc.CreateAttribute("lessiondate");
                attrDate.Value = Global.Instance.Config.ClassDate;

                XmlAttribute attrTime = doc.CreateAttribute("lessiontime");
                attrTime.Value = Global.Instance.Config.ClassTime;

                lessionElement.Attributes.Append(attrCode);
                lessionElement.Attributes.Append(attrName);
                lessionElement.Attributes.Append(attrDate);
                lessionElement.Attributes.Append(attrTime);

                element.AppendChild(lessionElement);
                doc.Save(path);
            }
            else
            {
                // Any entry with the same lesson code is removed and saved before the file is
                // reloaded with XmlDocument. Each code then appears once, and the new entry goes
                // to the end, away from the first position that BackupClassData trims.
                XDocument xdoc = XDocument.Load(path);
                XElement lessionElement = (from t in xdoc.Descendants("Lession")
                                 where t.Attribute("lessioncode").Value == Global.Instance.Current.Code
                                 select t).FirstOrDefault();
                if (lessionElement != null)
                {
                    lessionElement.Remove();
                    xdoc.Save(path);
                }

                #region 由于XML文件在备课时已经生成  这里直接添加节点即可

                XmlDocument doc = new XmlDocument();
                doc.Load(path);

                XmlElement loneNode = doc.CreateElement("Lession");
                XmlAttribute attrCode = doc.CreateAttribute("lessioncode");
                attrCode.Value = Global.Instance.Current.Code;

                string pointName = string.Empty;
                if (int.Parse(ConfigurationManager.AppSettings["language"]) == 0)//中文 
                {
                    pointName = "电子教案";
                }
                else
                {
                    pointName = "WelneZo";
                }

                // Unlike the new-file branch, the name here uses ClassDate and ClassTime exactly
                // as stored, for either language.
                if (string.IsNullOrEmpty(Global.Instance.Current.PointName))
                {
                    Global.Instance.Current.PointName = string.Format("{0} {1} {2}", pointName, Global.Instance.Config.ClassDate, Global.Instance.Config.ClassTime);
                }
                XmlAttribute attrName = doc.CreateAttribute("lessionname");
                attrName.Value = Global.Instance.Current.PointName;
                XmlAttribute attrDate = doc.CreateAttribute("lessiondate");
                attrDate.Value = Global.Instance.Config.ClassDate;
                XmlAttribute attrTime = doc.CreateAttribute("lessiontime");
                attrTime.Value = Global.Instance.Config.ClassTime;

                loneNode.Attributes.Append(attrCode);
                loneNode.Attributes.Append(attrName);
                loneNode.Attributes.Append(attrDate);
                loneNode.Attributes.Append(attrTime);

                // The new entry goes under the existing root element, after all entries already in
                // the file.
                doc.DocumentElement.AppendChild(loneNode);

                doc.Save(path);

                #endregion
            }
        }
        /// <summary>
        /// 初始化课程目录
        /// </summary>
        /// <param name="lessionID"></param>
        public void InitClassDir(string lessionID)
        {
            // Forwards to Config.InitClassDir for the given lesson id.
            Config.InitClassDir(lessionID);
        }
        #endregion


        public string GetLessonPathByReviewClass(string dbPath)
        {
            using (DataContext dataContext = new DataContext())
            {
                // Returns the path of the default lesson package's resource, or an empty string
                // when no such resource exists.
                Resource resource = dataContext.Resources.FirstOrDefault(r => r.PackageId == PackageIds.LessionDefaultPackageId);
                if (resource == null)
                {
                    return string.Empty;
                }

                return resource.Path;
            }
        }
    }
}
