using System.Linq;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TRACEBoard.Logger;

namespace TraceBoard.Models.ClassModel
{
    internal partial class Global
    {
        /// <summary>
        /// 下课时把学生在课件各包（笔记、活动、探索、试卷）中提交的结果和教师评分上传到云端
        /// </summary>
        private void SendPackageResultsToCloud()
        {
            using (var db = new DataContext())
            {
                string teacherId = Current.TeacherId;
                var packages = db.Packages.Where(p => p.LessionId == Current.LessionId).ToList();
                foreach (var package in packages)
                {
                    var results = db.Resources.Where(r => r.PackageId == package.PackageId && r.UserId != teacherId && r.Path != null).ToList();
                    foreach (var result in results)
                    {
                        var scores = db.ScoreCard.Where(s => s.SceneId == package.PackageId && s.ToUserId == result.UserId);
                        int teacherScore = (int)scores.Where(s => s.FromUserId == teacherId).Select(s => (float?)s.Score).Max().GetValueOrDefault();
                        int selfScore = (int)scores.Where(s => s.FromUserId == result.UserId).Select(s => (float?)s.Score).Max().GetValueOrDefault();
                        Logger.Instance.Debug("Global::SendPackageResultsToCloud(packageType={0}, packageId={1}, studentId={2})", package.PackageType, package.PackageId, result.UserId);
                        switch (package.PackageType)
                        {
                            case PackageTypes.Note:
                                ClassroomFacade.Instance.Cloud.UploadNote(_cloudSid, Current.LessionId, result.UserId, result.ResourceName, selfScore, teacherScore, result.Path, package.SentUtcTime, result.CreateUtcTime, result.Count);
                                break;
                            case PackageTypes.Activity:
                                ClassroomFacade.Instance.Cloud.UploadActivityResult(_cloudSid, Current.LessionId, result.UserId, package.PackageId, selfScore, teacherScore, result.Path, package.SentUtcTime, result.CreateUtcTime, result.Count);
                                break;
                            case PackageTypes.SelfProbe:
                                ClassroomFacade.Instance.Cloud.UploadSelfProbeResult(_cloudSid, Current.LessionId, result.UserId, package.PackageId, selfScore, teacherScore, result.Path, package.SentUtcTime, result.CreateUtcTime, result.Count);
                                break;
                            case PackageTypes.GroupProbe:
                                ClassroomFacade.Instance.Cloud.UploadGroupProbeResult(_cloudSid, Current.LessionId, result.UserId, package.PackageId, selfScore, teacherScore, result.Path, package.SentUtcTime, result.CreateUtcTime, result.Count);
                                break;
                            case PackageTypes.Examination:
                                ClassroomFacade.Instance.Cloud.UploadExaminationAnswer(_cloudSid, Current.LessionId, result.UserId, package.PackageId, selfScore, teacherScore, result.Path, package.SentUtcTime, result.CreateUtcTime, result.Count);
                                break;
                        }
                    }
                }
            }
        }
    }
}
