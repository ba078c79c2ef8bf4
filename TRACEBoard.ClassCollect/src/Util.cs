/*
 * Enumerates the machine's network adapters and classifies them, so callers can choose the adapter
 * whose IP gets reported. GetAllNetworkCards walks every interface and keeps those that have a
 * Connection key in the registry under the adapter's Id. For each one it records the MAC and a
 * preferred IPv4 address, and sets MediaType from the MediaSubType and PnpInstanceID registry
 * values. GetAuthNetworkCard returns the first PCI-type card, and GetFirstAvaliableWireCard
 * returns the first PCI or wireless card that has an IP; both rebuild the list on every call. The
 * class also holds license file names, a public key string, a WMI-based MAC lookup and a hex
 * formatter.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using MachineIdentity;

namespace FenmeNo.ClassCollect
{
    public class Util
    {
        #region 授权文件格式以及包含的关键词
        public const string const_license_file = "license.lic";//用户授权文件
        public const string const_cer_file = "user.cer";//用户证书文件
        public const string public_key = "<RSAKeyValue><Modulus>8Nz46E5q3pWxwNSHQSbU/SK3J5Mbpf7x24JRP6V2aB2NhHO0ctRI3eM3T/Qtkc+qFHz0x+U9AHbaOn3rTPiP0lOql/3XswhXx92rtixB+CZXjWDNfB7e3Mf+q0JcuFYCZ2txSf7bboefuHaDEVawJAd6ar+N64CPkFYbclPHRjM=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";//软件公钥
        #endregion

        /// <summary>
        /// Returns the MAC of the last IP-enabled adapter in WMI enumeration order, with the colons
        /// removed. It returns an empty string if no adapter is IP-enabled.
        /// </summary>
        public static string GetMacAddress()
        {
            string macAddress = "";
            ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection queryCollection = query.Get();
            foreach (ManagementObject mo in queryCollection)
            {
                // Compares the string form of the property with "True".
                if (mo["IPEnabled"].ToString() == "True")
                {
                    macAddress = mo["MacAddress"].ToString().Replace(":", "");
                }
            }
            return macAddress;
        }

        /// <summary>
        /// 获取第一个可用的有线或无线网卡
        /// </summary>
        /// <returns></returns>
        public static NetworkCard GetFirstAvaliableWireCard()
        {
            List<NetworkCard> networkCardList = GetAllNetworkCards();
            foreach (NetworkCard networkCard in networkCardList)
            {
                // Skips virtual cards, and also skips cards that have no preferred IPv4 address.
                if ((networkCard.MediaType == NetworkCardMediaTypeTypes.PCI ||
                    networkCard.MediaType == NetworkCardMediaTypeTypes.Wireless) &&
                    networkCard.IpAddress != null)
                {
                    return networkCard;
                }
            }
            // Returns null when no card qualifies, in which case Program.Main reports an empty IP.
            return null;
        }

        /// <summary>
        /// 获取所有网卡信息，排除一些虚拟网卡
        /// </summary>
        /// <returns></returns>
        public static List<NetworkCard> GetAllNetworkCards()
        {
            List<NetworkCard> NICs = new List<NetworkCard>();

            NetworkInterface[] nis = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface ni in nis)
            {
                // Only interfaces with a Connection subkey under their Id are considered. When rk
                // is null, the interface is left out of the list.
                string connection = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + ni.Id + @"\Connection";
                MachineIdentity.RegistryKey rk = MachineIdentity.Registry.LocalMachine.OpenSubKey(connection, false);
                if (rk != null)
                {
                    NetworkCard nic = new NetworkCard();
                    nic.MacAddress = ni.GetPhysicalAddress();
                    IPInterfaceProperties adapterProperties = ni.GetIPProperties();

                    UnicastIPAddressInformationCollection uniCast = adapterProperties.UnicastAddresses;
                    foreach (UnicastIPAddressInformation uni in uniCast)
                    {
                        // Only IPv4 addresses whose duplicate-detection state is Preferred count.
                        // If several qualify, the last one wins; if none do, IpAddress is not set
                        // here.
                        if (uni.GetDuplicateAddressDetectionState() == DuplicateAddressDetectionState.Preferred &&
                            uni.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            nic.IpAddress = uni.Address.ToString();
                        }
                    }
                    // Missing registry values read as an empty string and 0.
                    string pnpInstanceID = rk.GetValue("PnpInstanceID", "").ToString();
                    int mediaSubType = Convert.ToInt32(rk.GetValue("MediaSubType", 0));
                    // Subtype 1 counts as PCI only when PnpInstanceID starts with PCI or USB, and
                    // is Virtual otherwise. Subtype 2 is Wireless whatever its PnpInstanceID is.
                    if (mediaSubType == 0x01)
                    {
                        if ((pnpInstanceID.Length > 3 && pnpInstanceID.Substring(0, 3) == "PCI") ||
                            (pnpInstanceID.Length > 3 && pnpInstanceID.Substring(0, 3) == "USB"))
                        {
                            nic.MediaType = NetworkCardMediaTypeTypes.PCI;
                        }
                        else
                        {
                            nic.MediaType = NetworkCardMediaTypeTypes.Virtual;
                        }
                    }
                    else if (mediaSubType == 0x02)
                    {
                        nic.MediaType = NetworkCardMediaTypeTypes.Wireless;
                    }
                    else
                    {
                        // For any other subtype, only IDs starting with PCI or USB and longer than
                        // three characters are kept, such as "PCI\VEN…". All other adapters are
                        // dropped by continue and never reach the list.
                        if ((pnpInstanceID.Length > 3 && pnpInstanceID.Substring(0, 3) == "PCI") ||
                            (pnpInstanceID.Length > 3 && pnpInstanceID.Substring(0, 3) == "USB"))
                        {
                            nic.MediaType = NetworkCardMediaTypeTypes.PCI;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    NICs.Add(nic);
                }
            }
            return NICs;
        }
        /// <summary>
        /// 获取授权的有线网卡(现规定只能有一块有线网卡，无线网卡数量没限制)
        /// </summary>
        /// <returns></returns>
        public static NetworkCard GetAuthNetworkCard()
        {
            // Returns the first PCI-type card in enumeration order, and its IpAddress may be null.
            // Program.Main checks for this case.
            List<NetworkCard> networkCardList = GetAllNetworkCards();
            foreach (NetworkCard networkCard in networkCardList)
            {
                if (networkCard.MediaType == NetworkCardMediaTypeTypes.PCI)
                {
                    return networkCard;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes each byte as two uppercase hex digits, so {0x0A, 0xFF} gives "0AFF". An empty
        /// array gives an empty string.
        /// </summary>
        public static string BytesToString(byte[] bytes)
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                stringBuilder.Append(bytes[i].ToString("X2"));
            }
            return stringBuilder.ToString();
        }
    }
}
