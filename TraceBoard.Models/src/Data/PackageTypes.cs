/*
 * Lower-case tags for package kinds, strings of the same kind as the PackageType fields of Package
 * and DuplicatePackage.
 */
namespace TraceBoard.Models.Data
{
    public class PackageTypes
    {
        public const string Lession = "lession";
        public const string Guidance = "guidance";
        public const string SelfProbe = "selfprobe";
        public const string GroupProbe = "groupprobe";
        public const string Examination = "examination";
        public const string PreHomework = "prehomework";
        public const string PreGuidance = "preguidance";
        public const string Homework = "homework";
        /// <summary>
        /// The constant named TimelyTest holds the tag "testing", not its own name.
        /// </summary>
        public const string TimelyTest = "testing";
        public const string Activity = "activity";
        /// <summary>
        /// Both the constant name and its tag use the spelling "excercise", so comparisons must use
        /// that exact string.
        /// </summary>
        public const string Excercise = "excercise";
        public const string Note = "note";
        public const string TeacherExamination = "teacherexamination";

       
    }
}
