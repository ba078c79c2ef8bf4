/*
 * Collects identifiers of the local machine. The processor ID and the serial number of the first
 * physical medium are queried through WMI once, in the private constructor, and stored in settable
 * properties. Machine name and OS version are instead read from Environment on every access.
 * Instance creates the single shared object lazily, so the WMI queries run only on first use. Each
 * query method returns "unknow" when WMI throws.
 */
using System;

namespace TraceBoard.Models.License
{
    /// <summary>
    /// 计算机硬件信息
    /// </summary>
    public class HardWareInfo
    {
        #region 单例

        /// <summary>
        /// Stays null until Instance is first read; after that it holds the one shared object.
        /// </summary>
        private static HardWareInfo _instance = null;

        #endregion

        #region 属性
        /// <summary>
        /// Cpu序列号
        /// </summary>
        public string CpuID
        {
            get;
            set;
        }

        public string DiskID
        {
            get;
            set;
        }

        /// <summary>
        /// 计算机名
        /// </summary>
        public string PCName
        {
            get { return Environment.MachineName; }
        }

        /// <summary>
        /// 操作系统版本
        /// </summary>
        public string OSVersion
        {
            get { return Environment.OSVersion.VersionString; }
        }

        /// <summary>
        /// 注册的软件功能（见 openlicensedata.software：8 上课功能）
        /// </summary>
        public string Software
        {
            // Returns a fixed value that does not depend on the hardware.
            get { return "8"; }
        }


        #endregion

        #region 构造函数
        private HardWareInfo()
        {
            // The IDs are read only here, so the cached instance does not see later hardware
            // changes unless the properties are set again.
            CpuID = GetCpuID();
            DiskID = GetHardDiskID();
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 获取Cpu序列号
        /// </summary>
        /// <returns></returns>
        private string GetCpuID()
        {
            string cpuInfo = string.Empty;//cpu序列号
            try
            {
                System.Management.ManagementClass mc = new System.Management.ManagementClass("Win32_Processor");
                System.Management.ManagementObjectCollection moc = mc.GetInstances();
                foreach (System.Management.ManagementObject mo in moc)
                {
                    // The loop overwrites cpuInfo on each pass, so with several processors the
                    // last one enumerated wins, and with none the empty string is returned. A null
                    // ProcessorId throws at ToString and ends in "unknow".
                    cpuInfo = mo.Properties["ProcessorId"].Value.ToString();
                }
                moc = null;
                mc = null;
                return cpuInfo;
            }
            catch
            {
                return "unknow";
            }
        }


        /// <summary>
        /// 获取磁盘序列号
        /// </summary>
        /// <returns></returns>
        private string GetDiskID()
        {
            try
            {
                //获取硬盘ID 
                string HDid = "";
                System.Management.ManagementClass mc = new System.Management.ManagementClass("Win32_DiskDrive");
                System.Management.ManagementObjectCollection moc = mc.GetInstances();
                foreach (System.Management.ManagementObject mo in moc)
                {
                    // This reads the Model property, so the result is the model string of the last
                    // drive enumerated, or "" when there are no drives.
                    HDid = mo.Properties["Model"].Value.ToString();
                }
                moc = null;
                mc = null;
                return HDid;
            }
            catch
            {
                return "unknow";
            }
        }

        private string GetHardDiskID()
        {
            try
            {
                System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");
                System.Management.ManagementObjectCollection collection = searcher.Get();
                string serial = null;
                foreach (System.Management.ManagementBaseObject managementBaseObject in collection)
                {
                    System.Management.ManagementObject queryObj = (System.Management.ManagementObject)managementBaseObject;

                    // Only the first entry is used, with spaces trimmed. If there are no entries,
                    // serial stays null and null is returned rather than "unknow". A null
                    // SerialNumber throws at ToString and is caught.
                    serial = queryObj["SerialNumber"].ToString().Trim();
                    break;
                }
                return serial;
            }
            catch
            {
                return "unknow";
            }
        }

        #endregion

        #region 静态方法
        public static HardWareInfo Instance
        {
            get
            {
                // The object is built on first access, and every later call returns the same
                // object with the IDs it stored.
                if (_instance == null)
                {
                    _instance = new HardWareInfo();
                }
                return _instance;
            }
        }
        #endregion
    }
}
