/*
 * Sorts the machine's network adapters into PCI, wireless or virtual from registry values and
 * reports them as combined flags or as a MAC string. Each query calls GetAllNetworkCards anew.
 * That method enumerates interfaces, keeps only those with a registry Connection key and a
 * preferred IPv4 address, and assigns each a media type. ValidateNetwork folds the list into
 * NetworkResult flags, GetAvailableWireMac picks the first PCI card, and GetMacAddress queries WMI
 * directly instead.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using MachineIdentity;

namespace FenmeNo.ClassCollect.LicenseValidatePack
{
    public class LicenseValidate
    {

        /// <summary>
        /// Starts from NoNetwork (0) and ORs in one flag per card type seen. An empty list also
        /// yields NoNetwork, which includes machines whose adapters have no preferred IPv4 address.
        /// Example: one PCI card and two wireless cards give 0x01 | 0x02 | 0x08 = 0x0B.
        /// </summary>
        public static NetworkResult ValidateNetwork()
        {
            NetworkResult nr = ClassCollect.LicenseValidatePack.NetworkResult.NoNetwork;
            List<NetworkCard> networkCardList = GetAllNetworkCards();
            if (networkCardList.Count <= 0)
            {
                return ClassCollect.LicenseValidatePack.NetworkResult.NoNetwork;
            }
            int wirelessCount = 0;
            foreach (NetworkCard networkCard in networkCardList)
            {
                if (networkCard.MediaType == NetworkCardMediaTypeTypes.PCI)
                {
                    nr |= ClassCollect.LicenseValidatePack.NetworkResult.UseWireNetworkCard;
                }
                else if (networkCard.MediaType == NetworkCardMediaTypeTypes.Wireless)
                {
                    wirelessCount++;
                    nr |= ClassCollect.LicenseValidatePack.NetworkResult.UseWireless;
                }
                else if (networkCard.MediaType == NetworkCardMediaTypeTypes.Virtual)
                {
                    nr |= ClassCollect.LicenseValidatePack.NetworkResult.VirtualMachine;
                }
            }
            // MultiWireNetworkCard is set by counting wireless cards, not PCI ones, and needs two
            // or more.
            if (wirelessCount >= 2)
            {
                nr |= ClassCollect.LicenseValidatePack.NetworkResult.MultiWireNetworkCard;
            }
            return nr;
        }

        /// <summary>
        /// 获取第一个可用的有线网卡，如果没有，则返回空字符串
        /// </summary>
        /// <returns></returns>
        public static string GetAvailableWireMac()
        {
            List<NetworkCard> networkCardList = GetAllNetworkCards();
            foreach (NetworkCard networkCard in networkCardList)
            {
                if (networkCard.MediaType == NetworkCardMediaTypeTypes.PCI)
                {
                    // Takes the first PCI card in enumeration order and writes hyphen-separated
                    // hex pairs, e.g. bytes 00 1A 2B 3C 4D 5E give "00-1A-2B-3C-4D-5E".
                    byte[] byMac = networkCard.MacAddress.GetAddressBytes();
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < byMac.Length; i++)
                    {
                        sb.Append(byMac[i].ToString("X2"));
                        if (i != byMac.Length - 1)
                        {
                            sb.Append("-");
                        }
                    }
                    return sb.ToString();
                }
            }
            return "";

        }

        /// <summary>
        /// 已过期
        /// </summary>
        /// <returns></returns>
        public static string GetMacAddress()
        {
            string macAddress = "";
            // Every adapter configuration overwrites macAddress, so the last IP-enabled adapter
            // wins; returns "" if none is enabled.
            ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection queryCollection = query.Get();
            foreach (ManagementObject mo in queryCollection)
            {
                if (mo["IPEnabled"].ToString() == "True")
                {
                    // Colons become hyphens to match the separator style of GetAvailableWireMac.
                    macAddress = mo["MacAddress"].ToString().Replace(":", "-");
                }
            }

            return macAddress;
        }

        /// <summary>
        /// 指定的网卡是否为无线网卡
        /// </summary>
        /// <returns></returns>
        private static bool IsWirelessConnection(string mac)
        {
            bool isWireless = false;
            // Re-enumerates all adapters on each call; returns false when no card matches mac.
            NetworkCard nCard = GetNetworkCard(mac);
            if (nCard != null && nCard.MediaType == NetworkCardMediaTypeTypes.Wireless)
            {
                isWireless = true;
            }
            return isWireless;
        }
        //是否虚拟机
        private static bool IsVirtualMachine(string mac)
        {
            bool isVirtual = false;
            NetworkCard nCard = GetNetworkCard(mac);
            if (nCard != null && nCard.MediaType == NetworkCardMediaTypeTypes.Virtual)
            {
                isVirtual = true;
            }
            return isVirtual;
        }
        private static NetworkCard GetNetworkCard(string mac)
        {
            List<NetworkCard> networkCardList = GetAllNetworkCards();
            foreach (NetworkCard networkCard in networkCardList)
            {
                // PhysicalAddress.ToString gives hex digits without separators, e.g.
                // "001A2B3C4D5E", so mac must be in that form; the hyphenated strings from
                // GetAvailableWireMac do not match.
                if (networkCard.MacAddress.ToString() == mac)
                {
                    return networkCard;
                }

            }
            return null;
        }

        /// <summary>
        /// Builds the list in NetworkInterface order; the result may be empty.
        /// </summary>
        private static List<NetworkCard> GetAllNetworkCards()
        {
             List<NetworkCard> networkCardList = new List<NetworkCard>();

            NetworkInterface[] nis = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface ni in nis)
            {
                string connection = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + ni.Id + @"\Connection";
                // Interfaces without this Connection key are skipped entirely.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(connection, false);
                if (rk != null)
                {
                    NetworkCard nCard = new NetworkCard();
                    nCard.MacAddress = ni.GetPhysicalAddress();
                    IPInterfaceProperties adapterProperties = ni.GetIPProperties();

                    UnicastIPAddressInformationCollection uniCast = adapterProperties.UnicastAddresses;
                    // If several addresses qualify, the last Preferred IPv4 address is kept.
                    foreach (UnicastIPAddressInformation uni in uniCast)
                    {
                        if (uni.GetDuplicateAddressDetectionState() == DuplicateAddressDetectionState.Preferred &&
                            uni.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            nCard.IpAddress = uni.Address.ToString();
                        }
                    }
                    // Cards without a preferred IPv4 address are left out of the list.
                    if (!string.IsNullOrEmpty(nCard.IpAddress))
                    {
                        // Missing values fall back to "" and 0, so a card without MediaSubType
                        // goes through the final else branch.
                        string pnpInstanceID = rk.GetValue("PnpInstanceID", "").ToString();
                        int mediaSubType = Convert.ToInt32(rk.GetValue("MediaSubType", 0));
                        // MediaSubType 1 gives PCI when PnpInstanceID starts with "PCI" and
                        // Virtual otherwise; 2 gives Wireless; any other value keeps only PCI
                        // cards. The Length > 3 check guards Substring and also rejects an ID that
                        // is exactly "PCI".
                        if (mediaSubType == 0x01)
                        {
                            if (pnpInstanceID.Length > 3 && pnpInstanceID.Substring(0, 3) == "PCI")
                            {
                                nCard.MediaType = NetworkCardMediaTypeTypes.PCI;
                            }
                            else
                            {
                                nCard.MediaType = NetworkCardMediaTypeTypes.Virtual;
                            }
                        }
                        else if (mediaSubType == 0x02)
                        {
                            nCard.MediaType = NetworkCardMediaTypeTypes.Wireless;
                        }
                        else
                        {
                            if (pnpInstanceID.Length > 3 && pnpInstanceID.Substring(0, 3) == "PCI")
                            {
                                nCard.MediaType = NetworkCardMediaTypeTypes.PCI;
                            }
                            else
                            {
                                // continue skips the Add, dropping non-PCI cards whose subtype is
                                // neither 1 nor 2.
                                continue;
                            }
                        }
                        networkCardList.Add(nCard);
                    }


                }
            }
            return networkCardList;
        }

    }
}
