using System;
using System.IO;

namespace TraceBoard.Models.CloudProxy.Cache
{
    /// <summary>
    /// 上传缓存的位置与文件上传服务器地址
    /// </summary>
    internal static class ConfigurationManager
    {
        /// <summary>
        /// 本程序的用户数据目录，上传缓存放在其下
        /// </summary>
        public static string UserAppDataPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TraceBoard", AppDomain.CurrentDomain.FriendlyName); }
        }

        /// <summary>
        /// 文件上传服务器（学习中心）地址
        /// </summary>
        public static string CloudFileRequestHandler
        {
            get { return WelneZo.AppConfigAgent.CloudServerIP; }
        }
    }
}
