/*
 * Stores and looks up per-user files held as Resource rows in a DataContext, each tied to a
 * Package by PackageId. Student probe uploads are inserted or updated by package and user. Probe
 * URLs are read back filtered by package type. Class activities are resolved through
 * FindActivityResource, which both GetClassActivityInfo and CheckActivityDataLength call on their
 * own short-lived context. Each public method opens and disposes its own DataContext, so no
 * database state is shared between calls.
 */
namespace TraceBoard.Models.ClassModel
{
    using System;
    using System.Linq;

    using TRACEBoard.Logger;
    using TraceBoard.Internationality;
    using TraceBoard.Models.Data;
    using TraceBoard.Models.Enums;
    using TraceBoard.Models.Exceptions;
    using TraceBoard.Models.Objects;
    using TraceBoard.Models.ClassModel.Utility;

    internal partial class Global
    {
        #region 被项目中其他部分引用的代码
        #region 上传人员练习文件
        /// <summary>
        /// 上传人员练习文件
        /// </summary>
        public void UploadStudentProbeFile(string rstudentid, string rusetime,
            string rfiletype, TraceBoard.Models.Enums.ProbeType probeType,
            string packageId, string filePath,long sendtime)
        {
            Logger.Instance.Debug("Global::UploadStudentProbeFile(rstudentid={0}, packageId={1}, filePath={2})",
                new object[] { rstudentid, packageId, filePath });

            // Kept null until the context is created, so the finally block disposes only a context
            // that was actually built.
            TraceBoard.Models.ClassModel.Data.DataContext db = null;
            try
            {
                CheckLessionIsNull();

                db = new TraceBoard.Models.ClassModel.Data.DataContext();
                // Upsert keyed on package and user: an existing row is overwritten in place,
                // otherwise a new one is added; if several rows match, FirstOrDefault picks one.
                Resource resoure = (from r in db.Resources
                                    where r.PackageId == packageId && r.UserId == rstudentid
                                    select r).FirstOrDefault();
                if (resoure != null)
                {
                    resoure.Path = filePath;
                    resoure.CreateUtcTime = DateTime.UtcNow.Ticks;
                    // Both sides are in ticks (100 ns units): a sendtime 10,000,000 ticks in the
                    // past gives an ElapsedTime of about 10,000,000, i.e. one second. UtcNow is
                    // read separately here and on the line above, so the two stored values can
                    // differ slightly.
                    resoure.ElapsedTime = DateTime.UtcNow.Ticks - sendtime;
                    // Marking the entry Modified makes SaveChanges write it as an update of the
                    // existing row.
                    db.Entry(resoure).State = System.Data.Entity.EntityState.Modified;
                }
                else
                {
                    // New rows get a 32-hex-digit GUID without dashes ("N" format) as id and are
                    // always typed as Tbk content.
                    db.Resources.Add(new Resource
                    {
                        ResourceId = Guid.NewGuid().ToString("N"),
                        PackageId = packageId,
                        ContentType = (int)ContentType.Tbk,
                        UserId = rstudentid,
                        Path = filePath,
                        CreateUtcTime = DateTime.UtcNow.Ticks,
                        ElapsedTime = DateTime.UtcNow.Ticks - sendtime
                    });
                }
                // A single SaveChanges commits either the update or the insert.
                db.SaveChanges();
            }
            finally
            {
                if (db != null)
                {
                    db.Dispose();
                }
            }
        }
        #endregion

        #region 获取人员练习文件url地址
        /// <summary>
        /// 获取人员练习文件url地址
        /// </summary>
        public string GetStudentProbeFileUrl(string studentid, TraceBoard.Models.Enums.ProbeType probeType, string probeId)
        {
            Logger.Instance.Debug("Global::GetStudentProbeFileUrl(studentid={0}, probeType={1}, probeId={2})",
                new object[] { studentid, probeType, probeId });

            string url = string.Empty;
            string packageType = string.Empty;
            // Maps the probe type to the PackageType stored on Packages; other probe types leave
            // packageType empty, and the query filters on that value.
            switch (probeType)
            {
                case TraceBoard.Models.Enums.ProbeType.Common:
                    packageType = "groupprobe";
                    break;
                case TraceBoard.Models.Enums.ProbeType.Self:
                    packageType = "selfprobe";
                    break;
                default:
                    break;
            }
            using (TraceBoard.Models.ClassModel.Data.DataContext db = new TraceBoard.Models.ClassModel.Data.DataContext())
            {
                // The join keeps only resources whose package has the mapped type; descending
                // Order puts the highest-ordered match first.
                IQueryable<Resource> result = from r in db.Resources
                                              join p in db.Packages on r.PackageId equals p.PackageId
                                              where r.UserId == studentid && r.PackageId == probeId
                                              && p.PackageType == packageType
                                              orderby r.Order descending
                                              select r;
                // Count() and First() each run their own query against the database.
                if (result.Count() > 0)
                {
                    url = result.First().Path;
                }

                // No matching row and a row with a blank Path both end in the same localized
                // exception, so callers never receive an empty url.
                if (string.IsNullOrWhiteSpace(url))
                {
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_016"));
                }

                return url;
            }
        }
        #endregion

        #region 获取课堂活动地址
        /// <summary>
        /// 获取课堂活动地址
        /// </summary>
        public ClassAcitivityInfo GetClassActivityInfo(string activityid)
        {
            Logger.Instance.Debug("Global::GetClassActivityInfo(activityid={0})",
                new object[] { activityid });
            using (TraceBoard.Models.ClassModel.Data.DataContext db = new TraceBoard.Models.ClassModel.Data.DataContext())
            {
                // Throws if the activity package is missing or marked NotExists; a null return
                // only means no teacher file was found.
                Resource resoure = FindActivityResource(db, activityid);

                if (resoure == null)
                {
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_037"));
                }

                return new ClassAcitivityInfo
                {
                    pactivityid = activityid,
                    pactivityname = resoure.ResourceDescription,
                    pactivityurl = resoure.Path.GetUrl()
                };
            }

        }
        #endregion

        /// <summary>
        /// 课堂活动的教师资源，取不到则取父类文件；活动不存在时抛出异常
        /// </summary>
        private Resource FindActivityResource(TraceBoard.Models.ClassModel.Data.DataContext db, string activityid)
        {
            Package package = (from p in db.Packages
                               where p.PackageType == "activity" && p.PackageId == activityid
                               select p).FirstOrDefault();

            // An activity package whose Status is "NotExists" is rejected the same way as one that
            // is not there.
            if (package == null || package.Status == "NotExists")
            {
                throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_037"));
            }

            // Looks only at files owned by the current teacher, so this.Teacher must already be
            // set.
            Resource resoure = (from r in db.Resources
                                where r.PackageId == activityid && r.UserId == this.Teacher.UserId
                                select r).FirstOrDefault();
            //取不到，则取父类文件
            if (resoure == null
                && package.ParentPackageID != null
                && package.ParentPackageID.Trim().Length > 0)
            {
                resoure = (from r in db.Resources
                           where r.PackageId == package.ParentPackageID && r.UserId == this.Teacher.UserId
                           select r).FirstOrDefault();
            }
            return resoure;
        }

        #region 检查课堂活动文件，大小是否可以接收
        /// <summary>
        /// 检查课堂活动文件，大小是否可以接收
        /// </summary>
        public bool CheckActivityDataLength(string activityid)
        {
            bool dataIsLengthOk = true;

            Logger.Instance.Debug("Global::GetClassActivityDataLength(activityid={0})",
                new object[] { activityid });

            using (TraceBoard.Models.ClassModel.Data.DataContext db = new TraceBoard.Models.ClassModel.Data.DataContext())
            {
                // Unlike GetClassActivityInfo, a null resource here is not an error: with nothing
                // to send, the size check passes.
                Resource resoure = FindActivityResource(db, activityid);
                if (resoure == null)
                {
                    return true;
                }

                string contentFilePath = resoure.Path;
                // A path that does not exist on local disk also passes, because there is no length
                // to measure.
                if (!System.IO.File.Exists(contentFilePath))
                {
                    return true;
                }
                System.IO.FileInfo contentFileInfo = new System.IO.FileInfo(contentFilePath);
                // The limit is 2 * 1024 * 1024 = 2,097,152 bytes and the test is strict, so a file
                // of exactly 2 MiB is refused.
                dataIsLengthOk = contentFileInfo.Length < 2 * 1024 * 1024;

                return dataIsLengthOk;
            }

        }
        #endregion
        #endregion
    }
}
