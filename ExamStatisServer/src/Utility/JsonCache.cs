/*
 * Writes objects to JSON files and reads them back, keeping one in-memory map from file path to
 * parsed object, shared by every caller. SerializeToFile rewrites image markup, parses the result
 * into a new object, caches it under the path and then writes the text to disk. DeserializeFile
 * answers from that map when it can and otherwise reads and parses the file without caching it.
 * Read and parse failures are logged and give default(T) instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ExamStatisServer.Data.Model;
using Newtonsoft.Json;
using System.IO;
using System.Web.Configuration;

namespace ExamStatisServer.Utility
{
    public static class JsonCache
    {

        /// <summary>
        /// JSON文件缓存
        /// </summary>
        private static Dictionary<String, Object> cacheMap = new Dictionary<string, object>();

        /// <summary>
        /// Guards every read and write of cacheMap, because Dictionary is not safe for concurrent
        /// updates.
        /// </summary>
        private static readonly object cacheLock = new object();


        public static string SerializeObject<T>(T value)
        {
            return JsonConvert.SerializeObject(value);

        }

        public static void SerializeToFile<T>(T obj, String fileUrl)
        {
            string jsonStr = SerializeObject<T>(obj);
            // For example, "[img]a.png[/img]" becomes "<img src='a.png' />"; the text between the
            // tags must contain no square brackets to match.
            jsonStr = Regex.Replace(jsonStr, @"\[img\]([^\[\]]+)\[/img\]", "<img src='$1' />");

            //缓存生成的JSON对象
            T cached = DeserializeObject<T>(jsonStr);
            // The cached object is parsed from the rewritten text, so later reads see the img tags
            // and never share the caller's obj instance.
            lock (cacheLock)
            {
                if (cacheMap.ContainsKey(fileUrl))
                {
                    cacheMap[fileUrl] = cached;
                }
                else
                {
                    cacheMap.Add(fileUrl, cached);
                }
            }

            // CreateText overwrites any existing file; the cache is already updated at this point,
            // so a failed write still leaves the new object in the map.
            using (StreamWriter sw = File.CreateText(fileUrl))
            {
                sw.Write(jsonStr);
                sw.Flush();
            }
        }
        public static T DeserializeObject<T>(String value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }


        /// <summary>
        /// 反序列化JSON文件到指定对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileUrl"></param>
        /// <returns></returns>
        public static T DeserializeFile<T>(String fileUrl)
        {
            //1.优先查找缓存的JSON对象,
            lock (cacheLock)
            {
                if (cacheMap.ContainsKey(fileUrl))
                {
                    LogerHelper.WriteLog(String.Format("使用缓存, path={0}", fileUrl));
                    // A path must be read with the same T it was written with; otherwise this cast
                    // throws outside the try below.
                    var model = (T)cacheMap[fileUrl];
                    if (model != null)
                    {
                        return model;
                    }
                    else
                    {
                        // Null entries are dropped so the file is read from disk instead.
                        cacheMap.Remove(fileUrl);
                    }
                }
            }

            //2.读出文件输出流
            //3.反序列化到指定对象
            try
            {
                String jsonStr = ReadFile(fileUrl);
                // An empty string also comes back when ReadFile failed and logged the error.
                if (string.IsNullOrEmpty(jsonStr))
                {
                    return default(T);
                }
                return JsonConvert.DeserializeObject<T>(jsonStr);

            }
            catch (Exception e)
            {
                LogerHelper.WriteLog(String.Format("解析试题Json错误, 请检查试题格式是否正确, path={0}", fileUrl));
                LogerHelper.WriteLog(e.Message);
            }
            return default(T);

        }

        public static string ReadFile(String fileUrl)
        {
            string str = string.Empty;
            try
            {
                // Read access with FileShare.Read lets other readers open the file at the same
                // time; any failure leaves str empty.
                using (FileStream fs = File.Open(fileUrl, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (StreamReader sr = new StreamReader(fs))
                    {
                        str = sr.ReadToEnd();
                        sr.Close();
                        fs.Close();
                    }
                }
            }
            catch (Exception e)
            {
                LogerHelper.WriteLog(String.Format("读取文件错误, path={0}", fileUrl));
                LogerHelper.WriteLog(e.Message);
            }
            return str;



        }

        internal static void Clear()
        {
            lock (cacheLock)
            {
                cacheMap.Clear();
            }
        }
    }
}
