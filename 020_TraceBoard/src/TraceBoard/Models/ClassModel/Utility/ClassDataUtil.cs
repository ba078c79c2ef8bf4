using System;
using System.Data.Entity;
using System.IO;
using TraceBoard.Core.Logger;
using TraceBoard.Internationality;
using TraceBoard.Models.ClassModel.Data;
using TraceBoard.Models.ClassModel.JsonConverters;
using TraceBoard.Models.Data;
using TraceBoard.Models.Exceptions;
using TraceBoard.Models.Objects;
using TraceBoard.Models.ClassModel.Exceptions;
using TraceBoard.Models.Network.Websocket;
using TraceBoard.Models.Const;
using TraceBoard.Models.Class;
using TraceBoard.Models.Network.Objects;
using TraceBoard.Core;
using TraceBoard.Core.Svg;
using System.Drawing.Imaging;
using TraceBoard.Models.Class.NewPack;
using TraceBoard.Models.Objects.SignIn;
using TraceBoard.Core.CommMagic;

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
            return path.Replace(Global.Instance.Config.ClassDir, Global.Instance.Config.ClassHttpServer).Replace(@"\", "/");
        }
    }
}
