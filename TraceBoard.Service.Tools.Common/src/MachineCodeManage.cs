/*
 * Builds a hardware-derived machine fingerprint from WMI the first time the class is used. The
 * static constructor reads the processor ID, the product identifying number and the product UUID,
 * and replaces dots in each with asterisks. It joins them as "[cpu].[number].[uuid]" into
 * InfoCode, then hashes that string with ToMD5 into MachineCode. Both values are computed once per
 * process and cannot be changed afterwards.
 */
using System;
using System.Text;
using System.Management;
using System.Security.Cryptography;

namespace TraceBoard.Service.Tools.Common
{
    public class MachineCodeManage
    {
        public static readonly string InfoCode;

        public static readonly string MachineCode;

        static string public_key = string.Empty;
        static string private_key = string.Empty;//私钥

        static MachineCodeManage()
        {
            #region 数据初始化

            // Dots inside each value become '*', so the only dots left in InfoCode are the
            // separators between the bracketed parts.
            InfoCode = string.Format(@"[{0}].[{1}].[{2}]",
                                      Get_CPU_ID().Replace(".", "*"),
                                      Get_ComputerSystemProduct_IdentifyingNumber().Replace(".", "*"),
                                      Get_ComputerSystemProduct_UUID().Replace(".", "*")
                                    );

            // MachineCode is the 32-character lowercase hex MD5 of InfoCode, so a change in any of
            // the three hardware values gives a different code.
            MachineCode = ToMD5(InfoCode);       
            #endregion

        }

        /// <summary>
        /// 获取系统唯一性 ID
        /// </summary>
        /// <returns></returns>
        public static string Get_CPU_ID()
        {
            // Starts as a single space and is returned unchanged if no processor instance reports
            // a ProcessorId.
            string cpuInfo = " ";
            using (ManagementClass cimobject = new ManagementClass("Win32_Processor"))
            {
                ManagementObjectCollection moc = cimobject.GetInstances();
                // With several processor instances, the last one that has a non-null ProcessorId
                // sets the result.
                foreach (ManagementObject mo in moc)
                {
                    object objValue = mo.Properties[@"ProcessorId"].Value;
                    if (objValue != null)
                    {
                        cpuInfo = objValue.ToString();
                        mo.Dispose();
                    }
                }
            }
            return cpuInfo.ToString();
        }

        /// <summary>
        /// 获取主板唯一性ID
        /// </summary>
        /// <returns></returns>
        public static string Get_ComputerSystemProduct_UUID()
        {
            string strID = string.Empty;

            ManagementClass mc = new ManagementClass(@"Win32_ComputerSystemProduct");
            ManagementObjectCollection mocs = mc.GetInstances();
            // As with the CPU query, the last instance with a non-null UUID wins.
            foreach (ManagementObject mo in mocs)
            {
                object objValue = mo.Properties[@"UUID"].Value;
                if (objValue != null)
                {
                    strID = objValue.ToString();
                    mo.Dispose();
                }
            }

            // An empty or whitespace-only UUID becomes "--"; otherwise all spaces are removed.
            if (string.IsNullOrEmpty(strID.Trim()))
            {
                strID = "--";
            }
            else
            {
                strID = strID.Replace(" ", "");
            }

            return string.Format(@"{0}", strID);
        }

        /// <summary>
        /// 获取形象唯一性ID
        /// </summary>
        /// <returns></returns>
        public static string Get_ComputerSystemProduct_IdentifyingNumber()
        {
            string strID = string.Empty;

            ManagementClass mc = new ManagementClass(@"Win32_ComputerSystemProduct");
            ManagementObjectCollection mocs = mc.GetInstances();
            foreach (ManagementObject mo in mocs)
            {
                object objValue = mo.Properties[@"IdentifyingNumber"].Value;
                if (objValue != null)
                {
                    strID = objValue.ToString();
                    mo.Dispose();
                }
            }

            if (string.IsNullOrEmpty(strID.Trim()))
            {
                // A single dash here, unlike the "--" used for a missing UUID.
                strID = "-";
            }
            else
            {
                strID = strID.Replace(" ", "");
            }

            return string.Format(@"{0}", strID);
        }

        /// <summary>
        /// 获取硬件唯一性加密后的密钥
        /// </summary>
        /// <param name="txtValue"></param>
        /// <returns></returns>
        public static string ToMD5(string txtValue)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            // The input is hashed as UTF-8 bytes, so equal strings always give the same hash.
            byte[] bs = Encoding.UTF8.GetBytes(txtValue);

            byte[] hs = md5.ComputeHash(bs);
            md5.Clear();

            string txtLicValue = "";
            for (int i = 0; i < hs.Length; i++)
            {
                // ToString("x") drops the leading zero of small bytes, so PadLeft keeps two digits
                // per byte; for example, 0x0A gives "a", which is padded to "0a".
                txtLicValue += hs[i].ToString("x").PadLeft(2, '0');
            }
            return txtLicValue;
        }

    }





}
