/*
 * Fixed ids for the built-in note, lesson, exercise and pre-guidance packages.
 */
namespace TraceBoard.Models.Data
{
    public class PackageIds
    {
        public const string NoteDefaultPackageId = "150F790F6848457C9B84B06B010E56B9";
        public const string LessionDefaultPackageId = "27B7581D4B4E44A3B781D711E0637011";
        public const string ExcerciseDefaultPackageId = "E715189C58144519AC70D831E98CA057";
        public const string PreGuidanceDefaultPackageId = "C815D922375E43CFB0DA5C216DB3F9AB";
        /// <summary>
        /// Unlike the constants above, this is a static settable property, so it is null until code
        /// assigns it.
        /// </summary>
        public static string PreHomeworkDefaultPackageId { get; set; }
    }
}
