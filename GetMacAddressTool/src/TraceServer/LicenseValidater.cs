/*
 * Inspects the machine's network adapters for licensing. GetAllNetworkCards lists adapters that
 * have a Connection registry key and classifies each as PCI (wired), Wireless or Virtual, dropping
 * the rest. ValidateNetwork folds that list into NetworkResult flags, and GetAvailableWireMac
 * returns the first PCI card's MAC. Each call enumerates the adapters again, so two calls can see
 * different sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.NetworkInformation;
using MachineIdentity;

namespace FenmeNo.TraceServer
{
    internal enum ValidationResult
    {
        Unknown=0,
        Unauthorized,
        NoLicenseFile,
        Expired,
        Succeed
    }

    /// <summary>
    /// License验证处理器
    /// </summary>
    class LicenseValidater
    {
        /// <summary>
        /// 测试网卡
        /// </summary>
        /// <returns></returns>
        public static NetworkResult ValidateNetwork()
        {
            // Starts with no flags set; any classified card sets at least one bit, so NoNetwork is
            // returned only when the list is empty.
            NetworkResult networkResult = NetworkResult.NoNetwork;
            List<NetworkCard> list = GetAllNetworkCards();
            if (list.Count <= 0)
            {
                return NetworkResult.NoNetwork;
            }
            // Counts PCI cards so that a second one adds MultiWireNetworkCard. E.g. one PCI and
            // one wireless card give 1|2 = 3; two PCI cards give 1|8 = 9.
            int count = 0;
            foreach (var item in list)
            {
                if (item.MediaType == NetworkCardMediaTypeTypes.PCI)
                {
                    count++;
                    networkResult = networkResult | NetworkResult.UseWireNetworkCard;
                }
                else if (item.MediaType == NetworkCardMediaTypeTypes.Wireless)
                {
                    networkResult = networkResult | NetworkResult.UseWireless;
                }
                else if (item.MediaType == NetworkCardMediaTypeTypes.Virtual)
                {
                    networkResult = networkResult | NetworkResult.VirtualMachine;
                }
            }
            // Only PCI cards are counted, so several wireless or virtual cards never set the
            // multiple-card flag.
            if (count >= 2)
            {
                networkResult = networkResult | NetworkResult.MultiWireNetworkCard;
            }
            return networkResult;
        }

        /// <summary>
        /// 获取可用的MAC地址
        /// </summary>
        public static string GetAvailableWireMac()
        {
            // Takes the first PCI card in enumeration order and formats its bytes as uppercase hex
            // pairs joined by dashes, e.g. 00 1A 2B 3C 4D 5E becomes "00-1A-2B-3C-4D-5E". Returns
            // an empty string when no PCI card exists.
            List<NetworkCard> list = GetAllNetworkCards();
            foreach (var item in list)
            {
                if (item.MediaType == NetworkCardMediaTypeTypes.PCI)
                {
                    byte[] macBytes = item.MacAddress.GetAddressBytes();
                    StringBuilder mac = new StringBuilder();
                    for (int i = 0; i < macBytes.Length; i++)
                    {
                        mac.Append(macBytes[i].ToString("X2"));
                        if (i != macBytes.Length - 1)
                        {
                            mac.Append("-");
                        }
                    }
                    return mac.ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// 获取Mac地址
        /// </summary>
        /// <returns></returns>
        public static string GetMacAddress()
        {
            // Queries WMI adapter configurations; the last IP-enabled one wins, and its
            // colon-separated MAC is rewritten with dashes. Returns an empty string when no
            // adapter is IP-enabled.
            string macAddress = "";               //客户端MAC地址
            System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration");
            System.Management.ManagementObjectCollection collection = searcher.Get();
            foreach (System.Management.ManagementObject manObj in collection)
            {
                if (manObj["IPEnabled"].ToString() == "True")
                {
                    macAddress = manObj["MacAddress"].ToString().Replace(":", "-");
                }
            }
            return macAddress;
        }

        /// <summary>
        /// 是否无线连接
        /// </summary>
        /// <returns></returns>
        private static bool IsWirelessConnection(string mac)
        {
            bool isWireless = false;
            NetworkCard card = GetNetworkCard(mac);
            if (card != null && card.MediaType == NetworkCardMediaTypeTypes.Wireless)
            {
                isWireless = true;
            }
            return isWireless;
        }

        /// <summary>
        /// 是否虚拟机
        /// </summary>
        /// <returns></returns>
        private static bool IsVirtualMachine(string mac)
        {
            bool isVirtual = false;
            NetworkCard card = GetNetworkCard(mac);
            if (card != null && card.MediaType == NetworkCardMediaTypeTypes.Virtual)
            {
                isVirtual = true;
            }
            return isVirtual;
        }

        /// <summary>
        /// 通过Mac地址获取网卡对象
        /// </summary>
        /// <returns></returns>
        private static NetworkCard GetNetworkCard(string mac)
        {
            List<NetworkCard> cards = GetAllNetworkCards();
            foreach (var card in cards)
            {
                if (card.MacAddress.ToString() == mac)
                {
                    return card;
                }
            }
            return null;
        }

        private static  List<NetworkCard> GetAllNetworkCards()
        {
            List<NetworkCard> list = new List<NetworkCard>();
            NetworkInterface[] Interfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface Interface in Interfaces)
            {
                // Only interfaces with a Connection subkey under this adapter-class path are
                // considered; all others are skipped entirely.
                string id = "SYSTEM\\CurrentControlSet\\Control\\Network\\{4D36E972-E325-11CE-BFC1-08002BE10318}\\" + Interface.Id + "\\Connection";

                RegistryKey rk = Registry.LocalMachine.OpenSubKey(id, false);
                if (rk != null)
                {
                    NetworkCard card = new NetworkCard();
                    card.MacAddress = Interface.GetPhysicalAddress();

                    IPInterfaceProperties ipAdrProps = Interface.GetIPProperties();
                    UnicastIPAddressInformationCollection ipAdrCollection =
                                                ipAdrProps.UnicastAddresses;
                    // Keeps the last preferred IPv4 address found; IpAddress stays null if there
                    // is none.
                    foreach (UnicastIPAddressInformation ipAdrInfo in ipAdrCollection)
                    {
                        if (ipAdrInfo.GetDuplicateAddressDetectionState() == DuplicateAddressDetectionState.Preferred &&
                        ipAdrInfo.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            card.IpAddress = ipAdrInfo.Address.ToString();
                        }
                    }
                    // Missing registry values default to an empty PnpInstanceID and a MediaSubType
                    // of 0.
                    object obj = rk.GetValue("PnpInstanceID", "");						//用于取得MEDIANAME值
                    int MediaSubType = Convert.ToInt32(rk.GetValue("MediaSubType", 0));	//用于取得MEDIASUBTYPE值

                    // Subtype 1 counts as PCI when the instance ID starts with "PCI" or "USB" and
                    // is longer than three characters, and as Virtual otherwise. Subtype 2 is
                    // Wireless. Any other subtype is PCI only by the same prefix rule, and
                    // otherwise the card is dropped. So USB adapters also count as wired.
                    if (MediaSubType == 1)
                    {
                        if ((obj.ToString().Length > 3 && obj.ToString().Substring(0, 3) == "PCI") || (obj.ToString().Length > 3 && obj.ToString().Substring(0, 3) == "USB"))
                        {
                            card.MediaType = NetworkCardMediaTypeTypes.PCI;
                        }
                        else
                        {
                            card.MediaType = NetworkCardMediaTypeTypes.Virtual;
                        }
                    }
                    else if (MediaSubType == 2)
                    {
                        card.MediaType = NetworkCardMediaTypeTypes.Wireless;
                    }
                    else if ((obj.ToString().Length > 3 && obj.ToString().Substring(0, 3) == "PCI") || (obj.ToString().Length > 3 && obj.ToString().Substring(0, 3) == "USB"))
                    {
                        card.MediaType = NetworkCardMediaTypeTypes.PCI;
                    }
                    else
                    {
                        // Skips list.Add, so unclassified adapters never reach any caller.
                        continue;
                    }
                    list.Add(card);
                }
            }
            return list;
        }
    }

    /// <summary>
    /// Set only by GetAllNetworkCards; PCI also covers adapters whose instance ID begins with USB.
    /// </summary>
    public enum NetworkCardMediaTypeTypes
    {
        PCI,
        Wireless,
        Virtual
    }

    /// <summary>
    /// 网卡
    /// </summary>
    public class NetworkCard
    {
        /// <summary>
        /// Filled from GetPhysicalAddress and read back as bytes by GetAvailableWireMac.
        /// </summary>
        public PhysicalAddress MacAddress { get; set; }
        public NetworkCardMediaTypeTypes MediaType { get; set; }
        public string IpAddress { get; set; }
    }
    /// <summary>
    /// 基本网络情况
    /// </summary>
    [Flags]
    internal enum NetworkResult
    {
        /// <summary>
        /// Bit flags combined with |. Zero means no card was found, and a result can carry several
        /// bits, e.g. 1|2|4 = 7 for wired, wireless and virtual cards together.
        /// </summary>
        NoNetwork=0,
        UseWireNetworkCard = 1, 
        UseWireless = 1 << 1, 
        VirtualMachine = 1 << 2 ,
        MultiWireNetworkCard = 1<<3
    }
}
