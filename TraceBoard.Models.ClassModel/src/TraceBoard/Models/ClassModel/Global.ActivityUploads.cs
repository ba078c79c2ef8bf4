/*
 * Records classroom activity uploads and timed-test answers for the current lesson. Files go under
 * the class directory through uploadCompressedFile or uploadFile, and the matching Package and
 * Resource rows are written through a DataContext that each method creates and disposes itself.
 * For activity resources, status 3 writes into the teacher's existing resource path, while status
 * 2 builds a new folder and zip name, creates or updates the package and adds a resource row.
 * Student activity results are kept as one row per package and user and read back by Order.
 * EnsurePathUnderDirectory checks the paths built from request values against the class directory
 * before anything is created there.
 */
using System;
using System.Linq;
using System.Text;
using TraceBoard.Models.Data;
using TraceBoard.Models.Objects;
using System.IO;
using System.Windows.Forms;
using TraceBoard.Internationality;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.ClassModel.Data;
using Newtonsoft.Json;
using System.Security;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Core;
using TRACEBoard.Logger;

namespace TraceBoard.Models.ClassModel
{
    internal partial class Global
    {
        /// <summary>
        /// 上传课堂活动资源
        /// </summary>
        /// <param name="fileType">文件类型，如doc,ppt,jpg,gif,png,bmp,rm,rmvb,avi,swf,mp3,wma等</param>
        /// <param name="status">文件类型，如1：本地资源；2：课堂资源；3：课堂共享资源</param>
        /// <returns>返回文件Url</returns>
        [Obsolete]
        public ClassAcitivityInfo  UploadClassAcitivityResource(string usrId, string packageId, string packageType, string fileType, int status, string ractivityname, Stream stream)
        {
            // The lesson check runs before any database or file work, so nothing is written when
            // it fails.
            CheckLessionIsNull();
            using ( var dc = new Data.DataContext())
            {
                var info = new ClassAcitivityInfo();
                // Only statuses 3 and 2 are handled; any other value skips both branches and
                // returns an info whose fields are all unset.
                if (status == 3)
                {
                    // First throws InvalidOperationException when no activity package has this id,
                    // so a missing package surfaces as that exception rather than as the
                    // ClassModelException below.
                    var pk = dc.Packages.First(p => p.PackageType == "activity" && p.PackageId == packageId);
                    if (pk.Status == "NotExists")
                    {
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_037"));
                    }

                    // The shared resource is the teacher's own row for this package, and its
                    // stored Path is both the write target and the returned URL.
                    var resource = dc.Resources.FirstOrDefault(r => r.PackageId == packageId && r.UserId == this.Teacher.UserId);
                    if (resource == null)
                    {
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_037"));
                    }
                    uploadCompressedFile(resource.Path, stream);
                    info.pactivityid = packageId;
                    info.pactivityname = pk.PackageName;
                    info.pactivityurl = resource.Path.GetUrl();
                }
                else if (status == 2)
                {
                    // 生成存储路径
                    var rid = Guid.NewGuid().ToString();
                    // Two independent GUIDs are used: the hyphenated one names the zip file and
                    // the 32-hex-digit "N" one names the folder and becomes ResourceId, so folder
                    // and file names differ.
                    string rfilename = string.Format("{0}.{1}", rid, "zip");
                    var ruuid = Guid.NewGuid().ToString("N");
                    // The layout is ClassDir/LessionId/packageType/packageId/ruuid; this stream
                    // overload has no Current.Code segment, unlike the path overload.
                    var path = System.IO.Path.Combine(ClassConfig.Instance.ClassDir, Current.LessionId, packageType, packageId, ruuid);
                    // The check comes before CreateDirectory, so a packageType or packageId
                    // containing ".." or a rooted path is rejected before any folder outside
                    // ClassDir is made.
                    EnsurePathUnderDirectory(ClassConfig.Instance.ClassDir, path);
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    var rfilePath = System.IO.Path.Combine(path, rfilename);

                    // 上传资源
                    uploadCompressedFile(rfilePath, stream);
                    
                    // 保存动态数据
                    var pack = dc.Packages.Find(packageId);
                    // Find looks the package up by key; an existing package has its name, type and
                    // status overwritten instead of being added again, so status becomes "2"
                    // either way.
                    if (pack == null)
                    {
                        dc.Packages.Add(new Package()
                        {
                            LessionId = this.Current.LessionId,
                            PackageId = packageId,
                            PackageName = ractivityname,
                            PackageType = "activity",
                            Status = status.ToString()
                        });
                    }
                    else
                    {
                        pack.PackageName = ractivityname;
                        pack.PackageType = "activity";
                        pack.Status = status.ToString();
                    }
                    // The package is committed before the resource row that points at it is added;
                    // if the second SaveChanges fails, the package change stays saved.
                    dc.SaveChanges();
                    dc.Resources.Add(new Resource()
                    {
                        ResourceId = ruuid,
                        PackageId = packageId,
                        UserId = usrId,
                        Path = rfilePath,
                        ResourceDescription = ResourceCulture.Instance.GetString("classmodel_title_002")
                    });
                    dc.SaveChanges();

                    // 组织返回J参数
                    info.pactivityid = packageId;
                    info.pactivityname = ractivityname;
                    info.pactivityurl = rfilePath.GetUrl();
                }
                return info;
            }
        }
        /// <summary>
        /// 上传课堂活动资源
        /// </summary>
        /// <param name="fileType">文件类型，如doc,ppt,jpg,gif,png,bmp,rm,rmvb,avi,swf,mp3,wma等</param>
        /// <param name="status">文件类型，如1：本地资源；2：课堂资源；3：课堂共享资源</param>
        /// <returns>返回文件Url</returns>
        public ClassAcitivityInfo UploadClassAcitivityResource(string usrId, string packageId, string packageType, string fileType, int status, string ractivityname, string rfilePath)
        {
            // Logs every argument, including the source file path, before the lesson check.
            TRACEBoard.Logger.Logger.Instance.Debug("Global::UploadClassAcitivityResource(usrId={0}, packageId={1},packageType={2}, fileType={3}, status={4}, ractivityname={5}, rfilePath={6})",
                        usrId, packageId,packageType, fileType, status, ractivityname, rfilePath);
            CheckLessionIsNull();
            using (var dc = new Data.DataContext())
            {
                var info = new ClassAcitivityInfo();
                if (status == 3)
                {
                    var pk = dc.Packages.First(p => p.PackageType == "activity" && p.PackageId == packageId);
                    if (pk.Status == "NotExists")
                    {
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_037"));
                    }

                    var resource = dc.Resources.FirstOrDefault(r => r.PackageId == packageId && r.UserId == this.Teacher.UserId);
                    if (resource == null)
                    {
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_037"));
                    }
                    uploadCompressedFile(resource.Path, rfilePath);
                    info.pactivityid = packageId;
                    info.pactivityname = pk.PackageName;
                    info.pactivityurl = resource.Path.GetUrl();
                }
                else if (status == 2)
                {
                    // 生成存储路径
                    var rid = Guid.NewGuid().ToString();
                    string rfilename = string.Format("{0}.{1}", rid, "zip");
                    var ruuid = Guid.NewGuid().ToString("N");
                    // Unlike the stream overload, this layout adds Current.Code:
                    // ClassDir/LessionId/Code/packageType/packageId/ruuid.
                    var path = System.IO.Path.Combine(ClassConfig.Instance.ClassDir, Current.LessionId,Current.Code, packageType, packageId, ruuid);
                    EnsurePathUnderDirectory(ClassConfig.Instance.ClassDir, path);

                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    // filepath is the destination inside the class directory; the rfilePath
                    // parameter is the source handed to uploadCompressedFile.
                    var filepath = System.IO.Path.Combine(path, rfilename);

                    // 上传资源
                    uploadCompressedFile(filepath, rfilePath);

                    // 保存动态数据
                    var pack = dc.Packages.Find(packageId);
                    if (pack == null)
                    {
                        dc.Packages.Add(new Package()
                        {
                            LessionId = this.Current.LessionId,
                            PackageId = packageId,
                            PackageName = ractivityname,
                            PackageType = "activity",
                            IsBuiltIn = false,
                            Status = status.ToString()
                        });
                    }
                    else
                    {
                        pack.PackageName = ractivityname;
                        pack.PackageType = "activity";
                        // Marks the package as not built-in whether it was just found or is being
                        // created.
                        pack.IsBuiltIn = false;
                        pack.Status = status.ToString();
                    }
                    dc.SaveChanges();
                    dc.Resources.Add(new Resource()
                    {
                        ResourceId = ruuid,
                        PackageId = packageId,
                        UserId = usrId,
                        Path = filepath,
                        ResourceDescription = ResourceCulture.Instance.GetString("classmodel_title_002")
                    });
                    dc.SaveChanges();

                    // 组织返回J参数
                    info.pactivityid = packageId;
                    info.pactivityname = ractivityname;
                    info.pactivityurl = filepath.GetUrl();
                }
                return info;
            }
        } 
        /// <summary>
        /// 上传活动资源结果
        /// </summary>
        public void UploadActivityResult(string studentid, string rfiletype, string packageId, string filepath,long sendTimeTicks)
        {
            TRACEBoard.Logger.Logger.Instance.Debug("Global::UploadActivityResult(studentid={0}, packageId={1}, filepath={2})", studentid, packageId, filepath);
            CheckLessionIsNull();
            using (var dc = new Data.DataContext())
            {
                // Results are kept as one row per package and student: a later upload replaces the
                // earlier row's path instead of adding a second row.
                var resource = dc.Resources.FirstOrDefault(r=>r.PackageId == packageId && r.UserId == studentid);
                if (resource != null)
                {
                    resource.FileType = rfiletype;
                    resource.Path = filepath;
                    // sendTimeTicks must be UTC ticks; a result sent 30 seconds earlier gives
                    // 300,000,000, since one tick is 100 nanoseconds.
                    resource.ElapsedTime = DateTime.UtcNow.Ticks - sendTimeTicks;
                    // Setting the state to Modified makes SaveChanges write the whole row back as
                    // an update.
                    dc.Entry(resource).State = System.Data.Entity.EntityState.Modified;
                }
                else
                {
                    // Only new rows get CreateUtcTime and ContentType, and FileType is set only
                    // when updating an existing row.
                    dc.Resources.Add(new Resource()
                    {
                        ResourceId = Guid.NewGuid().ToString("N"),
                        PackageId = packageId,
                        UserId = studentid,
                        ContentType = TraceBoardDataContentType.Package,
                        Path = filepath,
                        CreateUtcTime = DateTime.UtcNow.Ticks,
                        ElapsedTime = DateTime.UtcNow.Ticks - sendTimeTicks
                    });
                }
                dc.SaveChanges();
            }
        }

        public string GetActivityResult(string packageId, string studentid)
        {
            TRACEBoard.Logger.Logger.Instance.Debug("Global::UploadActivityResult(packageId={0}, studentid={1})",packageId, studentid);
            string path = string.Empty;
            using (var dc = new Data.DataContext())
            {
                // The join keeps only rows whose package is an activity, and ordering by Order
                // descending makes the row with the highest Order the one returned.
                var res = from r in dc.Resources
                          join p in dc.Packages on r.PackageId equals p.PackageId
                          where r.UserId == studentid
                              && r.PackageId == packageId
                              && p.PackageType == "activity"    // 这里是活动组件
                          orderby r.Order descending
                          select r;
                // Count and First run as two separate queries; with no match the method returns
                // string.Empty rather than null.
                if (res.Count() > 0)
                {                    
                    path = res.First().Path;
                }
                return path;
            }

        }

        /// <summary>
        /// 上传随堂测验定时小测试提交结果
        /// </summary>      
        /// <param name="rfiletype">资源类型信息，目前为zip类型</param>
        /// <param name="rstudentid">定时小测验学生ID</param>
        /// <param name="stream">定时小测验信息流</param>
        [Obsolete]
        public void UploadTimelyTestSubjectAnswer(string rstudentid, string rfiletype, Stream stream)
        {
            CheckLessionIsNull();
            // Each answer goes under ClassDir/LessionId/testing/CurrentTimelyTestingId/rstudentid,
            // so the student id becomes a folder name and is checked on the next line.
            var path = System.IO.Path.Combine(ClassConfig.Instance.ClassDir, Current.LessionId, "testing", Current.CurrentTimelyTestingId, rstudentid);
            EnsurePathUnderDirectory(ClassConfig.Instance.ClassDir, path);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            var rid = Guid.NewGuid().ToString();
            // The file name is a fresh GUID with rfiletype as the extension, for example a GUID
            // followed by ".zip" when rfiletype is "zip".
            string ptath = System.IO.Path.Combine(path, string.Format("{0}.{1}", rid, rfiletype));
            // A second check against the student folder itself, because rfiletype is appended into
            // the file name and could carry separators or "..".
            EnsurePathUnderDirectory(path, ptath);
            uploadFile(ptath, stream, true);
            // Runs before the resource row is added, since that row uses
            // Current.CurrentTimelyTestingId as its PackageId.
            CheckAndAddTimelyTestPackage();
            using (var dc = new Data.DataContext())
            {
                // Every submission adds a new row with a new ResourceId, so repeated answers from
                // one student accumulate instead of replacing each other.
                dc.Resources.Add(new Resource()
                {
                    ResourceId = Guid.NewGuid().ToString("N"),
                    PackageId = Current.CurrentTimelyTestingId,
                    UserId = rstudentid,
                    ContentType = TraceBoardDataContentType.Package,
                    Path = ptath,
                });
                dc.SaveChanges();
            }
        }
        /// <summary>
        /// Copies no file; it records rfilepath as given against the current timed test, after the
        /// same lesson and package checks as the stream overload.
        /// </summary>
        public void UploadTimelyTestSubjectAnswer(string rstudentid, string rfiletype, string rfilepath)
        {
            TRACEBoard.Logger.Logger.Instance.Debug("Global::UploadTimelyTestSubjectAnswer(rstudentid={0}, rfilepath={1})", rstudentid, rfilepath);
            CheckLessionIsNull();
            CheckAndAddTimelyTestPackage();
            using (var dc = new Data.DataContext())
            {
                dc.Resources.Add(new Resource()
                {
                    ResourceId = Guid.NewGuid().ToString("N"),
                    PackageId = Current.CurrentTimelyTestingId,
                    UserId = rstudentid,
                    ContentType = TraceBoardDataContentType.Package,
                    Path = rfilepath,
                });
                dc.SaveChanges();
            }
        }

        /// <summary>
        /// Throws ArgumentException when the fully resolved path is not strictly inside baseDir; it
        /// checks names only and does not touch the file system.
        /// </summary>
        private static void EnsurePathUnderDirectory(string baseDir, string path)
        {
            // The root gets exactly one trailing separator so that a sibling such as "C:\class2"
            // does not pass as being under "C:\class"; an empty or null baseDir falls back to the
            // current directory.
            var root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir)
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                + System.IO.Path.DirectorySeparatorChar;
            var full = System.IO.Path.GetFullPath(path);
            // The ordinal match ignores case, and a path equal to the root itself fails: root
            // "C:\class\" does not prefix "C:\class", so that path is rejected.
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Path is outside of the expected directory.", "path");
            }
        }
    }
}
