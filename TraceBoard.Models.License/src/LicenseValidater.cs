/*
 * Checks the product license and sorts the machine's network adapters. ValidateLicense runs three
 * checks in a fixed order (license file present, machine check, then date checks), stops at the
 * first failure and records the outcome in the shared static AuthType. The machine and date checks
 * go through LicenseManager.Validate with LicenseDataItem objects and the provider named in the
 * class attribute, and any exception counts as failure. GetAllNetworkCards reads each interface's
 * registry entry to mark it wired, wireless or virtual, keeping only adapters with an IPv4
 * address, and GetAvailableWireMac formats the MAC of the first wired one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using TraceBoard.Service.Tools.Common;
using MachineIdentity;

namespace TraceBoard.Models.License
{
    /// <summary>
    /// 许可证验证对象
    /// </summary>
    [LicenseProvider(typeof(TraceBoardLicenseProvider))]
    public class LicenseValidater
    {
        /// <summary>
        /// Shared by all callers. ValidateLicense resets it to FreeVersion on each call and leaves
        /// it there when the file is missing or the machine check fails, so it is only meaningful
        /// after ValidateLicense returns.
        /// </summary>
        public static AuthorizationType AuthType { get; set; }//授权类型

        #region static function

        /// <summary>
        /// 获取有线网卡正在使用的MAC地址（格式如01-E5-3C-80-FC-80）
        /// </summary>
        /// <returns></returns>
        public static string GetAvailableWireMac()
        {
            // Cards come back only when they have an IPv4 address and a recognised media type, so
            // a wired adapter without an address is never chosen here.
            var cards = GetAllNetworkCards();

            //只获取有线网卡
            foreach (var item in cards)
            {
                // The first wired card in enumeration order wins, and later ones are ignored.
                if (item.MediaType == NetworkCardMediaTypeTypes.PCI)
                {
                    var addressBytes = item.MacAddress.GetAddressBytes();
                    StringBuilder finalAddress = new StringBuilder();
                    for (int i = 0; i < addressBytes.Length; i++)
                    {
                        //保证输出的都是两个字符,不够两个字符的前面用"0"补齐
                        finalAddress.Append((addressBytes[i]).ToString("X2"));
                        // Dashes go only between bytes, so six bytes 0x01,0xE5,0x3C,0x80,0xFC,0x80
                        // give 01-E5-3C-80-FC-80 with no trailing dash.
                        if (i != addressBytes.Length - 1)
                        {
                            finalAddress.Append("-");
                        }
                    }

                    return finalAddress.ToString();
                }
            }

            // An empty string, not null, signals that no wired card with an IPv4 address was
            // found.
            return "";
        }

        /// <summary>
        /// 网络验证
        /// </summary>
        /// <returns></returns>
        public static NetworkResult ValidateNetwork()
        {
            NetworkResult result = NetworkResult.NoNetwork;

            // Uses the card list from Util rather than this class's own GetAllNetworkCards.
            var cards = Util.GetAllNetworkCards();
            if (cards.Count <= 0)
            {
                return NetworkResult.NoNetwork;
            }

            var count = 0;

            foreach (var card in cards)
            {
                // Flags accumulate with bitwise OR, so one result can report several adapter kinds
                // at once.
                if (card.MediaType == NetworkCardMediaTypeTypes.PCI && card.IpAddress != null)
                {
                    count++;
                    result = result | NetworkResult.UseWireNetworkCard;
                }
                else if (card.MediaType == NetworkCardMediaTypeTypes.Wireless && card.IpAddress != null)
                {
                    result = result | NetworkResult.UseWireless;
                }
                else if (card.MediaType == NetworkCardMediaTypeTypes.Virtual)
                {
                    // Virtual adapters set their flag even without an IP address, unlike wired and
                    // wireless ones.
                    result = result | NetworkResult.VirtualMachine;
                }
            }
            // Only wired cards with an IP are counted. For example, two such cards plus one
            // wireless card yield UseWireNetworkCard, UseWireless and MultiWireNetworkCard
            // together.
            if (count >= 2)
            {
                result = result | NetworkResult.MultiWireNetworkCard;
            }

            return result;
        }

        #endregion

        #region public function

        /// <summary>
        /// 验证授权
        /// </summary>
        /// <returns>验证结果</returns>
        public static ValidationResult ValidateLicense()
        {
            ValidationResult result = ValidationResult.Unknown;

            // Reset first so that a value from an earlier call cannot survive a failed check.
            AuthType = AuthorizationType.FreeVersion;

            if (!CheckLicenseFile())
            {
                // Rebuilds the same path that CheckLicenseFile tests, only so it can be logged.
                string locol = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TraceClass");
                var license = System.IO.Path.Combine(locol, "license.lic");

                LogerHelper.WriteLog("授权文件未找到::" + license);
                return ValidationResult.NoLicenseFile;
            }

            // The machine check runs before the date check. An unauthorized machine returns with
            // AuthType still set to FreeVersion.
            if (!ValidateAuthorized())
            {
                return ValidationResult.Unauthorized;
            }

            if (!ValidateDateTime())
            {
                // Only a date failure marks the version as expired.
                AuthType = AuthorizationType.ExpiredVersion;
                return ValidationResult.Expired;
            }

            AuthType = AuthorizationType.OfficialVersion;
            result = ValidationResult.Succeed;

            return result;
        }

        #endregion

        #region private function

        /// <summary>
        /// 检查授权文件
        /// </summary>
        /// <returns>的文件</returns>
        private static bool CheckLicenseFile()
        {
            bool result = true;

            string locol = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TraceClass");
            // Only the file's existence is tested here.
            result = System.IO.File.Exists(System.IO.Path.Combine(locol, "license.lic"));

            return result;
        }

        /// <summary>
        /// 验证机器码
        /// </summary>
        /// <returns></returns>
        private static bool ValidateAuthorized()
        {
            bool result = true;

            try
            {
                Type type = typeof(LicenseValidater);

                // LicenseManager.Validate throws a LicenseException when the license is not valid,
                // so reaching the end of the try block means this check passed. Any other
                // exception is treated as a rejection too.
                var lisence = new LicenseDataItem { DataType = LicenseDataType.Mac };

                LicenseManager.Validate(type, lisence);
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 验证时间
        /// </summary>
        /// <returns>验证结果</returns>
        private static bool ValidateDateTime()
        {
            bool result = true;

            try
            {
                Type type = typeof(LicenseValidater);
                // The three date checks run in order, and the first exception skips the rest.
                LicenseManager.Validate(type, new LicenseDataItem { DataType = LicenseDataType.StartDate });

                type = typeof(LicenseValidater);
                LicenseManager.Validate(type, new LicenseDataItem { DataType = LicenseDataType.EndDate });

                type = typeof(LicenseValidater);
                LicenseManager.Validate(type, new LicenseDataItem { DataType = LicenseDataType.CurrentDate });

                // Runs only after all three date checks pass.
                LicenseData.Instance.Update();
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 获取所有网卡信息
        /// </summary>
        /// <returns>网卡信息列表</returns>
        private static List<NetworkCard> GetAllNetworkCards()
        {
            List<NetworkCard> cards = new List<NetworkCard>();

            System.Net.NetworkInformation.NetworkInterface[] interfaces = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();

            foreach (System.Net.NetworkInformation.NetworkInterface interfaceInfo in interfaces)
            {
                // Interfaces without this Connection registry key are skipped entirely.
                string regKeyPath = "SYSTEM\\CurrentControlSet\\Control\\Network\\{4D36E972-E325-11CE-BFC1-08002BE10318}\\" + interfaceInfo.Id + "\\Connection";

                MachineIdentity.RegistryKey regKey = MachineIdentity.Registry.LocalMachine.OpenSubKey(regKeyPath, false);

                //判断注册表是否存在
                if (regKey != null)
                {
                    NetworkCard info = new NetworkCard();

                    info.MacAddress = interfaceInfo.GetPhysicalAddress();//获取MAC地址

                    System.Net.NetworkInformation.IPInterfaceProperties propertiesInfo = interfaceInfo.GetIPProperties();

                    var addressCollection = propertiesInfo.UnicastAddresses;

                    foreach (var ipAddress in addressCollection)
                    {
                        // Keeps the last preferred IPv4 address seen, so when there are several,
                        // the final one in the collection is stored.
                        if (ipAddress.GetDuplicateAddressDetectionState() == System.Net.NetworkInformation.DuplicateAddressDetectionState.Preferred
                            && ipAddress.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            info.IpAddress = ipAddress.Address.ToString();
                        }
                    }

                    if (!string.IsNullOrEmpty(info.IpAddress))
                    {
                        // Missing values fall back to an empty ID and subtype 0, which falls
                        // through to the PnP prefix test below.
                        var pnpInstanceID = regKey.GetValue("PnpInstanceID", "").ToString();
                        int mediaSubType = Convert.ToInt32(regKey.GetValue("MediaSubType", 0));

                        // Subtype 1 with a PCI or USB prefix is wired, and any other subtype 1 is
                        // marked virtual. Subtype 2 is wireless. Any other subtype counts as wired
                        // only by its prefix and is otherwise dropped. The Length > 3 guard keeps
                        // Substring from throwing on short IDs.
                        if (mediaSubType == 1)
                        {
                            // 有线：设备类型为PCI 或者 USB
                            if ((pnpInstanceID.Length > 3 && pnpInstanceID.Substring(0, 3) == "PCI") || (pnpInstanceID.Length > 3 && pnpInstanceID.Substring(0, 3) == "USB"))
                            {
                                info.MediaType = NetworkCardMediaTypeTypes.PCI;
                            }
                            else
                            {
                                // 如果以太网通道的设备类型不是PCI或者USB，则该网卡可能是虚拟机的虚拟网卡
                                info.MediaType = NetworkCardMediaTypeTypes.Virtual;
                            }
                        }
                        else if (mediaSubType == 2)
                        {
                            info.MediaType = NetworkCardMediaTypeTypes.Wireless;
                        }
                        else if ((pnpInstanceID.Length > 3 && pnpInstanceID.Substring(0, 3) == "PCI") || (pnpInstanceID.Length > 3 && pnpInstanceID.Substring(0, 3) == "USB"))
                        {
                            info.MediaType = NetworkCardMediaTypeTypes.PCI;
                        }
                        else //不是有线、无线
                        {
                            // Skips the Add, so unclassified adapters never reach the list.
                            continue;
                        }

                        cards.Add(info);
                    }
                }
            }

            return cards;
        }

        #endregion

    }
}
