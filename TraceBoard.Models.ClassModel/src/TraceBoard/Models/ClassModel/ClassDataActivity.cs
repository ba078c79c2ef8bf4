/*
 * Loads, saves and clears the lesson record that matches the configured server address. It opens a
 * new DataContext for each call and keeps the loaded lesson in the shared Global.Instance.Current.
 * Deserialize finds the lesson, derives the class mode and the in-progress flag from it,
 * initializes Global and fills the user cache. Serialize writes Current back. ClearData chooses
 * between the new-class and review-class clean-up according to Global.Instance.ClassModeType.
 * Serialize and both clear methods lock the same sync object, so none of them can overlap another;
 * Deserialize and ReviewClassInitialize do not take the lock.
 */
using System;
using System.IO;
using System.Linq;
using TRACEBoard.Logger;
using TraceBoard.Core;
using Newtonsoft.Json;
using TraceBoard.Models.Activities;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Data;
using TraceBoard.Models.Exceptions;
using TraceBoard.Internationality;
using TraceBoard.Models.ClassModel.Data;
using System.Data.Entity;
using TraceBoard.Models.Objects;
using TraceBoard.Models.Services;

namespace TraceBoard.Models.ClassModel
{
    public class ClassDataActivity : IClassDataActivity, IHost
    {
        public IServiceHost Host { get; set; }
        private readonly string _dataDir = string.Empty;
        /// <summary>
        /// Shared lock for Serialize, ClearReviewClassData and ClearNewClassData.
        /// </summary>
        private object sync = new object();

        #region Constructor

        public ClassDataActivity()
        { 
   
        }
        #endregion


        #region Method
        public void Serialize()
        {

            lock (sync)
            {
                try
                {
                    using (var db = new DataContext())
                    {
                        // Nothing is written unless a current lesson with a LessionId exists.
                        if (Global.Instance.Current != null && Global.Instance.Current.LessionId != null)
                        {
                            // The lesson is not tracked by this new context. Setting Modified
                            // attaches it and marks every property as changed, so SaveChanges
                            // issues a full update of the row.
                            db.Entry<Lession>(Global.Instance.Current).State = System.Data.Entity.EntityState.Detached;
                            db.Entry<Lession>(Global.Instance.Current).State = System.Data.Entity.EntityState.Modified;
                            db.SaveChanges();
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw;
                }
            }
        }


        /// <summary>
        /// Marks the matching lesson as Starting in memory only; this method does not save it.
        /// </summary>
        public void ReviewClassInitialize()
        {
            Global g = Global.Instance;
            using (DataContext db = new DataContext())
            {
                string ip = ClassConfig.Instance.ServerAddress;
                var lession = db.Lessions.FirstOrDefault(l=>l.ServerAddress==ip);

                if (lession != null)
                {
                    g.Current = lession;
                    g.Current.LessionStatus = (int)LessionStatus.Starting;
                }
                // Runs whether or not a lesson matched, always in Offline mode with true.
                Global.Instance.Initialize(ClassMode.Offline, true);
            }
        }

        public void Deserialize()
        {
            Global g = Global.Instance;

            using (DataContext db = new DataContext())
            {
                string ip = ClassConfig.Instance.ServerAddress;
                // Stays Offline when no lesson matches ClassConfig.Instance.ServerAddress.
                var mode = ClassMode.Offline;
                var lession = db.Lessions.FirstOrDefault(l=>l.ServerAddress==ip);
                if (lession != null)
                {
                    g.Current = lession;
                    mode = (ClassMode)lession.ClassMode;

                    if (mode == ClassMode.PreTest || mode == ClassMode.PreGuidance)
                    {
                        // The pre-homework package id is looked up only once, while it is still
                        // null. A package of type "prehomework" is searched only in PreTest or
                        // PreGuidance mode.
                        if (PackageIds.PreHomeworkDefaultPackageId == null)
                        { 
                            var package = db.Packages.FirstOrDefault(p => p.PackageType == "prehomework");
                            if (package != null)
                            {
                                PackageIds.PreHomeworkDefaultPackageId = package.PackageId;
                            }                           
                        }
                    }

                    // A Starting lesson opens the assistant preview page and sets
                    // ClassInProcessing to true in both ClassConfig and JApplication. Any other
                    // status sets both to false.
                    if (lession.LessionStatus == (int)LessionStatus.Starting)
                    {
                       ClassroomFacade.Instance.Preview.GetPage(PreviewType.AssistantPage).Open();
                        ClassConfig.Instance.ClassInProcessing = true;
                        JApplication.Current.ClassInProcessing = ClassConfig.Instance.ClassInProcessing;
                    }
                    else {
                        ClassConfig.Instance.ClassInProcessing = false;
                        JApplication.Current.ClassInProcessing = ClassConfig.Instance.ClassInProcessing;
                    }
                }

                Global.Instance.Initialize(mode, false);
                // A loaded lesson that is not Starting stops here. User caching continues only
                // when Current is null or the lesson is Starting.
                if (g.Current != null && g.Current.LessionStatus != (int)LessionStatus.Starting) return;

                var allUser = ClassroomFacade.Instance.ClassRoom.FirstUsers;
                // Adds each FirstUsers entry whose UserId is not yet in UserCached, so repeated
                // calls add no duplicates. For example, with FirstUsers A and B and a cache
                // holding B, only A is added.
                for (int i = 0; i < allUser.Count; i++)
                {
                    if (ClassroomFacade.Instance.ClassRoom.UserCached.Where(u => u.UserId == allUser[i].UserId).Count()
                        <= 0)
                    {
                        ClassroomFacade.Instance.ClassRoom.UserCached.Add(allUser[i]);
                    }
                }                
            }
        }

        public bool HasLessonData
        {
            get { return Global.Instance.Current != null && Global.Instance.Current.LessionId != null; }
        }

        /// <summary>
        /// True only when lesson data exists and no WelneZo preview page is open.
        /// </summary>
        public bool CanLessonResume()
        {
            bool result = HasLessonData;
            if (result)
            {
                return !ClassroomFacade.Instance.Preview.PageExists(PreviewType.WelneZo);
            }

            return result;
        }

        public void ClearData()
        {
            // All listed start modes except Review take the new-class clean-up. Review takes the
            // review clean-up, and any other value clears nothing.
            switch (Global.Instance.ClassModeType)
            {
                case BeginClassMode.CreateNew:
                case BeginClassMode.Resume:
                case BeginClassMode.Restart:
                case BeginClassMode.Formal:
                case BeginClassMode.PreTest:
                case BeginClassMode.PreGuidance:
                    ClearNewClassData();
                    break;
                case BeginClassMode.Review:
                    ClearReviewClassData();
                    break;
                default:
                    break;
            }

            // Reset to 1 in every case, including the default branch.
            Global.Instance.CurrentPageActivityIndex = 1;
            
        }

        public void ClearReviewClassData()
        {
            lock (sync)
            {
                using (DataContext db = new DataContext())
                {                   
                    string ip = ClassConfig.Instance.ServerAddress;
                    var lession = db.Lessions.FirstOrDefault(l=>l.ServerAddress==ip);
                    ClassroomFacade.Instance.Preview.CloseAll();
                    Global.Instance.DeInitialize();
                    // Switching back to Formal means a later ClearData call takes the new-class
                    // branch.
                    Global.Instance.ClassModeType = BeginClassMode.Formal;
                }
            }
        }

        public void ClearNewClassData()
        {
            lock (sync)
            {
                using (DataContext db = new DataContext())
                {
                    var ip = ClassConfig.Instance.ServerAddress;
                    var lession = db.Lessions.FirstOrDefault(l=>l.ServerAddress==ip);

                    if (lession != null)
                    {
                        try
                        {
                            var classDir = Global.Instance.Config.ClassDir;
                            // A leftover tmp directory is removed first because Directory.Move
                            // throws when the destination already exists.
                            if (Directory.Exists(Path.Combine(classDir, "tmp")))
                            {
                                Directory.Delete(Path.Combine(classDir, "tmp"), true);
                            }

                            if (Directory.Exists(Path.Combine(classDir, lession.LessionId)))
                            {
                                // The lesson's directory under ClassDir is renamed to tmp and then
                                // deleted recursively.
                                Directory.Move(Path.Combine(classDir, lession.LessionId), Path.Combine(classDir, "tmp"));
                                Directory.Delete(Path.Combine(classDir, "tmp"), true);
                            }
                        }
                        catch (Exception ex)
                        {
                            // ignore
                        }
                    }

                    // These steps run whether or not a lesson matched.
                    ClassroomFacade.Instance.Preview.CloseAll();
                    ClassroomFacade.Instance.PreviewWPF.CloseAll();                   
                    db.Clear();
                    Global.Instance.DeInitialize();
                }
            }
        }
        #endregion
    }
}
