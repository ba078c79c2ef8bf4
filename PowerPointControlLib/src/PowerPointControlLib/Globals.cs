/*
 * Builds the common-data and personal-documents WelneZo work folder paths, each ending in a
 * backslash, on every read.
 */
using System;

namespace PowerPointControlLib
{
    static class Globals
    {
        public static string AppCommProgramDataWork { get { return string.Format(@"{0}\WelneZo\", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)); } }
        public static string AppMyDocumentsWork { get { return string.Format(@"{0}\WelneZo\", Environment.GetFolderPath(Environment.SpecialFolder.Personal)); } }
    }
}
