/*
 * Names of local folders and files for class data: student and teacher folders, self and common
 * probe folders, image folders, the config, OS info, class info and class users files, and the
 * data and media folders.
 */
using TraceBoard.Core;

namespace TraceBoard.Models
{
    public class ClassLocalDirectory
    {
        public const string Const_StudentDir = "student";
        public const string Const_TeacherDir = "teacher";
        public const string Const_Probe_Self = "self";
        public const string Const_Probe_Common = "common";
        public const string Const_Image_Scale = "imagescale";
        /// <summary>
        /// Has the same value as Const_Image_Scale, so both names resolve to one folder.
        /// </summary>
        public const string Const_Image_Ppt_Scale = "imagescale";
        public const string Const_Image = "img";
        public const string Const_Config_File = "config.yjs";
        public const string Const_OSInfo_File = "osinfo.txt";
        public const string Const_ClassInfo_File = "class_info.bin";
        public const string Const_ClassUsers_File = "class_users.bin";
        public const string Const_Data_Dir = "data";
        public const string Const_Media_Dir = "media";
    }
}
