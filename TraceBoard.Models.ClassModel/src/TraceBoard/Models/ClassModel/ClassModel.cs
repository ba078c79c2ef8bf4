/*
 * Defines plain data classes carried as event arguments: a student list with photo locations,
 * group content as one string, earlier homework and guidance results keyed by package and student,
 * homework content keyed by package and teacher, and package type and status. None holds logic,
 * and every property defaults to null or false until set.
 */
using System;
using System.Collections.Generic;
using TraceBoard.Models.Objects.Cloud;

namespace TraceBoard.Models.ClassModel
{
 
    /// <summary>
    /// 学生列表获取后触发的事件参数定义类
    /// </summary>
    public class StudentEventArgs : EventArgs
    {
        /// <summary>
        /// The list stays null unless assigned, so handlers should check it before iterating.
        /// </summary>
        public List<StudentDownloadInfo> stus { get; set; }
    }

    public class StudentDownloadInfo
    {
        /// <summary>
        /// Nothing ties this flag to the two path strings, so true does not ensure either path is
        /// set.
        /// </summary>
        public bool HasPhoto { get; set; }
        public string PhotoLocalPath { get; set; }
        public string PhotoCloudPath { get; set; }
        public ClassStudentInfo UserInfo { get; set; }
    }
    /// <summary>
    /// 分组学生信息获取后触发的事件参数定义类
    /// </summary>
    public class ClassGroupEventArgs : EventArgs
    {
        public string Content { get; set; }
    }

    
    /// <summary>
    /// 上次作业获取后触发的事件参数定义类
    /// </summary>
    public class PreviousHomeworkResultEventArgs : EventArgs
    {
        public string PackageId { get; set; }
        public string StudentId { get; set; }
        public string ResourceName { get; set; }
        /// <summary>
        /// Nothing relates this flag to Path.
        /// </summary>
        public bool IsRemote { get; set; }
        public string Path { get; set; }
    }

    public class PreviousHomeworkContentEventArgs : EventArgs
    {
        public string PackageId { get; set; }
        public string TeacherId { get; set; }
        public string Path { get; set; }
    }

    public class PreviousGuidanceResultEventArgs : EventArgs
    {
        public string PackageId { get; set; }
        public string StudentId { get; set; }
        public bool IsRemote { get; set; }
        public string ResourceName { get; set; }
        public string Path { get; set; }
    }

    public class PackageEventArgs : EventArgs
    {
        #region 属性
        /// <summary>
        /// Type and status are free strings with no validation.
        /// </summary>
        public string PackageType { get; set; }
        public string PackageId { get; set; }
        public string Status { get; set; }
        #endregion
    }

    
    /// <summary>
    /// 通用班级活动控制类
    /// </summary>
    internal partial class Global
    {
    }
}
