/*
 * Collects hardware and system details through WMI classes, and also offers host-name lookups, an
 * MD5 helper and a plain text log writer. The methods are independent statics and share no state.
 * Many hardware methods go through the instances of one WMI class and keep the value from the last
 * instance whose property is non-null. A few take only the first instance, and the *_List methods
 * write out every property as name=value lines. Several return placeholders such as " ", "-",
 * "--", an empty string, null or "unknow" when nothing is found or a query fails, so callers
 * comparing results must allow for each form.
 */
using System;
using System.Net;
using System.Text;
using System.Management;
using System.Security.Cryptography;
using System.IO;

namespace Tools
{
    /// <summary>
    /// Only GetTotalPhysicalMemory, GetTotalPhysicalMemory2, GetHostName2 and GetSystemType catch
    /// exceptions and return a placeholder; in every other method a WMI or cast failure reaches the
    /// caller.
    /// </summary>
    public class ToolsCode
    {
        #region 硬件基础信息

        /// <summary>
        /// 获取计算机CPU的ID
        /// </summary>
        /// <returns></returns>
        public static string Get_CPU_ID()
        {
            // Same logic as MachineCodeManage.Get_CPU_ID: a single space when no ProcessorId is
            // found, otherwise the last non-null one.
            string cpuInfo = " ";//cpu序列号 
            using (ManagementClass cimobject = new ManagementClass("Win32_Processor"))
            {
                ManagementObjectCollection moc = cimobject.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    object value = mo.Properties["ProcessorId"].Value;
                    if (value != null)
                    {
                        cpuInfo = value.ToString();
                        mo.Dispose();
                    }
                }
            }
            return cpuInfo.ToString();
        }

        /// <summary>
        /// 获取计算机HardWare的ID
        /// </summary>
        /// <returns></returns>
        public static string Get_HardDisk_Id__Win32_DiskDrive_Model()
        {
            // Starts as " " like Get_CPU_ID; on a machine with several disks only the last drive
            // that reports a Model is returned.
            string cpuInfo = " ";
            using (ManagementClass cimobject = new ManagementClass("Win32_DiskDrive"))
            {
                ManagementObjectCollection moc = cimobject.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    object value = mo.Properties["Model"].Value;
                    if (value != null)
                    {
                        cpuInfo = value.ToString();
                        mo.Dispose();
                    }
                }
            }
            return cpuInfo.ToString();
        }

        /// <summary>
        /// 获取硬盘序列号
        /// </summary>
        /// <returns></returns>
        public static string Get_HardDisk_Id2__Win32_PhysicalMedia_SerialNumber()
        {
            ManagementClass cimobject = new ManagementClass("Win32_PhysicalMedia");
            ManagementObjectCollection moc = cimobject.GetInstances();
            // Stays null rather than becoming an empty string when no instance has a SerialNumber,
            // so callers must check for null before using the result.
            string strHardDiskSerialNumber = null;
            foreach (ManagementObject mo in moc)
            {
                object value = mo.Properties["SerialNumber"].Value;
                if (value != null)
                {
                    // Trim removes the padding spaces that serial numbers can carry, so the same
                    // disk always gives the same text.
                    strHardDiskSerialNumber = value.ToString().Trim();
                    mo.Dispose();
                }
            }
            return strHardDiskSerialNumber;
        }

        /// <summary>
        /// 获取硬盘型号
        /// </summary>
        /// <returns></returns>
        public static string Get_HardDisk_Id2__Win32_PhysicalMedia_Model()
        {
            ManagementClass cimobject = new ManagementClass("Win32_PhysicalMedia");
            ManagementObjectCollection moc = cimobject.GetInstances();
            // Starts as an empty string, so with no Model the result is "", unlike the null
            // returned by the serial-number methods.
            string strHardDiskNumber = string.Empty;
            foreach (ManagementObject mo in moc)
            {
                object value = mo.Properties["Model"].Value;
                if (value != null)
                {
                    strHardDiskNumber = value.ToString().Trim();
                    mo.Dispose();
                }
            }
            return strHardDiskNumber;
        }

        /// <summary>
        /// 获得硬盘序列号
        /// </summary>
        /// <returns></returns>
        public static string Get_HardDisk_Id2__Win32_PhysicalMedia_SerialNumber2()
        {
            string strHardDiskNumber = null;
            // Queries the same class through a WQL searcher instead of ManagementClass. The rule
            // is the same (last non-null value, trimmed, null when none is found), and the value
            // is read with the object's indexer instead of Properties.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");
            foreach (ManagementObject mo in searcher.Get())
            {
                object value = mo["SerialNumber"];
                if (value != null)
                {
                    strHardDiskNumber = value.ToString().Trim();
                    mo.Dispose();
                }
            }
            return strHardDiskNumber;
        }

        /// <summary>
        /// 获取硬盘ID
        /// </summary>
        /// <returns></returns>
        public static string Get_HardDisk_Id4()
        {
            ManagementObjectSearcher searcher = new ManagementObjectSearcher();
            // Only PNPDeviceID and Signature are requested, so the returned objects carry only
            // those two properties.
            searcher.Query = new SelectQuery("Win32_DiskDrive", "", new string[] { "PNPDeviceID", "Signature" });
            ManagementObjectCollection moc = searcher.Get();

            ManagementObjectCollection.ManagementObjectEnumerator f = moc.GetEnumerator();

            // Only the first disk the enumerator yields is used; the rest of the collection is
            // ignored.
            f.MoveNext();

            ManagementBaseObject disk = f.Current;

            // If Signature is null, ToString throws, so this method relies on the first disk
            // reporting one.
            string HardId = disk.Properties["signature"].Value.ToString().Trim();

            return HardId;
        }

        /// <summary>
        /// 获取ComputerSystemProduct-UUID
        /// </summary>
        /// <returns></returns>
        public static string Get_ComputerSystemProduct_UUID()
        {
            string cpuInfo = string.Empty;
            ManagementClass cimobject = new ManagementClass("Win32_ComputerSystemProduct");
            ManagementObjectCollection moc = cimobject.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                object value = mo.Properties["UUID"].Value;
                if (value != null)
                {
                    cpuInfo = value.ToString();
                    mo.Dispose();
                }
            }
            // Same rules as the copy in MachineCodeManage: whitespace-only gives "--", otherwise
            // all spaces are stripped.
            if (string.IsNullOrEmpty(cpuInfo.Trim()))
            {
                cpuInfo = "--";
            }
            else
            {
                cpuInfo = cpuInfo.Replace(" ", "");
            }
            return string.Format("{0}", cpuInfo);
        }

        /// <summary>
        /// 获取 ComputerSystemProduct-IdentifyingNumber
        /// </summary>
        /// <returns></returns>
        public static string Get_ComputerSystemProduct_IdentifyingNumber()
        {
            string cpuInfo = string.Empty;
            ManagementClass cimobject = new ManagementClass("Win32_ComputerSystemProduct");
            ManagementObjectCollection moc = cimobject.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                object value = mo.Properties["IdentifyingNumber"].Value;
                if (value != null)
                {
                    cpuInfo = value.ToString();
                    mo.Dispose();
                }
            }
            if (string.IsNullOrEmpty(cpuInfo.Trim()))
            {
                // The fallback here is "-", one character shorter than the UUID method's "--", so
                // the two cases can be told apart.
                cpuInfo = "-";
            }
            else
            {
                cpuInfo = cpuInfo.Replace(" ", "");
            }
            return string.Format("{0}", cpuInfo);
        }

        /// <summary>
        /// 获得在网卡的交互数据(可用这个方法来判断网线有没有被拔掉,运用BytesSent,有返回值为true),MACAddress信息等
        /// </summary>
        /// <returns></returns>
        public static string Get_NetworkCard_Id()
        {
            string strMac = string.Empty;
            ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = query.Get();
            foreach (ManagementObject mo in moc)
            {
                // IPEnabled is compared as text, so only adapters whose value prints as "True"
                // count. The last such adapter that has a MAC address is returned, or an empty
                // string when none match.
                if ((mo)["IPEnabled"].ToString() == "True")
                {
                    object value = mo["MacAddress"];
                    if (value != null)
                    {
                        strMac = value.ToString();
                        mo.Dispose();
                    }
                }
            }
            return strMac;
        }

        /// <summary>
        /// 获取网卡硬件地址
        /// </summary>
        /// <returns></returns>
        public static string Get_NetworkCard_Id2()
        {
            string macAddress = string.Empty;
            using (ManagementClass cimobject = new ManagementClass("Win32_NetworkAdapterConfiguration"))
            {
                ManagementObjectCollection moc = cimobject.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // Unlike Get_NetworkCard_Id, this casts IPEnabled to bool and collects every
                    // enabled adapter. Each MAC is followed by "\r\n", so two adapters give
                    // "m1\r\nm2\r\n".
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        macAddress += mo["MacAddress"].ToString() + "\r\n";
                    }
                    // Every instance is disposed here, whether it was enabled or not.
                    mo.Dispose();
                }
            }
            return macAddress.ToString();
        }

        /// <summary>
        /// 获取系统所有网卡硬件Mac地址信息
        /// </summary>
        /// <returns></returns>
        public static string Get_NetworkCard_Id_List()
        {
            string macAddress = string.Empty;
            using (ManagementClass cimobject = new ManagementClass("Win32_NetworkAdapterConfiguration"))
            {
                ManagementObjectCollection moc = cimobject.GetInstances();
                int nIndex = 0;
                foreach (ManagementObject mo in moc)
                {
                    //获取网卡硬件地址
                    macAddress += string.Format("[{0}]-----------------------------------\r\n",nIndex++);
                    foreach (PropertyData pa in mo.Properties)
                    {
                        macAddress += string.Format("{0}={1}\r\n", pa.Name, pa.Value);
                    }
                }
            }
            return macAddress;
        }

        /// <summary>
        /// 获取 主板序列号-UUID
        /// </summary>
        /// <returns></returns>
        public static string GetMotherBoardSerialNumber_List()
        {
            string cpuInfo = string.Empty;
            ManagementClass cimobject = new ManagementClass("WIN32_BaseBoard");
            ManagementObjectCollection moc = cimobject.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                foreach (PropertyData pa in mo.Properties)
                {
                    // Every property of every board instance is appended in a single run, with no
                    // header between boards.
                    cpuInfo += string.Format("{0}={1}\r\n", pa.Name, pa.Value);
                }
            }
            return cpuInfo;
        }

        /// <summary>
        /// 获取主板序列号
        /// </summary>
        /// <returns></returns>
        public static string GetMotherBoardSerialNumber()
        {
            ManagementClass cimobject = new ManagementClass("WIN32_BaseBoard");
            ManagementObjectCollection moc = cimobject.GetInstances();
            string strHardDiskSerialNumber = "";
            foreach (ManagementObject mo in moc)
            {
                // The serial numbers of all boards are joined together; a null value adds nothing,
                // and only the two ends of the joined text are trimmed.
                strHardDiskSerialNumber += mo.Properties["SerialNumber"].Value;
            }
            return strHardDiskSerialNumber.Trim();
        }

        /// <summary>
        /// 获取主板硬盘序列号
        /// </summary>
        /// <returns></returns>
        public static string GetMotherBoardSerialNumber2()
        {
            //主板
            ManagementObjectSearcher searcher1 = new ManagementObjectSearcher("select   *   from   Win32_baseboard");
            string strHardDiskNumber = null;
            foreach (ManagementObject mo in searcher1.Get())
            {
                // Takes the first board only. The result is null if there is no board or if its
                // SerialNumber is null.
                strHardDiskNumber = (string)mo.Properties["SerialNumber"].Value;
                break;
            }
            return strHardDiskNumber;
        }

        /// <summary>
        /// 获取BIOS序列号
        /// </summary>
        /// <returns></returns>
        public static string Get_BIOS_List()
        {
            string macAddress = string.Empty;
            ManagementClass cimobject = new ManagementClass("Win32_BIOS");
            ManagementObjectCollection moc = cimobject.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                foreach (PropertyData pa in mo.Properties)
                {
                    // BIOSVersion is a string array, so it is split into BIOSVersion0,
                    // BIOSVersion1 and so on, one line each; every other property is written as a
                    // single name=value line.
                    if (pa.Name == "BIOSVersion")
                    {
                        string[] str = (string[])pa.Value;
                        int nIndex = 0;
                        foreach (string st in str)
                        {
                            macAddress += string.Format("{0}={1}\r\n", pa.Name + nIndex++.ToString(), st);
                        }
                        continue;
                    }
                    macAddress += string.Format("{0}={1}\r\n", pa.Name, pa.Value);
                }
            }
            return macAddress;
        }

        /// <summary>
        /// Returns the SerialNumber of the first BIOS instance with all spaces removed, or an empty
        /// string when there is no instance or the value is null.
        /// </summary>
        public static string Get_BIOS()
        {
            ManagementClass cimobject = new ManagementClass("Win32_BIOS");
            ManagementObjectCollection moc = cimobject.GetInstances();
            string strHardDiskSerialNumber = string.Empty;
            foreach (ManagementObject mo in moc)
            {
                strHardDiskSerialNumber = (string)mo.Properties["SerialNumber"].Value;
                break;
            }
            return strHardDiskSerialNumber != null ? strHardDiskSerialNumber.Replace(" ", "").Trim() : string.Empty;
        }

        /// <summary>
        /// 获取物理内存大小
        /// </summary>
        /// <returns></returns>
        public static string GetTotalPhysicalMemory()
        {
            string strResult = string.Empty;
            try
            {
                ulong nSumCapacity = 0;
                ManagementClass mc = new ManagementClass("Win32_PhysicalMemory");
                foreach (ManagementObject mo in mc.GetInstances())
                {
                    if (mo["Capacity"] != null)
                    {
                        // Capacity is a byte count; each module is divided down to whole megabytes
                        // before summing. For example, 8589934592 / 1024 / 1024 = 8192, and two
                        // such modules format as "16,384 MB".
                        ulong nCapacity = ((ulong)mo["Capacity"]) / 1024 / 1024;
                        nSumCapacity += nCapacity;
                    }
                }
                // With no modules the sum is 0, which this custom format prints as nothing, giving
                // " MB". "--" therefore appears only when an exception stops the method before
                // strResult is set.
                strResult = string.Format("{0:##,###,###} MB", nSumCapacity); 
            }
            catch { }
            if (string.IsNullOrEmpty(strResult))
            {
                strResult = "--";
            }
            return strResult;
        }

        /// <summary>
        /// 获取物理内存大小
        /// </summary>
        /// <returns></returns>
        public static string GetTotalPhysicalMemory2()
        {
            try
            {
                string Memory = "";
                ManagementClass managementClass = new ManagementClass("Win32_ComputerSystem");
                ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();
                foreach (ManagementObject mo in managementObjectCollection)
                {
                    // Returns TotalPhysicalMemory from the last instance as raw bytes, exactly as
                    // WMI gives it, with no formatting; any failure becomes "unknow".
                    Memory = mo["TotalPhysicalMemory"].ToString();
                }
                // Setting these to null only drops the references; nothing is disposed here.
                managementObjectCollection = null;
                managementClass = null;
                return Memory;
            }
            catch { return "unknow"; }
        }

        /// <summary>
        /// 获取设备名称
        /// </summary>
        /// <returns></returns>
        public static string GetHostName()
        {
            string strHostName = Dns.GetHostName();
            // "--" replaces an empty host name, matching the placeholder style of the hardware
            // methods.
            strHostName = string.IsNullOrEmpty(strHostName) ? "--" : strHostName;
            return strHostName;
        }

        /// <summary>
        /// 获取设备名称
        /// </summary>
        /// <returns></returns>
        public static string GetHostName2()
        {
            try
            {
                // Returns null, not "unknow", when the ComputerName variable is not set; the catch
                // handles only exceptions.
                return Environment.GetEnvironmentVariable("ComputerName");
            }
            catch { return "unknow"; }
        }

        /// <summary>
        /// 获取系统类型
        /// </summary>
        /// <returns></returns>
        public static string GetSystemType()
        {
            try
            {
                //系统类型
                string sType = "";
                ManagementClass managementClass = new ManagementClass("Win32_ComputerSystem");
                ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();
                foreach (ManagementObject mo in managementObjectCollection)
                {
                    // SystemType comes from the last Win32_ComputerSystem instance; a null value
                    // throws inside the try, so the method returns "unknow".
                    sType = mo["SystemType"].ToString();
                }
                managementObjectCollection = null;
                managementClass = null;
                return sType;
            }
            catch { return "unknow"; }
        }

        /// <summary>
        /// Md5加密
        /// </summary>
        /// <param name="txtValue"></param>
        /// <returns></returns>
        public static string ToMD5(string txtValue)
        {
            // Same as MachineCodeManage.ToMD5: UTF-8 input and 32 lowercase hex characters, so
            // both classes produce the same hash for the same text.
            MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();
            byte[] originalBytes = System.Text.Encoding.UTF8.GetBytes(txtValue);
            byte[] encodedBytes = md5Provider.ComputeHash(originalBytes);
            md5Provider.Clear();
            string strValue = "";
            for (int i = 0; i < encodedBytes.Length; i++)
            {
                strValue += encodedBytes[i].ToString("x").PadLeft(2, '0');
            }
            return strValue;
        }

        #endregion

        #region log4net替代解决方案

        public static void AppendAllText(string text)
        {
            // Each call adds one line to log.txt in the application base directory, and the file
            // is created if it is missing; nothing is prepended, so callers must include any
            // timestamp or context in the text.
            text += "\r\n";
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt"),
                text,
                System.Text.Encoding.UTF8);
        }

        #endregion
    }
}
