/*
 * Stand-in for WelneZo's file-association library, which can't be had here. GetExtensionInfo reads
 * the registry's file classes (HKEY_CLASSES_ROOT, under Mono its registry folder): the extension's
 * class, then that class's shell\open\command, and gives the program the command starts. With no
 * association, OpenProgram is empty.
 */
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace WelneZo.ExtensionAssociations
{
    public class ExtensionInfo
    {
        /// <summary>
        /// 打开该扩展名文件的程序路径
        /// </summary>
        public string OpenProgram { get; internal set; }
    }

    public static class ExtensionRegManage
    {
        public static ExtensionInfo GetExtensionInfo(string extension)
        {
            var info = new ExtensionInfo { OpenProgram = string.Empty };
            using (RegistryKey extensionKey = Registry.ClassesRoot.OpenSubKey(extension))
            {
                string fileClass = extensionKey == null ? null : extensionKey.GetValue(string.Empty) as string;
                if (string.IsNullOrEmpty(fileClass)) return info;
                using (RegistryKey commandKey = Registry.ClassesRoot.OpenSubKey(fileClass + @"\shell\open\command"))
                {
                    string command = commandKey == null ? null : commandKey.GetValue(string.Empty) as string;
                    if (string.IsNullOrEmpty(command)) return info;
                    // The program is the quoted first word of the command, or its first word.
                    Match program = Regex.Match(command.Trim(), "^\"([^\"]+)\"|^(\\S+)");
                    info.OpenProgram = program.Groups[1].Success ? program.Groups[1].Value : program.Groups[2].Value;
                }
            }
            return info;
        }
    }
}
