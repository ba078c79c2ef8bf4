/*
 * Builds the group and self probe payloads for the current lesson from the DataContext tables.
 * Each method looks up a package of the matching type by id and rejects it with a
 * ClassModelException carrying a localized message when it is missing or its status is NotReady or
 * NotExists. It then turns the teacher's resources for that package into ProbeContent items. The
 * group method adds a teammate list, while the self method can borrow its parent package's
 * resources and also fills a local file URL per item. Both read Teacher and Current from this
 * Global instance, so those must be set before either is called.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TRACEBoard.Logger;
using TraceBoard.Internationality;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.ClassModel.Utility;
using TraceBoard.Models.Data;
using TraceBoard.Models.Enums;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Objects;

namespace TraceBoard.Models.ClassModel
{
    internal partial class Global
    {
        public GroupProbe GetLessionGroupProbe(string currProbeId)
        {
            Logger.Instance.Debug("Global::GetLessionGroupProbe(currProbeId={0})", currProbeId);
            using (DataContext dc = new DataContext())
            {
                // Only a package whose type is exactly groupprobe matches, so a self probe id
                // passed here is reported as missing.
                var package =
                   dc.Packages.FirstOrDefault(p => p.PackageType == "groupprobe" && p.PackageId == currProbeId);
                if (package == null)
                {
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_020"));
                }
                else
                {
                    // NotReady gets its own message; NotExists shares the message used for a
                    // missing package.
                    if (package.Status == "NotReady")
                    {
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_019"));
                    }
                    if (package.Status == "NotExists")
                    {
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_020"));
                    }
                }
                var probeResources =
                dc.Resources.Where(r => r.UserId == this.Teacher.UserId && r.PackageId == package.PackageId);
                // A package with no resources owned by the current teacher is reported the same
                // way as a missing package.
                if (probeResources.Count() <= 0)
                {
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_020"));
                }
                List<ProbeContent> pcs = new List<ProbeContent>();
                // Enumerating the query runs it against the database again after Count, and each
                // stored Path is converted with GetUrl.
                foreach (var pc in probeResources)
                {
                    ProbeContent content = new ProbeContent
                    {
                        pcontentid = pc.ResourceId,
                        pcontentname = pc.ResourceDescription,
                        ptype = (ContentType)pc.ContentType,
                        purl = pc.Path.GetUrl(),
                        pfiletype = pc.FileType
                    };
                    pcs.Add(content);
                }

                List<GroupTeammate> teammates = new List<GroupTeammate>();
                // Every group in the context is taken, not only groups tied to this probe, so the
                // team list covers all students in all groups.
                var groups = dc.Groups.Include(g => g.Students).Select(grp => grp);
                foreach (var g in groups)
                {
                    // One teammate is made per student. UserName fills both the user and student
                    // name fields, and every entry gets the same class name from Current.
                    teammates.AddRange(g.Students.Select(s => new GroupTeammate
                    {
                        puserid = s.UserId,
                        pusername = s.UserName,
                        pusertype = s.UserType,
                        pgroupid = g.GroupId,
                        pgroupname = g.GroupName,
                        pencryptpassword = s.ppwdmd5,
                        pstudentnumber = s.piinum,
                        pstudentname = s.UserName,
                        pclassname = Current.ClassName
                    }).ToList());
                }
                GroupProbe probe = new GroupProbe
                {
                    pprobeid = currProbeId,
                    pprobename = package.PackageName,
                    pprobe = pcs,
                    pteam = teammates
                };
                return probe;
            }
        }

        public SelfProbe GetLessionSelfProbe(string probeId)
        {
            Logger.Instance.Debug("Global::GetLessionSelfProbe(probeId={0})", probeId);
            using (DataContext dc = new DataContext())
            {
                var package =
                  dc.Packages.FirstOrDefault(p => p.PackageType == "selfprobe" && p.PackageId == probeId);
                if (package == null)
                {
                    throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_022"));
                }
                else
                {
                    if (package.Status == "NotReady")
                    {
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_021"));
                    }
                    if (package.Status == "NotExists")
                    {
                        throw new ClassModelException(ResourceCulture.Instance.GetString("classmodel_message_022"));
                    }
                }

                // The query is deferred and ordered with the highest Order first; it runs at Count
                // and again at the loop below.
                var probeResources =
                  dc.Resources.Where(r => r.PackageId == probeId && r.UserId == this.Teacher.UserId).OrderByDescending(r => r.Order).Select(r => new ProbeContent
                  {
                      pcontentid = r.ResourceId,
                      pcontentname = r.ResourceDescription,
                      ptype = (ContentType)r.ContentType,
                      pfiletype = r.FileType,
                      purl = r.Path
                  });

                // With no rows of its own for this teacher, the package falls back to its parent's
                // resources. With no parent, the list stays empty and an empty probe is returned,
                // unlike the group method, which throws.
                if (probeResources == null || probeResources.Count() <= 0)
                {
                    if (package.ParentPackageID != null && package.ParentPackageID.Trim().Length > 0)
                    {
                        probeResources = dc.Resources.Where(r => r.PackageId == package.ParentPackageID && r.UserId == this.Teacher.UserId).OrderByDescending(r => r.Order).Select(r => new ProbeContent
                        {
                            pcontentid = r.ResourceId,
                            pcontentname = r.ResourceDescription,
                            ptype = (ContentType)r.ContentType,
                            pfiletype = r.FileType,
                            purl = r.Path
                        });
                    }
                }

                List<ProbeContent> pcs = new List<ProbeContent>();
                string probefolder = string.Empty;
                // The folder follows the parent id whenever one is set, even when the package's
                // own resources were found. For example, the path would be ClassDir, LessionId,
                // Code, selfprobe and the parent id, in that order.
                if (package.ParentPackageID != null && package.ParentPackageID.Trim().Length > 0)
                {
                    probefolder = Path.Combine(ClassConfig.Instance.ClassDir, Current.LessionId, Current.Code,
                        package.PackageType, package.ParentPackageID);
                }
                else
                {
                    probefolder = Path.Combine(ClassConfig.Instance.ClassDir, Current.LessionId, Current.Code,
                        package.PackageType, package.PackageId);
                }
                foreach (var pc in probeResources)
                {
                    // The stored path is replaced by its URL form, so purl no longer holds the raw
                    // path.
                    pc.purl = pc.purl.GetUrl();
                    // The file name is the resource id with the file type appended and no
                    // separator, so resource 42 with FileType .pdf gives 42.pdf.
                    var pcfile = Path.Combine(probefolder, pc.pcontentid + pc.pfiletype);
                    pc.pfileurl = pcfile.GetUrl();
                    pcs.Add(pc);
                }

                SelfProbe probe = new SelfProbe
                {
                    pprobe = pcs,
                    pprobeid = probeId,
                    pprobename = package.PackageName
                };
                return probe;
            }
        }
    }
}
