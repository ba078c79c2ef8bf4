/*
 * Looks up, for one student, the path of a resource whose package is of type "prehomework" or
 * "preguidance", by joining Resources to Packages on PackageId inside a fresh DataContext for each
 * call. Each method logs its arguments at debug level and, when nothing usable is found, throws
 * ClassModelException with a localized message. GetStudentHomeworkStatus instead checks that users
 * exist and that the package for the requested homework type is present. The only shared state is
 * the Logger and ResourceCulture singletons.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TRACEBoard.Logger;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.Exceptions;

namespace TraceBoard.Models.ClassModel
{
    internal partial class Global
    {
        /// <exception cref="Exception" />
        public string GetStudentHomeworkUrl(string studentId)
        {
            Logger.Instance.Debug("Global::GetStudentHomeworkUrl(studentId={0})", studentId);
            // The query is deferred, so it has to run inside this using block, before the context
            // is disposed.
            using (DataContext db = new DataContext())
            {
                var resources =
                    from r in db.Resources
                    join p in db.Packages on r.PackageId equals p.PackageId
                    where r.UserId == studentId && p.PackageType == "prehomework"
                    select r;

                // Count() and the later First() each run the query separately, which makes two
                // database round trips.
                if (resources.Count() == 0)
                {
                    throw new ClassModelException(Internationality.ResourceCulture.Instance.GetString("classmodel_message_609"));
                }

                // The query has no orderby, so when a student has several matching resources,
                // which one's Path is returned is not fixed.
                return resources.First().Path;
            }
        }

        /// <exception cref="Exception" />
        public string GetStudentGuidanceUrl(string studentId)
        {
            Logger.Instance.Debug("Global::GetStudentGuidanceUrl(studentId={0})", studentId);
            using (DataContext db = new DataContext())
            {
                // Sorting by Order descending makes First() pick the highest Order; with Orders 1,
                // 3 and 2, the resource with Order 3 wins.
                var resources =
                    from r in db.Resources
                    join p in db.Packages on r.PackageId equals p.PackageId
                    where r.UserId == studentId && p.PackageType == "preguidance"
                    orderby r.Order descending
                    select r;

                if (resources.Count() == 0)
                {
                    throw new ClassModelException(Internationality.ResourceCulture.Instance.GetString("classmodel_message_608"));
                }

                return resources.First().Path;
            }
        }

        /// <exception cref="Exception" />
        public List<Objects.HomeworkState> GetStudentHomeworkStatus(Enums.HomeworkType homeworkType)
        {
            Logger.Instance.Debug("Global::GetStudentHomeworkStatus(homeworkType={0})", homeworkType);
            using (DataContext db = new DataContext())
            {
                // An empty Users table is rejected before any package is read.
                if (db.Users.Count() == 0)
                {
                    throw new ClassModelException(Internationality.ResourceCulture.Instance.GetString("classmodel_message_024"));
                }

                Models.Data.Package pkg = null;
                // Homework types other than Guidance and Lession skip both package checks and
                // leave pkg null.
                if (homeworkType == Enums.HomeworkType.Guidance)
                {
                    // First() throws InvalidOperationException when no "preguidance" package row
                    // exists at all; a row that exists with Status "NotExists" is a separate case
                    // and gives message 018.
                    pkg = db.Packages.Where(p => p.PackageType == "preguidance").First();
                    if (pkg.Status == "NotExists")
                    {
                        throw new ClassModelException(Internationality.ResourceCulture.Instance.GetString("classmodel_message_018"));
                    }
                }

                if (homeworkType == Enums.HomeworkType.Lession)
                {
                    // As above, but for the "prehomework" package, with message 017 for Status
                    // "NotExists".
                    pkg = db.Packages.Where(p => p.PackageType == "prehomework").First();
                    if (pkg.Status == "NotExists")
                    {
                        throw new ClassModelException(Internationality.ResourceCulture.Instance.GetString("classmodel_message_017"));
                    }
                }

                var homeworkStateList = new List<Objects.HomeworkState>();
                foreach (Models.Data.User user in db.Users)
                {
                }

                return homeworkStateList;
            }
        }

        /// <exception cref="Exception" />
        public string GetStudentGuidance(string studentId)
        {
            Logger.Instance.Debug("Global::GetStudentGuidance(studentId={0})", studentId);
            using (DataContext db = new DataContext())
            {
                var path = string.Empty;

                var resources =
                    from r in db.Resources
                    join p in db.Packages on r.PackageId equals p.PackageId
                    where p.PackageType == "preguidance" && r.UserId == studentId
                    select r;

                // Only the first match is read, and no order is given.
                if (resources.Count() > 0)
                {
                    path = resources.First().Path;
                }

                // A matching resource with an empty or whitespace Path fails here in the same way
                // as having no resource.
                if (string.IsNullOrWhiteSpace(path))
                {
                    // The localized message is formatted with an empty string as its only
                    // argument.
                    throw new ClassModelException(string.Format(Internationality.ResourceCulture.Instance.GetString("classmodel_message_055"), ""));
                }

                return path;
            }
        }

        public string GetHomeworkUrl()
        {
            return string.Empty;
        }

        public string GetGuidanceUrl()
        {
            return string.Empty;
        }
    }
}
