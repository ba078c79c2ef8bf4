/*
 * Identifies this machine's network adapters and formats bytes as hex text, alongside constants
 * for a license file name, a certificate file name and an RSA public key in XML form.
 * GetMacAddress reads adapter configuration through WMI, independently of the other helpers.
 * GetAllNetworkCards pairs each .NET network interface with its registry Connection key and sorts
 * it into PCI, Wireless or Virtual. GetFirstAvaliableWireCard and GetAuthNetworkCard both pick one
 * card from that list under different rules. No state is shared between calls, so each call
 * queries the system again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using MachineIdentity;
using System.Windows.Forms;

namespace TraceBoard.Models.License
{
    public class Util
    {
        /// <summary>
        /// 证书文件名
        /// </summary>
        public const string const_license_file = "license.lic";
        /// <summary>
        /// 客户端公钥证书
        /// </summary>
        public const string const_cer_file = "user.cer";

        /// <summary>
        /// 订单公钥
        /// </summary>
        public const string public_key = @"<RSAKeyValue><Modulus>8Nz46E5q3pWxwNSHQSbU/SK3J5Mbpf7x24JRP6V2aB2NhHO0ctRI3eM3T/Qtkc+qFHz0x+U9AHbaOn3rTPiP0lOql/3XswhXx92rtixB+CZXjWDNfB7e3Mf+q0JcuFYCZ2txSf7bboefuHaDEVawJAd6ar+N64CPkFYbclPHRjM=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        /// 获取当前计算机MAC地址
        /// </summary>
        public static string GetMacAddress()
        {
            // Stays empty and is returned as-is when no adapter reports IPEnabled as "True".
            string MacAddress = "";
            ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection queryCollection = query.Get();
            // The loop never breaks, so the last IP-enabled adapter wins. Its colons are stripped,
            // so "00:1A:2B:3C:4D:5E" becomes "001A2B3C4D5E".
            foreach (ManagementObject mo in queryCollection)
            {
                if (mo["IPEnabled"].ToString() == "True")
                {
                    MacAddress = mo["MacAddress"].ToString().Replace(":", "");
                }
            }

            return MacAddress;
        }

        /// <summary>
        /// 获取第一块有IP地址的真实网卡（有线或无线）
        /// </summary>
        public static NetworkCard GetFirstAvaliableWireCard()
        {
            // Keeps the enumeration order of GetAllNetworkCards and returns the first PCI or
            // Wireless card that has an IPv4 address. Virtual cards are never chosen, and null
            // means no card qualified.
            List<NetworkCard> list = GetAllNetworkCards();
            foreach (NetworkCard card in list)
            {
                if (card.MediaType == NetworkCardMediaTypeTypes.PCI || 
                    card.MediaType == NetworkCardMediaTypeTypes.Wireless)
                {
                    if (card.IpAddress != null)
                    {
                        return card;
                    }
                }
            }

            return null;
        }

        public static List<NetworkCard> GetAllNetworkCards()
        {
            List<NetworkCard> list = new List<NetworkCard>();
            NetworkInterface[] fNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface n in fNetworkInterfaces)
            {
                // The path is built from the interface Id. Interfaces without this Connection key
                // are left out of the result entirely.
                string navRegistryKey = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\"
                           + n.Id + @"\Connection";

                RegistryKey k = Registry.LocalMachine.OpenSubKey(navRegistryKey, false);

                if (k != null)
                {
                    NetworkCard card = new NetworkCard();
                    card.MacAddress = n.GetPhysicalAddress();
                    //IP
                    IPInterfaceProperties adapterProperties = n.GetIPProperties();
                    UnicastIPAddressInformationCollection uniCast = adapterProperties.UnicastAddresses;

                    foreach (UnicastIPAddressInformation uni in uniCast)
                    {
                        // Only IPv4 addresses in the Preferred duplicate-detection state count. A
                        // later match overwrites an earlier one, and IpAddress stays null if none
                        // match.
                        if (uni.GetDuplicateAddressDetectionState() == DuplicateAddressDetectionState.Preferred && uni.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            card.IpAddress = uni.Address.ToString();
                        }
                    }

                    // Missing registry values fall back to an empty id and subtype 0, which the
                    // last branch below handles.
                    String strPnpInstanceID = k.GetValue("PnpInstanceID", "").ToString();
                    int mediaSubType = Convert.ToInt32(k.GetValue("MediaSubType",0));
                    // Subtype 1 gives PCI when the PnP id starts with "PCI" or "USB", and Virtual
                    // otherwise. Subtype 2 is always Wireless. Any other subtype keeps only PCI-
                    // or USB-backed cards as PCI; the rest are skipped by continue and never
                    // added.
                    if (mediaSubType == 1)
                    {
                        // The length check stops Substring from throwing on short ids, but it
                        // needs at least four characters, so an id of exactly "PCI" fails the
                        // test.
                        if ((strPnpInstanceID.Length > 3 && strPnpInstanceID.Substring(0, 3) == "PCI") || (strPnpInstanceID.Length > 3 && strPnpInstanceID.Substring(0, 3) == "USB"))
                        {
                            card.MediaType = NetworkCardMediaTypeTypes.PCI;
                        }
                        else
                        {
                            card.MediaType = NetworkCardMediaTypeTypes.Virtual;
                        }
                    }
                    else if (mediaSubType == 2)
                    {
                        card.MediaType = NetworkCardMediaTypeTypes.Wireless;
                    }
                    else
                    {
                        if ((strPnpInstanceID.Length > 3 && strPnpInstanceID.Substring(0, 3) == "PCI") || (strPnpInstanceID.Length > 3 && strPnpInstanceID.Substring(0, 3) == "USB"))
                        {
                            card.MediaType = NetworkCardMediaTypeTypes.PCI;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    list.Add(card);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取当前主机用于权限认证的网卡，优先级：有线网卡>无线网卡
        /// </summary>
        public static NetworkCard GetAuthNetworkCard()
        {
            // Two passes give wired cards priority, so a PCI card is returned even if a wireless
            // one comes first. Unlike GetFirstAvaliableWireCard, no IP address is required.
            // Returns null when neither type is present.
            List<NetworkCard> networks = GetAllNetworkCards();

            foreach (NetworkCard card in networks)
            {
                if (card.MediaType == NetworkCardMediaTypeTypes.PCI)
                {
                    return card;
                }
            }
             
            foreach (NetworkCard card in networks)
            {
                if (card.MediaType == NetworkCardMediaTypeTypes.Wireless)
                {
                    return card;
                }
            }

            return null;
        }

        
        /// <summary>
        /// 把byte数组转化为string
        /// </summary>
        public static string BytesToString(byte[] bytes)
        {
            // Each byte becomes two uppercase hex digits, so {0x0A, 0xFF} gives "0AFF". An empty
            // array gives an empty string.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                sb.Append(bytes[i].ToString("X2"));
            }

            return sb.ToString();
        }

    }
}
