/*
 * Gathers hardware facts about the local Windows machine through WMI and derives a host code from
 * them. The WMI-backed getters of HostInformationHelper each fill one of three static caches on
 * first use, from the matching *_Data_Geter class, and then read one property of the cached first
 * result, so all instances share the same data. Each geter class runs one WMI query and copies
 * every result's properties onto an entity by matching property names through reflection. Every
 * public getter swallows exceptions and falls back to null, "--" or 0, so callers must read those
 * values as unknown rather than expect an exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management;
using System.Reflection;

namespace TraceBoard.Models.Objects
{
    public class HostInformationHelper
    {
        /// <summary>
        /// First processor result, shared by GetProcessorName and GetProcessorId; it stays null
        /// while the query returns nothing, so the query runs again on each later call until it
        /// finds an entry.
        /// </summary>
        private static Win32_Processor_Data_Entity _ProcessorInfo = null;
        /// <summary>
        /// First BIOS result for GetManufacturer; like the processor cache, it is filled only once
        /// a query returns an entry.
        /// </summary>
        private static Win32_BIOS_Data_Entity _BIOSInfo = null;
        /// <summary>
        /// First computer-system result, shared by GetTotalPhysicalMemory and GetSystemType so that
        /// one successful query serves both.
        /// </summary>
        private static Win32_ComputerSystem_Data_Entity _ComputerSystemInfo = null;

        /// <summary>
        /// 获得硬件特征字符串
        /// </summary>
        /// <returns></returns>
        public string GetHostCode()
        {
            // Stays null only if building the hash throws; a null processor id does not throw,
            // because string.Format renders null as nothing.
            string r = null;
            try
            {
                // Only the host name and processor id vary here, and the other two slots are fixed
                // literals. Upper-casing the MD5 hex gives 32 characters from 0-9 and A-F, and the
                // result repeats across calls for as long as the host name and processor id stay
                // the same.
                r = ToMD5(string.Format("HN:{0},CI:{1},MA:{2},HD:{3}", this.GetHostName(), this.GetProcessorId(), "", "")).ToUpper();
            }
            catch { }
            return r;
        }

        /// <summary>
        /// 获得主机名
        /// </summary>
        /// <returns></returns>
        public string GetHostName()
        {
            // The placeholder is kept when the DNS call throws, so this method returns text
            // instead of null.
            string r = "--";
            try
            {
                r = System.Net.Dns.GetHostName();
            }
            catch { }
            return r;
        }

        /// <summary>
        /// 获得CPU名称
        /// </summary>
        /// <returns></returns>
        public string GetProcessorName()
        {
            string r = null;
            try
            {
                // Only the first processor entry is kept; any further entries from the query are
                // ignored.
                if (_ProcessorInfo == null)
                {
                    List<Win32_Processor_Data_Entity> infos = Win32_Processor_Data_Geter.GetDatas();
                    if (infos != null && infos.Count > 0) _ProcessorInfo = infos[0];
                }

                // The name and the id both come from this same cached first entry.
                if (_ProcessorInfo != null) r = _ProcessorInfo.Name;
            }
            catch { }
            return r;
        }

        /// <summary>
        /// 获得CPU唯一ID
        /// </summary>
        /// <returns></returns>
        public string GetProcessorId()
        {
            string r = null;
            try
            {
                // Same caching as GetProcessorName; whichever of the two runs first fills the
                // shared field for both.
                if (_ProcessorInfo == null)
                {
                    List<Win32_Processor_Data_Entity> infos = Win32_Processor_Data_Geter.GetDatas();
                    if (infos != null && infos.Count > 0) _ProcessorInfo = infos[0];
                }

                if (_ProcessorInfo != null) r = _ProcessorInfo.ProcessorId;
            }
            catch { }
            return r;
        }

        /// <summary>
        /// 获得BIOS制造商名称
        /// </summary>
        /// <returns></returns>
        public string GetManufacturer()
        {
            string r = null;
            try
            {
                // Only the first BIOS entry is kept.
                if (_BIOSInfo == null)
                {
                    List<Win32_BIOS_Data_Entity> infos = Win32_BIOS_Data_Geter.GetDatas();
                    if (infos != null && infos.Count > 0) _BIOSInfo = infos[0];
                }

                if (_BIOSInfo != null) r = _BIOSInfo.Manufacturer;
            }
            catch { }
            return r;
        }

        /// <summary>
        /// 获得物理内存数量（字节为单位）
        /// </summary>
        /// <returns></returns>
        public ulong GetTotalPhysicalMemory()
        {
            // 0 also stands for unknown, whether the query failed or returned no entry.
            ulong r = 0;
            try
            {
                // Shares the cache with GetSystemType, so whichever runs first fills it.
                if (_ComputerSystemInfo == null)
                {
                    List<Win32_ComputerSystem_Data_Entity> infos = Win32_ComputerSystem_Data_Geter.GetDatas();
                    if (infos != null && infos.Count > 0) _ComputerSystemInfo = infos[0];
                }

                if (_ComputerSystemInfo != null) r = _ComputerSystemInfo.TotalPhysicalMemory;
            }
            catch { }
            return r;
        }

        /// <summary>
        /// 获得物理内存数量（字符串）
        /// </summary>
        /// <returns></returns>
        public string GetTotalPhysicalMemoryString()
        {
            string r = null;
            try
            {
                ulong s = this.GetTotalPhysicalMemory();
                // The byte count is divided by 1024 three times and rounded to one decimal, e.g.
                // 17179869184 → 16 → "16 GB" and 8500000000 → 7.916… → "7.9 GB". An unknown size
                // of 0 gives "0 GB", not null, and the decimal separator follows the current
                // culture.
                r = string.Format("{0} GB", Math.Round(s * 1.0 / 1024 / 1024 / 1024, 1));
            }
            catch { }

            return r;
        }

        /// <summary>
        /// 获得系统类型描述
        /// </summary>
        /// <returns></returns>
        public string GetSystemType()
        {
            string r = null;
            try
            {
                // Same shared cache as GetTotalPhysicalMemory.
                if (_ComputerSystemInfo == null)
                {
                    List<Win32_ComputerSystem_Data_Entity> infos = Win32_ComputerSystem_Data_Geter.GetDatas();
                    if (infos != null && infos.Count > 0) _ComputerSystemInfo = infos[0];
                }

                if (_ComputerSystemInfo != null) r = _ComputerSystemInfo.SystemType;
            }
            catch { }
            return r;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the text with MD5 and returns 32 lowercase hex characters; a
        /// null argument throws from GetBytes, which GetHostCode catches.
        /// </summary>
        public static string ToMD5(string txtValue)
        {
            System.Security.Cryptography.MD5CryptoServiceProvider myMd5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

            byte[] texts = System.Text.Encoding.UTF8.GetBytes(txtValue);
            byte[] md5text = myMd5.ComputeHash(texts);

            myMd5.Clear();
            string hex = "";

            for (int i = 0; i < md5text.Length; i++)
            {
                // "x" drops the leading zero of a byte, so PadLeft restores two digits, e.g. 0x0A
                // → "a" → "0a"; without it bytes below 16 would shorten the string and make it
                // ambiguous.
                hex += md5text[i].ToString("x").PadLeft(2, '0');
            }
            return hex;
        }
    }

    /// <summary>
    /// Runs the processor query and maps each returned object onto an entity; a failing query gives
    /// an empty or partial list, never null.
    /// </summary>
    public static class Win32_Processor_Data_Geter
    {
        public static List<Win32_Processor_Data_Entity> GetDatas()
        {
            List<Win32_Processor_Data_Entity> r = new List<Win32_Processor_Data_Entity>();
            try
            {
                using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_Processor"))
                using (ManagementObjectCollection managementObjects = managementObjectSearcher.Get())
                {
                Win32_Processor_Data_Entity model;
                Type t;
                PropertyInfo[] infos;
                foreach (ManagementObject managementObject in managementObjects)
                {
                    try
                    {
                        model = new Win32_Processor_Data_Entity();
                        t = model.GetType();
                        infos = t.GetProperties();
                        foreach (PropertyInfo x in infos)
                        {
                            try
                            {
                                // Each writable public property is filled from the WMI property of
                                // the same name; if the name is missing or the value cannot be
                                // assigned, only that property throws and keeps its default.
                                if (x.CanWrite) x.SetValue(model, managementObject[x.Name], null);
                            }
                            catch { }
                        }
                        // The entity is added even when some or all of its properties failed to
                        // map.
                        r.Add(model);
                    }
                    catch { }
                    finally { managementObject.Dispose(); }
                }
                }
            }
            catch { }
            return r;
        }
    }

    /// <summary>
    /// Same mapping scheme as Win32_Processor_Data_Geter, applied to the BIOS query.
    /// </summary>
    public static class Win32_BIOS_Data_Geter
    {
        public static List<Win32_BIOS_Data_Entity> GetDatas()
        {
            List<Win32_BIOS_Data_Entity> r = new List<Win32_BIOS_Data_Entity>();
            try
            {
                using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_BIOS"))
                using (ManagementObjectCollection managementObjects = managementObjectSearcher.Get())
                {
                Win32_BIOS_Data_Entity model;
                Type t;
                PropertyInfo[] infos;
                foreach (ManagementObject managementObject in managementObjects)
                {
                    try
                    {
                        model = new Win32_BIOS_Data_Entity();
                        t = model.GetType();
                        infos = t.GetProperties();
                        foreach (PropertyInfo x in infos)
                        {
                            try
                            {
                                if (x.CanWrite) x.SetValue(model, managementObject[x.Name], null);
                            }
                            catch { }
                        }
                        r.Add(model);
                    }
                    catch { }
                    finally { managementObject.Dispose(); }
                }
                }
            }
            catch { }
            return r;
        }
    }

    /// <summary>
    /// Same mapping scheme again for the computer-system query, which feeds both memory size and
    /// system type.
    /// </summary>
    public static class Win32_ComputerSystem_Data_Geter
    {
        public static List<Win32_ComputerSystem_Data_Entity> GetDatas()
        {
            List<Win32_ComputerSystem_Data_Entity> r = new List<Win32_ComputerSystem_Data_Entity>();
            try
            {
                using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem"))
                using (ManagementObjectCollection managementObjects = managementObjectSearcher.Get())
                {
                Win32_ComputerSystem_Data_Entity model;
                Type t;
                PropertyInfo[] infos;
                foreach (ManagementObject managementObject in managementObjects)
                {
                    try
                    {
                        model = new Win32_ComputerSystem_Data_Entity();
                        t = model.GetType();
                        infos = t.GetProperties();
                        foreach (PropertyInfo x in infos)
                        {
                            try
                            {
                                if (x.CanWrite) x.SetValue(model, managementObject[x.Name], null);
                            }
                            catch { }
                        }
                        r.Add(model);
                    }
                    catch { }
                    finally { managementObject.Dispose(); }
                }
                }
            }
            catch { }
            return r;
        }
    }
}
