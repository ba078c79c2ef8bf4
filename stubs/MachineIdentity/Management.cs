// Stand-in for WMI (System.Management), which throws under Mono: the classes and properties the
// licence check, the request code, the machine code and the lesson-package opener (a process's
// parent) read, answered from /proc and /sys.
// Projects reference this assembly in place of the framework's System.Management.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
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

    public class PropertyDataCollection
    {
        private readonly IDictionary<string, object> values;

        internal PropertyDataCollection(IDictionary<string, object> values)
        {
            this.values = values;
        }

        public PropertyData this[string propertyName]
        {
            get
            {
                if (!values.ContainsKey(propertyName))
                {
                    throw new ManagementException("Not found");
                }
                return new PropertyData(values[propertyName]);
            }
        }
    }

    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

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

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        public void Dispose()
        {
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

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string className;
        private readonly Match condition;

        public ManagementObjectSearcher(string queryString)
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

        // Win32_PhysicalMedia, one per disk that has a device behind it (not loop, zram, ...).
        private static IEnumerable<Dictionary<string, object>> PhysicalMedia()
        {
            if (!Directory.Exists("/sys/block"))
            {
                yield break;
            }
            foreach (string disk in Directory.GetDirectories("/sys/block").OrderBy(path => path, StringComparer.Ordinal))
            {
                if (!Directory.Exists(Path.Combine(disk, "device")))
                {
                    continue;
                }
                string serial = ReadText(Path.Combine(disk, "serial")) ?? ReadText(Path.Combine(disk, "device", "serial"));
                string unitSerialPage = Path.Combine(disk, "device", "vpd_pg80");
                if (serial == null && File.Exists(unitSerialPage))
                {
                    byte[] page = File.ReadAllBytes(unitSerialPage);
                    serial = page.Length > 4 ? System.Text.Encoding.ASCII.GetString(page, 4, Math.Min(page[3], page.Length - 4)).Trim() : null;
                }
                yield return new Dictionary<string, object> { { "SerialNumber", string.IsNullOrEmpty(serial) ? null : serial } };
            }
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
