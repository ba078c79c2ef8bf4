/*
 * Resolves where uploads and the QR code file live, all under a TraceClass folder in the common
 * application data directory, computed once in the static constructor.
 */
using System;
using System.IO;

namespace TraceBoard.File
{
    public class UploadSettings
    {
        private const string const_class_dir = "TraceClass";
        private static readonly string root = string.Empty;

        static UploadSettings()
        {
            root = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), const_class_dir);
        }

        internal static string GetQRCodePath()
        {
            string path = Path.Combine(root,"qrcode","code.txt");
            return path;
        }

        internal static string GetRoot(string lessonId)
        {
            string path = Path.Combine(root, lessonId,"upload");

            string rootPath = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(path).StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Invalid lesson id.", "lessonId");
            }

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

    }
}
