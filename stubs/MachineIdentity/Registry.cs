// Stand-in for the network-card keys of HKEY_LOCAL_MACHINE
// (SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\<card id>\Connection),
// which Mono's registry lacks: PnpInstanceID (the bus the card sits on) and MediaSubType (1 wired,
// 2 wireless), answered from /sys/class/net. A file reaches it by importing this namespace in place
// of Microsoft.Win32.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace MachineIdentity
{
    public static class Registry
    {
        public static readonly RegistryKey LocalMachine = RegistryKey.Root();
    }

    public class RegistryKey
    {
        private const string NetworkCardKey = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\";
        private const string ConnectionKey = @"\Connection";
        private const string NetworkClassDirectory = "/sys/class/net";

        private readonly Dictionary<string, object> values;

        private RegistryKey(Dictionary<string, object> values)
        {
            this.values = values;
        }

        internal static RegistryKey Root()
        {
            return new RegistryKey(new Dictionary<string, object>());
        }

        /// <summary>
        /// The Connection key of a network card, or null for any other key and for a card Windows
        /// keeps no key for (loopback).
        /// </summary>
        public RegistryKey OpenSubKey(string name, bool writable)
        {
            if (!name.StartsWith(NetworkCardKey, StringComparison.OrdinalIgnoreCase) || !name.EndsWith(ConnectionKey, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            string id = name.Substring(NetworkCardKey.Length, name.Length - NetworkCardKey.Length - ConnectionKey.Length);
            string card = Path.Combine(NetworkClassDirectory, id);
            if (id.Length == 0 || id.Contains('\\') || id.Contains('/') || !Directory.Exists(card) || ReadText(card, "type") == "772")
            {
                return null;
            }
            var cardValues = new Dictionary<string, object> { { "PnpInstanceID", PnpInstanceId(card, id) } };
            if (Directory.Exists(Path.Combine(card, "wireless")) || Directory.Exists(Path.Combine(card, "phy80211")))
            {
                cardValues["MediaSubType"] = 2;
            }
            else if (ReadText(card, "type") == "1")
            {
                cardValues["MediaSubType"] = 1;
            }
            return new RegistryKey(cardValues);
        }

        public object GetValue(string name, object defaultValue)
        {
            object value;
            return values.TryGetValue(name, out value) ? value : defaultValue;
        }

        /// <summary>
        /// "PCI\VEN_xxxx&amp;DEV_xxxx\slot" or "USB\VID_xxxx&amp;PID_xxxx\port" after the first PCI or USB
        /// device above the card; "ROOT\NET\name" for a card with no device (bridge, tunnel, veth, ...).
        /// </summary>
        private static string PnpInstanceId(string card, string id)
        {
            string device = Path.Combine(card, "device");
            if (!Directory.Exists(device))
            {
                return @"ROOT\NET\" + id;
            }
            var directory = new DirectoryInfo(RealPath(device));
            string firstBus = null;
            for (; directory != null && directory.FullName.StartsWith("/sys/devices/", StringComparison.Ordinal); directory = directory.Parent)
            {
                string subsystemLink = Path.Combine(directory.FullName, "subsystem");
                string bus = Directory.Exists(subsystemLink) ? Path.GetFileName(RealPath(subsystemLink)) : null;
                firstBus = firstBus ?? bus;
                if (bus == "usb" && File.Exists(Path.Combine(directory.FullName, "idVendor")))
                {
                    return string.Format(@"USB\VID_{0}&PID_{1}\{2}", Hex(directory.FullName, "idVendor"), Hex(directory.FullName, "idProduct"), directory.Name);
                }
                if (bus == "pci")
                {
                    return string.Format(@"PCI\VEN_{0}&DEV_{1}\{2}", Hex(directory.FullName, "vendor"), Hex(directory.FullName, "device"), directory.Name);
                }
            }
            return (firstBus ?? "ROOT").ToUpperInvariant() + @"\" + id;
        }

        [DllImport("libc", EntryPoint = "realpath")]
        private static extern IntPtr RealPath(string path, byte[] resolvedPath);

        private static string RealPath(string path)
        {
            var resolvedPath = new byte[4096];
            return RealPath(path, resolvedPath) == IntPtr.Zero ? path : Encoding.UTF8.GetString(resolvedPath, 0, Array.IndexOf(resolvedPath, (byte)0));
        }

        private static string Hex(string directory, string file)
        {
            return (ReadText(directory, file) ?? "").Replace("0x", "").ToUpperInvariant();
        }

        private static string ReadText(string directory, string file)
        {
            string path = Path.Combine(directory, file);
            return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
        }
    }
}
