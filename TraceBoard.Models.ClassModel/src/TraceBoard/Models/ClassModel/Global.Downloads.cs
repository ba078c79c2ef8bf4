/*
 * Stores what a classroom session receives and records it through DataContext, where each method
 * opens and saves its own context. It covers student exercise uploads and the classroom event
 * handlers for package status, previous homework and guidance results, homework content, the class
 * roster, student photos and groups. Files go under Config.ClassDir and the current lesson, and
 * each one is also added as a Resource row so that GetExcerciseResult and HasStudentResult can
 * find it later. With a Statistics license, homework content and answers are also sent to the
 * statistics service; answer processing runs in the background. ClassStudentsDownloadCompleted
 * packs the photos that ClassStudentDownloaded copied, and groups can only link students that are
 * already stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Ionic.Zip;
using System.Net;

using TraceBoard.Internationality;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.ClassModel.Utility;

using TraceBoard.Models.License;

using Logger = TRACEBoard.Logger;

using System.Data;
using System.Data.Entity;

using System.Reactive.Linq;
using TraceBoard.Models.Activities;

namespace TraceBoard.Models.ClassModel
{
	internal partial class Global
	{
		/// <summary>
		/// Reads a 4-byte Int32 length header, as decoded by BitConverter, then copies the stream
		/// in 1024-byte chunks to
		/// excercise/&lt;studentid&gt;/&lt;CurrentExcerciseId&gt;.&lt;rfiletype&gt; under the
		/// current lesson directory. It needs a current lesson, which CheckLessionIsNull checks
		/// first. For example, a header of 2500 with a stream that returns full chunks gives reads
		/// of 1024, 1024 and 452 bytes.
		/// </summary>
		public void UploadExcerciseResult(string studentid, string rfiletype, Stream stream)
		{
            Logger.Logger.Instance.Debug("Global::UploadExcerciseResult()");
			CheckLessionIsNull();

			// One buffer holds the header bytes first and then every chunk.
			byte[] data = new byte[1024];
			stream.Read(data, 0, 4);
			int totalBytes = BitConverter.ToInt32(data, 0);
			int offset = 0;

			string excerciseDir = Path.Combine(Config.ClassDir, Current.LessionId, "excercise");
			string rdir = Path.Combine(excerciseDir, studentid);
			string p = Path.Combine(rdir, string.Format("{0}.{1}", Current.CurrentExcerciseId, rfiletype));

			// Rejects any student id or file type that would resolve outside the exercise folder,
			// for example a studentid of "../x". It also requires the file's parent to be exactly
			// rdir, so separators inside rfiletype are rejected too.
			if (!IsInsideDirectory(excerciseDir, rdir) || !IsInsideDirectory(rdir, p)
				|| !string.Equals(Path.GetDirectoryName(Path.GetFullPath(p)), Path.GetFullPath(rdir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
			{
				throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_015"));
			}

			if (!Directory.Exists(rdir))
			{
				Directory.CreateDirectory(rdir);
			}

			try
			{
				using (FileStream fs = File.Create(Path.Combine(rdir, p)))
				{
					// Disposing the BinaryReader also closes the caller's stream.
					using (BinaryReader reader = new BinaryReader(stream))
					{
						while (offset < totalBytes)
						{
							int bytesToRead = reader.Read(data, 0, 1024);
							// Stops early if the stream ends before totalBytes; the file keeps
							// whatever bytes had arrived by then.
							if (bytesToRead <= 0)
							{
								break;
							}
							fs.Write(data, 0, bytesToRead);
							offset += bytesToRead;
						}
					}
					fs.Close();
				}

                // Builds a .jpg preview beside the upload; its name comes from replacing ".tbk" in
                // the saved path.
                TraceBoard.Models.ClassModel.Utility.Common.ExportTbk2Jpg(p, p.Replace(".tbk", ".jpg"));

                using (var context = new DataContext())
                {
                    // Saved under the exercise default package, which is the key that
                    // GetExcerciseResult queries on.
                    context.Resources.Add(new TraceBoard.Models.Data.Resource
                    {
                        PackageId = PackageIds.ExcerciseDefaultPackageId,
                        Path = p,
                        ResourceId = Guid.NewGuid().ToString("N"),
                        UserId = studentid
                    });
                    context.SaveChanges();
                }
			}
			catch (Exception ex)
			{
				// Any I/O, export or database failure is rethrown with the same message used when
				// the path is rejected.
				throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_015"), ex); ;
			}
		}

		/// <summary>
		/// A separator is appended to the root so that a sibling with the same prefix does not
		/// count as inside. For example, a root of C:\a\ex becomes "C:\a\ex\", so C:\a\ex2\f fails.
		/// The comparison ignores case.
		/// </summary>
		private static bool IsInsideDirectory(string baseDir, string path)
		{
			var root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Looks up the student's exercise-package resources and throws if there are none. The
		/// query is not ordered and does not filter by exercise id, so when a student has several
		/// uploads the database decides which path is returned.
		/// </summary>
		public string GetExcerciseResult(string studentid)
		{
            Logger.Logger.Instance.Debug("Global::GetExcerciseResult()");

			using (var context = new DataContext())
			{
				var result = context.Resources.Where(r => r.PackageId == PackageIds.ExcerciseDefaultPackageId && r.UserId == studentid);

				if (result.Count() <= 0)
				{
					throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_038"));
				}

				return result.First().Path;
			}
		}

        #region classroom instance event
        /// <summary>
        /// Marks the package as "NotExists". Detaching and then setting Modified makes Entity
        /// Framework treat every column as changed when it saves.
        /// </summary>
        private void classroomInstance_PackageDownloadError(object sender, PackageEventArgs e)
        {
            Logger.Logger.Instance.Info("Global::Event-[Resource]:PackageType={0}, PackageId={1}",e.PackageType,e.PackageId);

            using (var context= new DataContext ())
            {
                var package = context.Packages.Find(e.PackageId);
                if (package!=null)
                {
                    context.Entry(package).State = EntityState.Detached;
                    package.Status = "NotExists";
                    context.Entry(package).State = EntityState.Modified;
                    context.SaveChanges();
                }
            }
    }

		/// <summary>
		/// Copies the status reported by the event onto the package. Unlike the error handler,
		/// failures here are only logged and are not rethrown.
		/// </summary>
		private void classroomInstance_PackageDownloaded(object sender, PackageEventArgs e)
		{
            Logger.Logger.Instance.Info("Global::Event-[Resource]:PackageType={0}, PackageId={1}", e.PackageType, e.PackageId);
            using (var context = new DataContext())
            {
                try
                {
                    var package = context.Packages.Find(e.PackageId);
                    if (package != null)
                    {
                        context.Entry(package).State = EntityState.Detached;
                        package.Status = e.Status;
                        context.Entry(package).State = EntityState.Modified;
                        context.SaveChanges();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Logger.Instance.Error(ex.Message);
                }
            }
		}

        //下载作业答对图片
        private void Instance_PreviousHomeworkResultDownloaded(object sender, PreviousHomeworkResultEventArgs e)
        {
            // This one id names the .json copy, the .html redirect, the .jpg image and the
            // Resource row, which ties the four together.
            var guid = Guid.NewGuid();
            var resourceId = guid.ToString("N");

            Logger.Logger.Instance.Debug("Global::Event-PreviousHomeworkResult: StudentId:{0}, file: {1}", e.StudentId, e.Path);

            var dir = Path.Combine(Config.ClassDir, Current.LessionId, Current.Code, "prehomework", PackageIds.PreHomeworkDefaultPackageId, e.StudentId);
      
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            var path = Path.Combine(dir, string.Format("{0}.json", resourceId));

            // Overwrites any existing file; the database record points at this copy, not at
            // e.Path.
            File.Copy(e.Path, path, true);

            //写入数据库
            using (var context = new DataContext())
            {
                context.Resources.Add(new Resource()
                {
                    PackageId = e.PackageId,
                    Path = path,
                    IsRemote = e.IsRemote,
                    ResourceName = e.ResourceName,
                    ResourceId = resourceId,
                    UserId = e.StudentId
                });

                // Marks the student so the UI can tell that a homework result exists; a student id
                // that is unknown only adds the resource.
                var student = context.Users.Find(e.StudentId);
                if (student != null)
                {
                    student.HasHomeworkResult = true;
                }

                context.SaveChanges();
            }

            //发送统计数据

            //学情统计：发送作业内容
            ServiceType type = (ServiceType)LicenseData.Instance.GetData(LicenseDataType.Service);
            // Statistics reporting runs only when the license's service flags include Statistics.
            if ((type & ServiceType.Statistics) == ServiceType.Statistics)
            {
                // Runs on a background scheduler and is not awaited, so the handler returns before
                // the answer is sent or converted.
                Observable.Start(() =>
                {
                    StatusType anstatus= StatusType.Handin;

                    //获取学学生作业答案
                    var examanswer = Common.GetNewAnswer(e.Path);

                    Logger.Logger.Instance.Debug("Global::Event-PreviousHomeworkResult: Statistics(Studnet-HomeworkResult):{0}, file: {1}", examanswer.anuuid, e.StudentId);
                    // A failed send is only logged; the review URL and image are still produced
                    // afterwards.
                    var sent = ClassroomFacade.Instance.StatisticsService.SendStatus(examanswer.anuuid, anstatus, DateTime.Now, examanswer);
                    if (!sent)
                    {
                        Logger.Logger.Instance.Error("Global::Instance_PreviousHomeworkResultDownloaded, 作业答案上传学情返回失败，anuuid={0}, studentid={1}", examanswer.anuuid, examanswer.anstuid);
                    }

                    //获取审阅作业的地址
                    //当前课时id,学生id
                    string url = ClassroomFacade.Instance.StatisticsService.GetPaperReviewUrl(_global.Current.LessionId, examanswer.anstuid, examanswer.anuuid);
                    //将作业页面地址转化为 学生作业图片存于教师作业资源包中
                    StringBuilder sb = new StringBuilder();
                    // The HTML file only redirects the browser to the review URL, giving the
                    // resource folder a page that opens the reviewed paper.
                    sb.AppendLine("<script>");
                    sb.AppendLine("(function(){ window.location.href = '" + url + "'; })();") ;
                    sb.AppendLine("</script>");
                    //写入学生作业html文件
                    using (StreamWriter sw = File.CreateText(Path.Combine(dir, string.Format("{0}.html", resourceId))))
                    {
                        sw.Write(sb);
                        sw.Flush();
                        sw.Close();
                    }

                    //下载作业图片，存于学生作业目录
                    lock (_syncConvertHomeworkResultToImage)
                    {
                        // Downloads the review page's HTML and renders it to <resourceId>.jpg in
                        // the student's homework directory.
                        WebRequest request = WebRequest.Create(url);
                        WebResponse response = request.GetResponse();
                        using (Stream stream = response.GetResponseStream())
                        {
                            using (StreamReader sm = new StreamReader(stream))
                            {
                                ClassroomFacade.Instance.Preview.ConvertPaperResultToImage(sm.ReadToEnd(), Path.Combine(dir, string.Format("{0}.jpg", resourceId)));
                                response.Close();
                            }
                        }
                    }
                });
            }
        }

		/// <summary>
		/// Registers the prehomework package as "NotReady" and saves it before adding the teacher's
		/// content resource, so the package row exists first. With a Statistics license, it then
		/// sends the exam and the student roster.
		/// </summary>
		private void classroomInstance_PreviousHomeworkContentDownloaded(object sender, PreviousHomeworkContentEventArgs e)
		{
			var resourceId = Guid.NewGuid().ToString("N");

			Logger.Logger.Instance.Debug("Global::Event-PreviousHomeworkContent: {0}", e.Path);

			using (var context = new DataContext())
			{
                context.Packages.Add(new Package()
                {
                    LessionId = _global.Current.LessionId,
                    PackageId = PackageIds.PreHomeworkDefaultPackageId,
                    PackageType = "prehomework",
                    PackageName = "PreHomework",
                    PageNumber = -1,
                    Status="NotReady"
                });
                context.SaveChanges();
                context.Resources.Add(new Resource()
                {
                    PackageId = e.PackageId,
                    Path = e.Path,
                    ResourceId = resourceId,
                    UserId = e.TeacherId
                });
                context.SaveChanges();

            }

            //发送作业清单
            dynamic content;
            ServiceType type = (ServiceType)LicenseData.Instance.GetData(LicenseDataType.Service);
            if ((type & ServiceType.Statistics) == ServiceType.Statistics)
            {
                // The exam is parsed from the downloaded content file and supplies pauuid as the
                // status key.
                var paper = Common.GetNewExam(e.Path);
                var students = new List<object>();
                var users = new List<User>();
                using (var db = new DataContext())
                {
                    try
                    {
                        // If this query fails, users stays empty and the content is still sent,
                        // with zero students.
                        users = db.Users.Where(u => u.UserType == (int)Objects.UserType.Student).AsNoTracking().ToList();
                    }
                    catch (Exception ex)
                    {
                        Logger.Logger.Instance.Error("Global::classroomInstance_PreviousHomeworkContentDownloaded, error={0}",ex);
                    }
                  
                }

                foreach (var stu in users)
                {
                    // A student with no cloud photo is sent an empty string instead of null.
                    students.Add(new { studentid = stu.UserId, studentname = stu.UserName, gender = stu.Gender, photourl = stu.PhotoCloudPath == null ? "" : stu.PhotoCloudPath });
                }

                content = new { paper = paper, students = students };
                Logger.Logger.Instance.Debug("Global::Event-PreviousHomeworkContent: Statistics(Send-HomeworkContent):{0}, Student Count: {1}", paper.pauuid, students.Count);
                // The send result is not checked here, unlike in the homework answer handler.
                ClassroomFacade.Instance.StatisticsService.SendStatus(paper.pauuid, StatusType.Send, DateTime.Now, content);
            }

		}

		/// <summary>
		/// Records a guidance result at the path the event gives, without copying the file, and
		/// sets the student's HasGuidanceResult flag.
		/// </summary>
		private void Instance_PreviousGuidanceResultDownloaded(object sender, PreviousGuidanceResultEventArgs e)
		{
            Logger.Logger.Instance.Debug("Global::Event-PreviousGuidanceResult: StudentId:{0}, file: {1}", e.StudentId, e.Path);

			using (var context = new DataContext())
			{
                context.Resources.Add(new Resource()
                {
                    PackageId = e.PackageId,
                    Path = e.Path,
                    IsRemote = e.IsRemote,
                    ResourceId = Guid.NewGuid().ToString("N"),
                    ResourceName = e.ResourceName,
                    UserId = e.StudentId
                });

                var user = context.Users.Find(e.StudentId);

                if (user != null)
                {
                    user.HasGuidanceResult = true;
                }

				context.SaveChanges();
			}
		}

		/// <summary>
		/// Adds each downloaded student whose psid is not yet stored; students already present are
		/// skipped, not updated.
		/// </summary>
		private void Instance_ClassStudentDownloaded(object sender, StudentEventArgs args)
		{
            Logger.Logger.Instance.Debug("Global::Event-ClassStudentDownloaded");

			using (var context = new DataContext())
			{
                foreach(var item in args.stus)
                {
                    var info = item.UserInfo;
                    if (context.Users.Find(info.psid) != null)
                    {
                        continue;
                    }

                    Logger.Logger.Instance.Debug("ClassStudent: {0}-{1}, HasPhoto={2}, PhotoLocalFrom={3}, PhotoCloudFrom={4}", info.psid, info.pname, item.HasPhoto, item.PhotoLocalPath ?? "<null>", item.PhotoCloudPath ?? "<null>");

                    string photoLocalName = null;

                    if (item.HasPhoto)
                    {
                        // The photo is named <psid><extension>, for example 1001.png.
                        // ClassStudentsDownloadCompleted later zips these files and lists them.
                        photoLocalName = Path.Combine(Common.GetStudentPhotoDir(), string.Format("{0}{1}", info.psid, Path.GetExtension(item.PhotoLocalPath)));
                        File.Copy(item.PhotoLocalPath, photoLocalName, true);
                    }

                    context.Users.Add(new User
                    {
                        LessionId = Current.LessionId,
                        UserId = info.psid,
                        IsOnline = false,
                        LoginName = info.plgn,
                        UserName = info.pname,
                        Gender = int.Parse(info.psex),
                        HasPhoto = item.HasPhoto,
                        PhotoLocalPath = photoLocalName,
                        PhotoCloudPath = item.PhotoCloudPath,
                        piinum = info.piinum,
                        ppwdmd5 = info.ppwdmd5,
                        pvoteid = info.pmcode
                    });
                }
				
				context.SaveChanges();
			}
		}

		/// <summary>
		/// Rebuilds 0.zip and students.xml from every other file in the photo folder. Both names
		/// are excluded from the list so that they are not packed into themselves.
		/// </summary>
		private void Instance__ClassStudentsDownloadCompleted(object sender, EventArgs e)
		{
			Logger.Logger.Instance.Debug("Global::Event-ClassStudentsDownloadCompleted");

			var photoDir = Common.GetStudentPhotoDir();

			var files = Directory.EnumerateFiles(photoDir, "*.*", SearchOption.TopDirectoryOnly).Where(f => Path.GetFileName(f) != "0.zip" && Path.GetFileName(f) != "students.xml").ToList();
			var zipPath = Path.Combine(photoDir, "0.zip");

			// Deleting first means the archive is created fresh and not appended to an older one.
			if (File.Exists(zipPath)) File.Delete(zipPath);

			using (var zip = new ZipFile(zipPath))
			{
				// An empty directory name puts every photo at the root of the archive.
				zip.AddFiles(files, "");
				zip.Save();
			}

			var xmlPath = Path.Combine(photoDir, "students.xml");

			if (File.Exists(xmlPath))
			{
				File.Delete(xmlPath);
			}

			var xml = new XElement("students");

			foreach (var item in files)
			{
				// Produces entries such as <student id="1001">1001.png</student>, where the id is
				// the file name without its extension.
				var student = new XElement("student", Path.GetFileName(item));
				var attribute = new XAttribute("id", Path.GetFileNameWithoutExtension(item));
				student.Add(attribute);

				xml.Add(student);
			}

			xml.Save(xmlPath);
		}

		/// <summary>
		/// Replaces all groups with the ones in the downloaded XML, reading each group's id and
		/// name attributes and its student ids. A missing attribute throws NullReferenceException.
		/// Student ids that are not yet in Users are skipped, so the roster has to be downloaded
		/// before groups.
		/// </summary>
		private void Instance_ClassGroupDownloaded(object sender, ClassGroupEventArgs e)
		{
            Logger.Logger.Instance.Debug("Global::Event-ClassGroup");

			using (var context = new DataContext())
			{
				context.ClearGroups();

				var el = XElement.Parse(e.Content);

				var groups = el.Elements("group");

				foreach (var groupElement in groups)
				{
					Group group = new Group();
					group.LessionId = Current.LessionId;
					group.GroupId = groupElement.Attribute("id").Value;
					group.GroupName = groupElement.Attribute("name").Value;
                    group.PackageId = "";

					Logger.Logger.Instance.Debug("Group: {0}-{1}", group.GroupId, group.GroupName);

					var stus = groupElement.Elements("student");

					foreach (var stuElement in stus)
					{
						var userid = stuElement.Attribute("id").Value;
						var stu = context.Users.Find(userid);

						if (stu != null)
						{
							Logger.Logger.Instance.Debug("GroupStudent: {0}-{1}", stu.UserId, stu.UserName);
							group.Students.Add(stu);
						}
					}

					context.Groups.Add(group);
				}

				context.SaveChanges();

                // The classroom's group state follows whether any group exists after the save.
                if (context.Groups.Count() > 0)
                {
                    ClassroomFacade.Instance.ClassRoom.GroupState = (int)Enums.GroupState.Grouped;
                }
                else
                {
                    ClassroomFacade.Instance.ClassRoom.GroupState = (int)Enums.GroupState.NotGroup;
                }
			}
		}

		private void classroomInstance_ClassDataProcessComplated(object sender, EventArgs e)
		{
		}
        #endregion


        /// <summary>
        /// Homework checks always use the prehomework default package and ignore the packageId that
        /// was passed in. TimelyQuestion checks the answer table, using packageId as the record id.
        /// Every other type counts the student's resources in the given package.
        /// </summary>
        public bool HasStudentResult(LessionPreviewType previewType, string packageId, string studentId)
        {
            Logger.Logger.Instance.Debug("Global::HasStudentResult(previewType={0}, packageId={1}, studentId={2})", previewType, packageId??"<null>" ,studentId);
            if (previewType == LessionPreviewType.Homework)
            {
                packageId = PackageIds.PreHomeworkDefaultPackageId;
            }
            if (previewType == LessionPreviewType.TimelyQuestion)
            {
                using (var context = new DataContext())
                {
                    return context.TimelyQuestionUser.Count(t => t.UserID == studentId && t.TimelyQuestionRecordID == packageId) > 0;
                }
            }
            

            using (var context = new DataContext())
            {
                return context.Resources.Count(r => r.UserId == studentId && r.PackageId ==packageId) > 0;
            }
        }
    }
}
