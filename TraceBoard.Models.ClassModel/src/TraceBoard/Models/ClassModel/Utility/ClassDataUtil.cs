/*
 * Provides a process-wide singleton that deletes class data files. It also adds a string extension
 * that turns a local class-directory path into an HTTP URL, using the paths in
 * Global.Instance.Config.
 */
using System;
using System.Data.Entity;
using System.IO;
using TraceBoard.Internationality;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.Data;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Objects;
using TraceBoard.Core;
using System.Drawing.Imaging;

namespace TraceBoard.Models.ClassModel.Utility
{
    public class ClassDataUtil
    {
        private static ClassDataUtil _instance = null;

        private ClassDataUtil()
        {
        }
        static ClassDataUtil()
        {
            _instance = new ClassDataUtil();
        }

        public static ClassDataUtil Instance { get { return _instance; } }

        /// <summary>
        /// 清除课堂数据
        /// </summary>
        public void ClearData(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }     
    }
    public static class GlobalExtension
    {
        public static string GetUrl(this string path)
        {
            // Every occurrence of Config.ClassDir is replaced by Config.ClassHttpServer
            // (case-sensitive), and then every backslash becomes a slash, so <ClassDir>\a\b.png
            // becomes <ClassHttpServer>/a/b.png.
            return path.Replace(Global.Instance.Config.ClassDir, Global.Instance.Config.ClassHttpServer).Replace(@"\", "/");
        }
    }
}
