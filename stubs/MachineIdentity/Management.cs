// Stand-in for WMI (System.Management), which throws under Mono: the classes and properties the
// licence check, the request code, the machine code, Tools' hardware inventory and the lesson-package
// opener (a process's parent) read, answered from /proc and /sys.
// Projects reference this assembly in place of the framework's System.Management.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementBaseObject : IDisposable
    {
        internal ManagementBaseObject(IDictionary<string, object> values)
        {
            Properties = new PropertyDataCollection(values);
        }

        public PropertyDataCollection Properties { get; private set; }

        /// <summary>
        /// The WMI class of an event (ProcessEvents.cs).
        /// </summary>
        public ManagementPath ClassPath { get; internal set; }

        public object this[string propertyName]
        {
            get { return Properties[propertyName].Value; }
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(IDictionary<string, object> values)
            : base(values)
        {
        }
    }

    public class PropertyDataCollection : IEnumerable
    {
        private readonly IDictionary<string, object> values;

        internal PropertyDataCollection(IDictionary<string, object> values)
        {
            // WMI's property names are case-insensitive.
            this.values = new Dictionary<string, object>(values, StringComparer.OrdinalIgnoreCase);
        }

        public IEnumerator GetEnumerator()
        {
            return values.Select(value => new PropertyData(value.Key, value.Value)).GetEnumerator();
        }

        public PropertyData this[string propertyName]
        {
            get
            {
                if (!values.ContainsKey(propertyName))
                {
                    throw new ManagementException("Not found");
                }
                return new PropertyData(propertyName, values[propertyName]);
            }
        }
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }

    public class ManagementException : SystemException
    {
        public ManagementException(string message)
            : base(message)
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public int Count
        {
            get { return objects.Count; }
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(objects.GetEnumerator());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }

        public class ManagementObjectEnumerator : IEnumerator, IDisposable
        {
            private List<ManagementObject>.Enumerator objects;

            internal ManagementObjectEnumerator(List<ManagementObject>.Enumerator objects)
            {
                this.objects = objects;
            }

            public ManagementBaseObject Current
            {
                get { return objects.Current; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                return objects.MoveNext();
            }

            public void Reset()
            {
                throw new NotSupportedException();
            }

            public void Dispose()
            {
            }
        }
    }

    public class ManagementClass : IDisposable
    {
        private readonly string className;

        public ManagementClass(string path)
        {
            className = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return Win32Classes.GetInstances(className);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A query of a class's properties; the searcher answers every property of the class.
    /// </summary>
    public class SelectQuery
    {
        public SelectQuery(string className, string condition, string[] selectedProperties)
        {
            QueryString = "SELECT " + (selectedProperties.Length == 0 ? "*" : string.Join(",", selectedProperties)) + " FROM " + className
                + (string.IsNullOrEmpty(condition) ? "" : " WHERE " + condition);
        }

        public string QueryString { get; private set; }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private string className;
        private Match condition;
        private SelectQuery query;

        public ManagementObjectSearcher()
        {
        }

        public ManagementObjectSearcher(string queryString)
        {
            Parse(queryString);
        }

        public SelectQuery Query
        {
            get { return query; }
            set { query = value; Parse(value.QueryString); }
        }

        private void Parse(string queryString)
        {
            className = Regex.Match(queryString, @"\bFROM\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
            condition = Regex.Match(queryString, @"\bWHERE\s+(\w+)\s*=\s*'?([^'\s]*)'?", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// The class's instances, or with "WHERE Property=value" those whose property has that value.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            ManagementObjectCollection instances = Win32Classes.GetInstances(className);
            if (!condition.Success)
            {
                return instances;
            }
            return new ManagementObjectCollection(instances.Cast<ManagementObject>()
                .Where(instance => string.Equals(Convert.ToString(instance[condition.Groups[1].Value], CultureInfo.InvariantCulture), condition.Groups[2].Value, StringComparison.OrdinalIgnoreCase))
                .ToList());
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The Win32 classes that are asked for, with their instances on this machine.
    /// </summary>
    internal static class Win32Classes
    {
        public static ManagementObjectCollection GetInstances(string className)
        {
            switch (className.ToLowerInvariant())
            {
                case "win32_processor":
                    return Collect(Processors());
                case "win32_physicalmedia":
                    return Collect(PhysicalMedia());
                case "win32_diskdrive":
                    return Collect(DiskDrives());
                case "win32_networkadapterconfiguration":
                    return Collect(NetworkAdapters());
                case "win32_physicalmemory":
                    return Collect(PhysicalMemory());
                case "win32_baseboard":
                    return Collect(new[] { new Dictionary<string, object> { { "SerialNumber", ReadText("/sys/class/dmi/id/board_serial") } } });
                case "win32_bios":
                    string biosVersion = ReadText("/sys/class/dmi/id/bios_version");
                    return Collect(new[] { new Dictionary<string, object>
                    {
                        { "BIOSVersion", biosVersion == null ? new string[0] : new[] { biosVersion } },
                        { "SerialNumber", ReadText("/sys/class/dmi/id/product_serial") }
                    } });
                case "win32_computersystem":
                    string memTotal = (ReadText("/proc/meminfo") ?? "").Split('\n').FirstOrDefault(line => line.StartsWith("MemTotal:", StringComparison.Ordinal));
                    return Collect(new[] { new Dictionary<string, object>
                    {
                        { "TotalPhysicalMemory", memTotal == null ? null : (object)(ulong.Parse(Regex.Match(memTotal, @"\d+").Value, CultureInfo.InvariantCulture) * 1024) },
                        { "SystemType", (RuntimeInformation.OSArchitecture == Architecture.X64 ? "x64" : RuntimeInformation.OSArchitecture.ToString()) + "-based PC" }
                    } });
                case "win32_process":
                    return Collect(Processes());
                case "win32_computersystemproduct":
                    return Collect(new[] { new Dictionary<string, object>
                    {
                        { "UUID", ReadText("/sys/class/dmi/id/product_uuid")?.ToUpperInvariant() },
                        { "IdentifyingNumber", ReadText("/sys/class/dmi/id/product_serial") }
                    } });
            }
            throw new ManagementException("Invalid class " + className);
        }

        private static ManagementObjectCollection Collect(IEnumerable<Dictionary<string, object>> instances)
        {
            return new ManagementObjectCollection(instances.Select(values => new ManagementObject(values)).ToList());
        }

        // Win32_Processor, one per socket: ProcessorId is CPUID leaf 1's EDX (feature flags) and EAX
        // (signature) in hex, rebuilt from the family, model, stepping and flags in /proc/cpuinfo.
        private static IEnumerable<Dictionary<string, object>> Processors()
        {
            string[] edxFlags = { "fpu", "vme", "de", "pse", "tsc", "msr", "pae", "mce", "cx8", "apic", "", "sep", "mtrr", "pge", "mca", "cmov",
                                  "pat", "pse36", "pn", "clflush", "", "dts", "acpi", "mmx", "fxsr", "sse", "sse2", "ss", "ht", "tm", "ia64", "pbe" };
            var sockets = new SortedDictionary<string, Dictionary<string, string>>();
            foreach (string block in (ReadText("/proc/cpuinfo") ?? "").Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var fields = block.Split('\n').Where(line => line.Contains(':'))
                    .GroupBy(line => line.Substring(0, line.IndexOf(':')).Trim())
                    .ToDictionary(group => group.Key, group => group.First().Substring(group.First().IndexOf(':') + 1).Trim());
                string socket;
                sockets[fields.TryGetValue("physical id", out socket) ? socket : "0"] = fields;
            }
            foreach (var fields in sockets.Values)
            {
                string processorId = null;
                if (fields.ContainsKey("cpu family") && fields.ContainsKey("model") && fields.ContainsKey("stepping") && fields.ContainsKey("flags"))
                {
                    int family = int.Parse(fields["cpu family"], CultureInfo.InvariantCulture);
                    int model = int.Parse(fields["model"], CultureInfo.InvariantCulture);
                    int stepping = int.Parse(fields["stepping"], CultureInfo.InvariantCulture);
                    bool extendedModel = family == 6 || family >= 15;
                    uint eax = (uint)(stepping | (extendedModel ? model & 0xF : model) << 4 | Math.Min(family, 15) << 8
                        | (extendedModel ? model >> 4 : 0) << 16 | Math.Max(family - 15, 0) << 20);
                    var flags = new HashSet<string>(fields["flags"].Split(' '));
                    uint edx = 0;
                    for (int bit = 0; bit < edxFlags.Length; bit++)
                    {
                        if (flags.Contains(edxFlags[bit]))
                        {
                            edx |= 1u << bit;
                        }
                    }
                    processorId = edx.ToString("X8") + eax.ToString("X8");
                }
                yield return new Dictionary<string, object> { { "ProcessorId", processorId } };
            }
        }

        // The disks that have a device behind them (not loop, zram, ...).
        private static IEnumerable<string> Disks()
        {
            if (!Directory.Exists("/sys/block"))
            {
                return new string[0];
            }
            return Directory.GetDirectories("/sys/block").OrderBy(path => path, StringComparer.Ordinal).Where(disk => Directory.Exists(Path.Combine(disk, "device")));
        }

        // Win32_PhysicalMedia, one per disk.
        private static IEnumerable<Dictionary<string, object>> PhysicalMedia()
        {
            foreach (string disk in Disks())
            {
                string serial = ReadText(Path.Combine(disk, "serial")) ?? ReadText(Path.Combine(disk, "device", "serial"));
                string unitSerialPage = Path.Combine(disk, "device", "vpd_pg80");
                if (serial == null && File.Exists(unitSerialPage))
                {
                    byte[] page = File.ReadAllBytes(unitSerialPage);
                    serial = page.Length > 4 ? System.Text.Encoding.ASCII.GetString(page, 4, Math.Min(page[3], page.Length - 4)).Trim() : null;
                }
                yield return new Dictionary<string, object>
                {
                    { "SerialNumber", string.IsNullOrEmpty(serial) ? null : serial },
                    { "Model", ReadText(Path.Combine(disk, "device", "model")) }
                };
            }
        }

        // Win32_DiskDrive, one per disk: Signature is the disk signature of its MBR (none on a GPT disk,
        // behind its protective MBR, or when /dev/<disk> can't be read).
        private static IEnumerable<Dictionary<string, object>> DiskDrives()
        {
            foreach (string disk in Disks())
            {
                object signature = null;
                try
                {
                    var sector = new byte[512];
                    using (FileStream device = File.OpenRead(Path.Combine("/dev", Path.GetFileName(disk))))
                    {
                        if (device.Read(sector, 0, sector.Length) == sector.Length && sector[510] == 0x55 && sector[511] == 0xAA && sector[450] != 0xEE)
                        {
                            signature = BitConverter.ToUInt32(sector, 440);
                        }
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                yield return new Dictionary<string, object> { { "Model", ReadText(Path.Combine(disk, "device", "model")) }, { "Signature", signature } };
            }
        }

        // Win32_NetworkAdapterConfiguration, one per card in /sys/class/net but loopback: IPEnabled while
        // the card is up, MACAddress as Windows writes it.
        private static IEnumerable<Dictionary<string, object>> NetworkAdapters()
        {
            if (!Directory.Exists("/sys/class/net"))
            {
                yield break;
            }
            foreach (string card in Directory.GetFileSystemEntries("/sys/class/net").OrderBy(path => path, StringComparer.Ordinal))
            {
                if (ReadText(Path.Combine(card, "type")) == "772")
                {
                    continue;
                }
                string address = ReadText(Path.Combine(card, "address"));
                string state = ReadText(Path.Combine(card, "operstate"));
                yield return new Dictionary<string, object>
                {
                    { "IPEnabled", state == "up" || state == "unknown" },
                    { "MACAddress", string.IsNullOrEmpty(address) ? null : address.ToUpperInvariant() }
                };
            }
        }

        // Win32_PhysicalMemory: the memory blocks online in /sys/devices/system/memory as one module.
        private static IEnumerable<Dictionary<string, object>> PhysicalMemory()
        {
            string blockSize = ReadText("/sys/devices/system/memory/block_size_bytes");
            if (blockSize == null)
            {
                yield break;
            }
            ulong blocks = (ulong)Directory.GetDirectories("/sys/devices/system/memory", "memory*").Count(block => ReadText(Path.Combine(block, "online")) == "1");
            yield return new Dictionary<string, object> { { "Capacity", blocks * ulong.Parse(blockSize, NumberStyles.HexNumber) } };
        }

        // Win32_Process, one per /proc/<pid>: ProcessId, ParentProcessID and Name from its stat line
        // ("pid (comm) state ppid ...").
        private static IEnumerable<Dictionary<string, object>> Processes()
        {
            foreach (string folder in Directory.GetDirectories("/proc").Where(folder => Path.GetFileName(folder).All(char.IsDigit)))
            {
                string stat = ReadText(Path.Combine(folder, "stat"));
                if (stat == null || stat.LastIndexOf(')') < 0)
                {
                    continue;
                }
                string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
                yield return new Dictionary<string, object>
                {
                    { "ProcessId", uint.Parse(Path.GetFileName(folder)) },
                    { "ParentProcessID", uint.Parse(fields[1]) },
                    { "Name", stat.Substring(stat.IndexOf('(') + 1, stat.LastIndexOf(')') - stat.IndexOf('(') - 1) }
                };
            }
        }

        internal static string ReadText(string path)
        {
            try
            {
                return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }
    }
}
