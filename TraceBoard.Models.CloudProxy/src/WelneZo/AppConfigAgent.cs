/*
 * Holds the program's server and platform settings in static fields, backed by values under one
 * registry key, with fallbacks from Core constants or fixed port numbers. Most getters are lazy:
 * they read the registry only while their cached field is unset (null/empty string, zero or
 * non-positive port, or null bool), then keep the result for the rest of the process. Setters
 * write the registry first and then overwrite the cache, logging any registry failure instead of
 * throwing. The URL properties are computed on each call from app.config templates, filled in with
 * the IP and port getters, which triggers their lazy load.
 */
using System;
using TRACEBoard.Logger;
using Microsoft.Win32;
using System.Configuration;

namespace WelneZo
{
    public static class AppConfigAgent
    {
        /// <summary>
        /// The six config* fields back plain in-memory properties; nothing here reads or writes
        /// them to the registry or app settings, so they hold only what callers assign.
        /// </summary>
        private static string configCloudServerIP;
        private static int configCloudHttpPort;
        private static int configCloudSocketPort;
        private static string configCacheServerIP;
        private static string configCacheHttpPort;
        private static string configCacheSocketPort;
        /// <summary>
        /// Unlike the other cached fields, platfromNo is never consulted by its getter; it is
        /// overwritten with the registry result on each read.
        /// </summary>
        private static int platfromNo;
        private static string platfromName;
        /// <summary>
        /// Starts as "" rather than null, but the getter treats both the same, so the first read
        /// still goes to the registry.
        /// </summary>
        private static string interfaceurl_java="";
        /// <summary>
        /// These fields act as lazy caches: while a string is null or empty, or a port is unset
        /// (zero, or non-positive for the HTTP ports), the matching getter reloads from the
        /// registry.
        /// </summary>
        private static string cloudServerIP;
        private static string res_download;
        private static int cloudHttpPort;
        private static int cloudSocketPort;
        private static string cloudResourceBaseUrl;
        private static string cacheServerIP;
        private static int cacheHttpPort;
        private static int cacheSocketPort;
        /// <summary>
        /// Null means the registry has not been read yet; once read, the field holds a value even
        /// when the read failed.
        /// </summary>
        private static bool? isEnbelCacheServer;

        public static string ConfigCloudServerIP
        {
            get { return configCloudServerIP; }
            set { configCloudServerIP = value; }
        }

        public static int ConfigCloudHttpPort
        {
            get { return configCloudHttpPort; }
            set { configCloudHttpPort = value; }
        }

        public static int ConfigCloudSocketPort
        {
            get { return configCloudSocketPort; }
            set { configCloudSocketPort = value; }
        }

        public static string ConfigCacheServerIP
        {
            get { return configCacheServerIP; }
            set { configCacheServerIP = value; }
        }

        /// <summary>
        /// The cache HTTP and socket config ports are strings, while the cloud ones are ints, so
        /// callers of these two must parse them themselves.
        /// </summary>
        public static string ConfigCacheHttpPort
        {
            get { return configCacheHttpPort; }
            set { configCacheHttpPort = value; }
        }

        public static string ConfigCacheSocketPort
        {
            get { return configCacheSocketPort; }
            set { configCacheSocketPort = value; }
        }

        /// <summary>
        /// Reads the registry on every get, so a value set through the setter is only seen again if
        /// the registry write succeeded.
        /// </summary>
        public static int PlatfromNo
        {
            get
            {
                int number = 0;
                try
                {
                    // Registry.GetValue returns null when the key is missing and the supplied
                    // default (string.Empty here) when the key exists but the value name does not.
                    object registryValue = Registry.GetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.PLATFORM_NO_REGISTRY_NAME, string.Empty);
                    if (registryValue != null)
                    {
                        // The direct cast needs a boxed int, which is what a DWORD value yields; a
                        // string value lands in the catch below and leaves number at 0.
                        number = (int)registryValue;
                    }
                }
                catch (Exception ex)
                {
                    TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/PlatfromNo-get", "测试异常", false, false);
                }

                // Any non-positive result is normalised to 0, e.g. a stored DWORD of -3 returns 0.
                if (number <= 0)
                {
                    platfromNo = 0;
                }
                else
                {
                    platfromNo = number;
                }
                return platfromNo;
            }
            set
            {
                try
                {
                    // Passing an int lets Registry.SetValue store a DWORD, which is the form the
                    // getter's cast can read back.
                    Registry.SetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.PLATFORM_NO_REGISTRY_NAME, value);
                }
                catch (Exception ex)
                {
                     TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/PlatfromNo-set", "测试异常", false, false);
                }

                // The field is updated even when the registry write failed, but the next get
                // overwrites it from the registry anyway.
                platfromNo = value;
            }
        }

        public static string PlatfromName
        {
            get
            {
               
                // Only loads while the cache is null or empty, so after the first successful read
                // later registry changes are not seen until the setter runs.
                if (string.IsNullOrEmpty(platfromName))
                {
                    string name = string.Empty;
                    try
                    {
                        object registryValue = Registry.GetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.PLATFORM_NAME_REGISTRY_NAME, string.Empty);
                        if (registryValue != null)
                        {
                            name = registryValue.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/PlatfromName-get", "测试异常", false, false);
                    }

                    // A missing key, a missing value name, an empty stored string or a read
                    // exception all fall back to Core.DEFAULT_PLATFORM_NAME.
                    if (string.IsNullOrEmpty(name))
                    {
                        platfromName =Core. DEFAULT_PLATFORM_NAME;
                    }
                    else
                    {
                        platfromName = name;
                    }
                }
                return platfromName;
            }
            set
            {
                try
                {
                    // Registry.SetValue throws on a null value; the catch logs it and the field
                    // becomes null, so the next get reloads from the registry.
                    Registry.SetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.PLATFORM_NAME_REGISTRY_NAME, value);
                }
                catch (Exception ex)
                {
                    TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/PlatfromName-set", "测试异常", false, false);
                }

                // Setting "" stores an empty string, leaves the cache empty, and the next get then
                // returns the default name.
                platfromName = value;
            }
        }

        public static string Interfaceurl_java
        {
            get
            {

                // Same lazy load-or-default pattern as PlatfromName, with
                // Core.DEFAULT_INTERFACE_URL as the fallback.
                if (string.IsNullOrEmpty(interfaceurl_java))
                {
                    string name = string.Empty;
                    try
                    {
                        object registryValue = Registry.GetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.INTERFACE_URL_NAME, string.Empty);
                        if (registryValue != null)
                        {
                            name = registryValue.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/Interfaceurl-get", "测试异常", false, false);
                    }

                    if (string.IsNullOrEmpty(name))
                    {
                        interfaceurl_java = Core.DEFAULT_INTERFACE_URL;
                    }
                    else
                    {
                        interfaceurl_java = name;
                    }
                }
                return interfaceurl_java;
            }
            set
            {
                try
                {
                    Registry.SetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.INTERFACE_URL_NAME, value);
                }
                catch (Exception ex)
                {
                    TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/Interfaceurl-set", "测试异常", false, false);
                }

                interfaceurl_java = value;
            }
        }

        /// <summary>
        /// Feeds CloudUrl, UploadUrl and UpdateFLessTimeUrl as their {0} argument.
        /// </summary>
        public static string CloudServerIP
        {
            get
            {

                if (string.IsNullOrEmpty(cloudServerIP))
                {
                    string name = string.Empty;
                    try
                    {
                        object registryValue = Registry.GetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_SERVER_IP_REGISTRY_NAME, string.Empty);
                        if (registryValue != null)
                        {
                            name = registryValue.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/CloudServerIP-get", "测试异常", false, false);
                    }

                    if (string.IsNullOrEmpty(name))
                    {
                        cloudServerIP = Core.DEFAULT_CLOUD_SERVER_IP;
                    }
                    else
                    {
                        cloudServerIP = name;
                    }
                }
                return cloudServerIP;
            }
            set
            {
                try
                {
                    Registry.SetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_SERVER_IP_REGISTRY_NAME, value);
                }
                catch (Exception ex)
                {
                    TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/CloudServerIP-set", "测试异常", false, false);
                }

                cloudServerIP = value;
            }
        }

        public static string Res_download
        {
            get
            {

                // Lazy-loads from its own registry value, separate from CloudResourceBaseUrl's.
                if (string.IsNullOrEmpty(res_download))
                {
                    string name = string.Empty;
                    try
                    {
                        object registryValue = Registry.GetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_RES_DOWNLOAD_REGISTRY_NAME, string.Empty);
                        if (registryValue != null)
                        {
                            name = registryValue.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logs under the ResourceBaseUrl tag, the same one CloudResourceBaseUrl
                        // uses, so such log entries can come from either property.
                        TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/ResourceBaseUrl-get", "测试异常", false, false);
                    }

                    if (string.IsNullOrEmpty(name))
                    {
                        // Falls back to the same default as CloudResourceBaseUrl, so the two match
                        // until one of their registry values is set.
                        res_download =Core. DEFAULT_CLOUD_RESOURCEBASEURL;
                    }
                    else
                    {
                        res_download = name;
                    }
                }
                return res_download;
            }
            set
            {
                try
                {
                    Registry.SetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_RES_DOWNLOAD_REGISTRY_NAME, value);
                }
                catch (Exception ex)
                {
                    TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/ResourceBaseUrl-set", "测试异常", false, false);
                }

                res_download = value;
            }
        }

        public static int CloudHttpPort
        {
            get
            {
                // Treats any non-positive cached value as unset, so the registry is read again.
                if (cloudHttpPort <= 0)
                {
                    int cloudPort = 0;
                    try
                    {
                        // The value is read as text and parsed, so it works with the string form
                        // the setter writes.
                        object registryValue = Registry.GetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_HTTP_PORT_REGISTRY_NAME, string.Empty);
                        if (registryValue != null)
                        {
                            // TryParse leaves cloudPort at 0 on failure, e.g. "abc" gives 0, while
                            // "8080" gives 8080.
                            int.TryParse(registryValue.ToString(), out cloudPort);
                        }
                    }
                    catch (Exception ex)
                    {
                        TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/CloudHttpPort-get", "测试异常", false, false);
                    }

                    // A parse failure or a non-positive number falls back to 7072: "-5" yields
                    // 7072.
                    if (cloudPort <= 0)
                    {
                        cloudHttpPort = 7072;
                    }
                    else
                    {
                        cloudHttpPort = cloudPort;
                    }
                }
                return cloudHttpPort;
            }
            set
            {
                try
                {
                    // Stored as a string via ToString, unlike PlatfromNo's DWORD, to match the
                    // TryParse in the getter.
                    Registry.SetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_HTTP_PORT_REGISTRY_NAME, value.ToString());
                }
                catch (Exception ex)
                {
                    TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/CloudHttpPort-set", "测试异常", false, false);
                }

                // Setting 0 or a negative value makes the next get reload the registry, where the
                // same text is stored, so it ends at the 7072 default.
                cloudHttpPort = value;
            }
        }

        public static int CloudSocketPort
        {
            get
            {
                // Only zero counts as unset here, so a negative number read from the registry or
                // set by a caller is cached and returned as is.
                if (cloudSocketPort == 0)
                {
                    int number = 0;
                    try
                    {
                        object registryValue = Registry.GetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_SOCKET_PORT_REGISTRY_NAME, string.Empty);
                        if (registryValue != null)
                        {
                            int.TryParse(registryValue.ToString(), out number);
                        }
                    }
                    catch (Exception ex)
                    {
                        TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/CloudSocketPort-get", "测试异常", false, false);
                    }

                    // A missing, empty or unparsable value yields 0, which maps to the default
                    // 7777.
                    if (number == 0)
                    {
                        cloudSocketPort = 7777;
                    }
                    else
                    {
                        cloudSocketPort = number;
                    }
                }
                return cloudSocketPort;
            }
            set
            {
                try
                {
                    Registry.SetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_SOCKET_PORT_REGISTRY_NAME, value.ToString());
                }
                catch (Exception ex)
                {
                    TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/CloudSocketPort-set", "测试异常", false, false);
                }

                // The cache takes the new value even when the registry write failed.
                cloudSocketPort = value;
            }
        }

        public static string CloudResourceBaseUrl
        {
            get
            {
                // Same lazy load-or-default pattern, with Core.DEFAULT_CLOUD_RESOURCEBASEURL as
                // the fallback.
                if (string.IsNullOrEmpty(cloudResourceBaseUrl))
                {
                    string name = string.Empty;
                    try
                    {
                        object registryValue = Registry.GetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_RESOURCEBASEURL_REGISTRY_NAME, string.Empty);
                        if (registryValue != null)
                        {
                            name = registryValue.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/ResourceBaseUrl-get", "测试异常", false, false);
                    }

                    if (string.IsNullOrEmpty(name))
                    {
                        cloudResourceBaseUrl = Core.DEFAULT_CLOUD_RESOURCEBASEURL;
                    }
                    else
                    {
                        cloudResourceBaseUrl = name;
                    }
                }
                return cloudResourceBaseUrl;
            }
            set
            {
                try
                {
                    Registry.SetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_RESOURCEBASEURL_REGISTRY_NAME, value);
                }
                catch (Exception ex)
                {
                    TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/ResourceBaseUrl-set", "测试异常", false, false);
                }

                cloudResourceBaseUrl = value;
            }
        }

        /// <summary>
        /// Rebuilt on every call rather than cached, so it reflects the current CloudServerIP and
        /// CloudHttpPort.
        /// </summary>
        public static string CloudUrl
        {
            get
            {
                string cloundUrl = string.Empty;
                // AppSettings returns null for a missing key; string.Format then throws
                // ArgumentNullException, which the empty catch absorbs.
                string re_cloundUrl = System.Configuration.ConfigurationManager.AppSettings["cloundUrl"];
                try
                {
                    // The template takes {0} as the IP and {1} as the port; a template "{0}:{1}"
                    // with IP "srv" and the default port gives "srv:7072".
                    cloundUrl = string.Format(re_cloundUrl, CloudServerIP, CloudHttpPort);
                }
                catch
                {

                }
                // A missing template, a bad placeholder, or a template that formats to an empty
                // string all end at Core.DEFAULT_CLOUD_URL.
                if (string.IsNullOrEmpty(cloundUrl))
                {
                    cloundUrl =Core. DEFAULT_CLOUD_URL;
                }
                return cloundUrl;
            }
        }

        /// <summary>
        /// Same construction as CloudUrl, using the "uploadurl" template and
        /// Core.DEFAULT_UPLOAD_URL as its fallback.
        /// </summary>
        public static string UploadUrl
        {
            get
            {
                string cloundUrl = string.Empty;
                string re_cloundUrl = System.Configuration.ConfigurationManager.AppSettings["uploadurl"];
                try
                {
                    cloundUrl = string.Format(re_cloundUrl, CloudServerIP, CloudHttpPort);
                }
                catch
                {

                }
                if (string.IsNullOrEmpty(cloundUrl))
                {
                    cloundUrl = Core.DEFAULT_UPLOAD_URL;
                }
                return cloundUrl;
            }
        }


        /// <summary>
        /// Same construction as CloudUrl, using the "UpdateFLessTime" template and
        /// Core.DEFAULT_UPDATEFLESSTIME_URL as its fallback.
        /// </summary>
        public static string UpdateFLessTimeUrl
        {
            get
            {
                string cloundUrl = string.Empty;
                string re_cloundUrl = System.Configuration.ConfigurationManager.AppSettings["UpdateFLessTime"];
                try
                {
                    cloundUrl = string.Format(re_cloundUrl, CloudServerIP, CloudHttpPort);
                }
                catch
                {

                }
                if (string.IsNullOrEmpty(cloundUrl))
                {
                    cloundUrl = Core.DEFAULT_UPDATEFLESSTIME_URL;
                }
                return cloundUrl;
            }
        }

        /// <summary>
        /// Supplies the {0} argument of CacheServerUrl and CacheUploadUrl, with the same lazy
        /// load-or-default pattern as CloudServerIP.
        /// </summary>
        public static string CacheServerIP
        {
            get
            {
                if (string.IsNullOrEmpty(cacheServerIP))
                {
                    string name = string.Empty;
                    try
                    {
                        object registryValue = Registry.GetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_CACHE_SERVER_IP_REGISTRY_NAME, string.Empty);
                        if (registryValue != null)
                        {
                            name = registryValue.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/CacheServerIP-get", "测试异常", false, false);
                    }

                    if (string.IsNullOrEmpty(name))
                    {
                        cacheServerIP = Core.DEFAULT_CACHE_SERVER_IP;
                    }
                    else
                    {
                        cacheServerIP = name;
                    }
                }
                return cacheServerIP;
            }
            set
            {
                try
                {
                    Registry.SetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_CACHE_SERVER_IP_REGISTRY_NAME, value);
                }
                catch (Exception ex)
                {
                    TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/CacheServerIP-set", "测试异常", false, false);
                }

                cacheServerIP = value;
            }
        }

        public static int CacheHttpPort
        {
            get
            {
                // Like CloudHttpPort, any non-positive cached value triggers a reload.
                if (cacheHttpPort <= 0)
                {
                    int cloudPort = 0;
                    try
                    {
                        object registryValue = Registry.GetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_CACHE_HTTP_PORT_REGISTRY_NAME, string.Empty);
                        if (registryValue != null)
                        {
                            int.TryParse(registryValue.ToString(), out cloudPort);
                        }
                    }
                    catch (Exception ex)
                    {
                        TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/CacheHttpPort-get", "测试异常", false, false);
                    }

                    // Unparsable or non-positive values fall back to 6062.
                    if (cloudPort <= 0)
                    {
                        cacheHttpPort = 6062;
                    }
                    else
                    {
                        cacheHttpPort = cloudPort;
                    }
                }
                return cacheHttpPort;
            }
            set
            {
                try
                {
                    Registry.SetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_CACHE_HTTP_PORT_REGISTRY_NAME, value.ToString());
                }
                catch (Exception ex)
                {
                    TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/CacheHttpPort-set", "测试异常", false, false);
                }

                cacheHttpPort = value;
            }
        }

        public static int CacheSocketPort
        {
            get
            {
                // Like CloudSocketPort, only zero triggers a reload, so negative values are kept.
                if (cacheSocketPort == 0)
                {
                    int number = 0;
                    try
                    {
                        object registryValue = Registry.GetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_CACHE_SOCKET_PORT_REGISTRY_NAME, string.Empty);
                        if (registryValue != null)
                        {
                            int.TryParse(registryValue.ToString(), out number);
                        }
                    }
                    catch (Exception ex)
                    {
                        TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/CacheSocketPort-get", "测试异常", false, false);
                    }

                    // The fallback is 7072, the same number CloudHttpPort defaults to.
                    if (number == 0)
                    {
                        cacheSocketPort = 7072;
                    }
                    else
                    {
                        cacheSocketPort = number;
                    }
                }
                return cacheSocketPort;
            }
            set
            {
                try
                {
                    Registry.SetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_CACHE_SOCKET_PORT_REGISTRY_NAME, value.ToString());
                }
                catch (Exception ex)
                {
                    TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/CacheSocketPort-set", "测试异常", false, false);
                }

                cacheSocketPort = value;
            }
        }

        /// <summary>
        /// Shares the "cloundUrl" template with CloudUrl but fills it with the cache IP and port,
        /// so the two URLs differ only in host and port.
        /// </summary>
        public static string CacheServerUrl
        {
            get
            {
                string cacheServerUrl = string.Empty;
                string re_cacheServerUrl = System.Configuration.ConfigurationManager.AppSettings["cloundUrl"];
                try
                {
                    // Reading CacheServerIP and CacheHttpPort here lazy-loads them from the
                    // registry on first use.
                    cacheServerUrl = string.Format(re_cacheServerUrl, CacheServerIP, CacheHttpPort);
                }
                catch
                {

                }
                if (string.IsNullOrEmpty(cacheServerUrl))
                {
                    cacheServerUrl = Core.DEFAULT_CACHE_SERVER_URL;
                }
                return cacheServerUrl;
            }
        }

        /// <summary>
        /// Shares the "uploadurl" template with UploadUrl, filled with the cache IP and port,
        /// falling back to Core.DEFAULT_CACHE_UPLOAD_URL.
        /// </summary>
        public static string CacheUploadUrl
        {
            get
            {
                string cacheServerUrl = string.Empty;
                string re_cacheServerUrl = System.Configuration.ConfigurationManager.AppSettings["uploadurl"];
                try
                {
                    cacheServerUrl = string.Format(re_cacheServerUrl, CacheServerIP, CacheHttpPort);
                }
                catch
                {

                }
                if (string.IsNullOrEmpty(cacheServerUrl))
                {
                    cacheServerUrl = Core.DEFAULT_CACHE_UPLOAD_URL;
                }
                return cacheServerUrl;
            }
        }


        /// <summary>
        /// Read once per process; after that, only the setter changes what this returns.
        /// </summary>
        public static bool IsEnbelCacheServer
        {
            get
            {
                if (!isEnbelCacheServer.HasValue)
                {
                    bool result = false;
                    try
                    {
                        // When the value name is missing, GetValue returns the string.Empty
                        // default, which Convert.ToBoolean rejects, so the catch runs and result
                        // stays false.
                        object registryValue = Registry.GetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_CACHE_ENBLE_REGISTRY_NAME, string.Empty);
                        if (registryValue != null)
                        {
                            // Convert.ToBoolean accepts "True"/"False" text in any case, and turns
                            // a DWORD int into true when it is non-zero: 1 gives true, 0 gives
                            // false.
                            result = Convert.ToBoolean(registryValue);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logs under the CacheServerIP-get tag rather than this property's name.
                        TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/CacheServerIP-get", "测试异常", false, false);
                    }
                    // Caches the result even after a failed read, so a missing or unreadable value
                    // stays false until the setter runs.
                    isEnbelCacheServer = result;
                }
                // By this point the nullable always has a value, so this only turns it back into a
                // plain bool.
                if (isEnbelCacheServer==true)
                {
                    return true;
                }

                return false;
            }
            set
            {
                try
                {
                    // A bool is not a type that Registry.SetValue maps to a numeric kind, so it is
                    // stored as the string "True" or "False", which the getter's Convert.ToBoolean
                    // reads back.
                    Registry.SetValue(Core.FENMENOSERVER_REGISTRY_SUBKEY, Core.CLOUD_CACHE_ENBLE_REGISTRY_NAME, value);
                }
                catch (Exception ex)
                {
                    TestLog.WriteLogAndRow(ex.ToString(), "AppConfigAgent.cs/IsEnbelCacheServer-set", "测试异常", false, false);
                }

                // The cache takes the new value even when the registry write failed, so this
                // process keeps using it.
                isEnbelCacheServer = value;
            }
        }
    }
}
