/*
 * Host-callable classroom actions that open preview pages through ClassroomFacade and record
 * student uploads in the DataContext. The ranking methods take individual or group praise data
 * from Global.Instance and either hand it back or open it on a preview page. ShowTaskToBoard looks
 * up a package, picks the teacher's resource for it (or for its parent package), turns it into
 * files under a per-lesson temp folder and opens the TaskToBoard page with those paths.
 * PhotoRecordUpload saves a result row and then notes the result id in the classroom's current
 * photo preview list.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using TraceBoard.Core;
using TraceBoard.Internationality;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Data;
using TraceBoard.Models.Objects;
using WelneZo;
using WelneZo.Datas;
using TraceBoard.Models.ConstData;
using TraceBoard.Models.ConstData.Resources;
using System.Drawing;
using TraceBoard.Models.ClassModel.Data;
namespace TraceBoard.Models.ClassModel
{
    public partial class LessionActivity : ILessionActivity, IHost
    {

        #region CSharpActive.Host 方法

        /// <summary>
        /// Loads the praise ranking, logs how many entries it holds and passes the same list to the
        /// PriseRankList preview page.
        /// </summary>
        public void ShowPriseRankList()
        {
            TRACEBoard.Logger.Logger.Instance.Error("表扬排行开始开始");
            List<PriseRankListData> list = Global.Instance.GetPriseRankListData();
            TRACEBoard.Logger.Logger.Instance.Error("表扬学生个数:" + list.Count);
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.PriseRankList, -1, true).Open(list);
            TRACEBoard.Logger.Logger.Instance.Error("表扬排行结束结束");
        }

        /// <summary>
        /// Returns the same ranking data without opening any page.
        /// </summary>
        public List<PriseRankListData> GetPriseRankList()
        {
            return Global.Instance.GetPriseRankListData();
        }

        /// <summary>
        /// Opens the group ranking page with a dictionary of group to count, whereas
        /// GetGroupPriseRankListData returns a list built by a different Global method.
        /// </summary>
        public void ShowGroupPriseRankList()
        {
            Dictionary<string, int> priseList = new Dictionary<string, int>();
            priseList = Global.Instance.GetGroupPriseRankListData();
            ClassroomFacade.Instance.Preview.GetPage(PreviewType.GroupPriseRankList, -1, true).Open(priseList);
        }

        public List<GroupPriseRankListData> GetGroupPriseRankListData()
        {
            return  Global.Instance.GetGroupPriseRankListDataNew();
        }
        
        /// <summary>
        /// Does nothing unless the package exists and its type is "activity", "selfprobe" or
        /// "examination"; each type turns the chosen resource into files in its own way and then
        /// opens the TaskToBoard page with the package name.
        /// </summary>
        public void ShowTaskToBoard(string rtaskid)
        {
            using (DataContext dataContext = new DataContext())
            {
                //通过任务，从包中查询出文件的路径
                var package = dataContext.Packages.FirstOrDefault(p => p.PackageId == rtaskid);
                if (package == null)
                    return;
                string packageType = package.PackageType;
                // The temp folder is keyed by the current lesson id and code, so files for
                // different lessons stay in separate folders.
                string _tempPath = Path.Combine(ClassConfig.Instance.ClassDir, Global.Instance.Current.LessionId, Global.Instance.Current.Code,"temp");
                if (!Directory.Exists(_tempPath))
                    Directory.CreateDirectory(_tempPath);
                if(packageType=="activity")
                {
                    List<string> filePics = new List<string>();
                    // Takes the teacher's resource with the highest Order; when none exists and a
                    // parent package id is set, it falls back to the parent's first matching
                    // resource, which has no ordering.
                    var resource = dataContext.Resources.Where(q => q.PackageId == rtaskid && q.UserId == Global.Instance.Teacher.UserId).OrderByDescending(q=>q.Order).FirstOrDefault();
                    if (resource == null&&package.ParentPackageID!=null&&package.ParentPackageID.Trim().Length>0)
                        resource = dataContext.Resources.Where(res => res.PackageId == package.ParentPackageID && res.UserId == Global.Instance.Teacher.UserId).FirstOrDefault();
                    List<Image> list = new List<Image>();
                    // A fresh GUID folder per call keeps the numbered page images from clashing
                    // with images written by earlier calls.
                    string clearPath = Path.Combine(_tempPath, Guid.NewGuid().ToString("N"));
                    if (!Directory.Exists(clearPath))
                        Directory.CreateDirectory(clearPath);
                    if (resource == null)
                        return;
                    // The stored path names a .zip, and the document is read from the .tbk file
                    // with the same name.
                    string fileName = resource.Path.Replace(".zip", ".tbk");
                    SvgDocument doc = SvgDocument.FromFile(fileName);
                    if (doc == null)
                        return;
                    int count = doc.Count;
                    for (int i = 0; i < count; i++)
                    {
                        Image img = doc[i].ThumbnailImage; 
                        list.Add(img);
                    }
                    for (int j = 0; j < list.Count; j++)
                    {
                        Image filePic = list[j];
                        int maxWidth = 800; //想要的最大宽度
                        // The height keeps the primary screen's aspect ratio at a width of 800;
                        // for a 1920x1080 screen, 1080 / (1920 / 800) = 1080 / 2.4 = 450, so each
                        // page becomes 800x450.
                        Bitmap thumbnail = new Bitmap(filePic, new Size(maxWidth, (int)((double)Screen.PrimaryScreen.Bounds.Height / ((double)Screen.PrimaryScreen.Bounds.Width / maxWidth))));
                        string filePicName = Path.Combine(clearPath, (j + 1) + ".jpg");
                        thumbnail.Save(filePicName, System.Drawing.Imaging.ImageFormat.Jpeg);
                        // Each thumbnail and source image is disposed once saved, so image handles
                        // are released one page at a time.
                        thumbnail.Dispose();
                        list[j].Dispose();
                        string sessionHtml = string.Empty;
                        // The relative src works only because the HTML file is written into the
                        // same folder as the JPEG.
                        sessionHtml = sessionHtml + string.Format("<img style=\"width: 100%;height:80%\" class=\"img\" src='{0}'>", (j + 1) + ".jpg");
                        string html = Resource1.ReviewTemplate;
                        html = html.Replace("<!--QuesViewContent-->", sessionHtml);
                        string contentPath = Path.Combine(clearPath, Guid.NewGuid().ToString("N") + ".html");
                        File.WriteAllText(contentPath, html);
                        filePics.Add(contentPath);
                    }

                    // Every page becomes its own HTML file, in page order, so the preview receives
                    // one path per page.
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.TaskToBoard, -1, true).Open(filePics.ToArray(), package.PackageName);
                }
                else if (packageType == "selfprobe")
                {
                    List<string> allFiles = new List<string>();
                    // The query is deferred, and Count() runs it; when the package has no teacher
                    // resources, the parent package's resources are used in the same
                    // Order-descending sequence.
                    var resources = dataContext.Resources.Where(r => r.PackageId == rtaskid && r.UserId == Global.Instance.Teacher.UserId).OrderByDescending(r => r.Order);
                    if (resources == null || resources.Count() <= 0)
                    {
                        if (package.ParentPackageID != null && package.ParentPackageID.Trim().Length > 0)
                            resources = dataContext.Resources.Where(r => r.PackageId == package.ParentPackageID && r.UserId == Global.Instance.Teacher.UserId).OrderByDescending(r => r.Order);
                    }
                    // Self-probe resources are passed on as their stored paths, with no
                    // conversion.
                    foreach (var res in resources)
                    {
                        allFiles.Add(res.Path);
                    }
                    
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.TaskToBoard, -1, true).Open(allFiles.ToArray(), package.PackageName);
                }
                else if (packageType == "examination")
                {
                    string ramdonPath = Path.Combine(_tempPath,  Guid.NewGuid().ToString("N"));
                    if (!Directory.Exists(ramdonPath))
                        Directory.CreateDirectory(ramdonPath);

                    var examFilePath = new List<string>();
                    var resource = dataContext.Resources.Where(q => q.PackageId == rtaskid && q.UserId == Global.Instance.Teacher.UserId).OrderByDescending(q => q.Order).FirstOrDefault();
                    if (resource == null && package.ParentPackageID != null && package.ParentPackageID.Trim().Length > 0)
                        resource = dataContext.Resources.Where(q => q.PackageId == package.ParentPackageID && q.UserId == Global.Instance.Teacher.UserId).OrderByDescending(q => q.Order).FirstOrDefault();
                    if (resource == null)
                        return;
                    // The resource file is read as exam text and converted to preview HTML, which
                    // becomes the only file shown.
                    string xmlstr = File.ReadAllText(resource.Path);
                    string filehtml = Tb7ExamHelper.ExamToPreivew(xmlstr);
                    string toFile = Path.Combine(_tempPath, Guid.NewGuid().ToString("N") + ".html");
                    File.WriteAllText(toFile, filehtml);
                    examFilePath.Add(toFile);
                    ClassroomFacade.Instance.Preview.GetPage(PreviewType.TaskToBoard, -1, true).Open(examFilePath.ToArray(), package.PackageName);
                }
            }
        }
         
        /// <summary>
        /// Stores one result row linking the task id, student id, file path and type, and then adds
        /// the task id to the classroom's preview list.
        /// </summary>
        public void PhotoRecordUpload(string rstudentid, string rtaskid, string rfilepath, int rtype)
        {
            using (DataContext db = new DataContext())
            {
                // Conversion happens only for type 2 and only when the file exists on disk;
                // otherwise the path is stored as given.
                if (!string.IsNullOrEmpty(rfilepath) && File.Exists(rfilepath) && rtype == 2)
                {
                    ToMp3(rfilepath);
                    // The stored path keeps the original name but swaps everything after the last
                    // dot for ".mp3".
                    rfilepath = rfilepath.Substring(0, rfilepath.LastIndexOf('.')) + ".mp3";
                }
                db.PhotoRecordResult.Add(new global::TraceBoard.Models.Data.PhotoRecordResult()
                {
                    ResultId = rtaskid,
                    UserId = rstudentid,
                    FilePath = rfilepath,
                    Type = rtype
                });
                // The database row is saved before the in-memory preview list is touched.
                db.SaveChanges();
            }
            // The preview list is created on first use, so later uploads add to the same list.
            if (ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews == null)
            {
                ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews = new List<TraceBoard.Models.Objects.RStudentPhotoId>();
            }
            ClassroomFacade.Instance.ClassRoom.CurrPhotoPreviews.Add(new TraceBoard.Models.Objects.RStudentPhotoId()
            {
                rresultid = rtaskid
            });
        }
        #endregion CSharpActive.Host 方法
    }
}
