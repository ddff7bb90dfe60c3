// Stand-in for System.Management on non-Windows builds. WMI is a Windows host service that is not
// here, and Mono's System.Management throws on use. Only what MachineIdGenerator calls: the Win32
// classes it asks for answer from the facts that Linux exposes about this machine (/proc/cpuinfo,
// the DMI data in /sys/class/dmi/id, the interfaces in /sys/class/net), null where a fact is
// missing. Any other class has no instances. Nothing here holds a handle, so Dispose releases
// nothing.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ManagementClass : IDisposable
    {
        private readonly string path;

        public ManagementClass(string path)
        {
            this.path = path;
        }

        public ManagementObjectCollection GetInstances() => new ManagementObjectCollection(Instances());

        public void Dispose()
        {
        }

        private List<ManagementObject> Instances()
        {
            switch (path)
            {
                case "Win32_Processor":
                    var cpuInfo = (ReadFact("/proc/cpuinfo") ?? string.Empty).Split('\n')
                        .Select(line => line.Split(new[] { ':' }, 2))
                        .Where(pair => pair.Length == 2)
                        .GroupBy(pair => pair[0].Trim(), pair => pair[1].Trim())
                        .ToDictionary(group => group.Key, group => group.First());
                    var maxFrequency = ReadFact("/sys/devices/system/cpu/cpu0/cpufreq/cpuinfo_max_freq");
                    return new List<ManagementObject>
                    {
                        new ManagementObject
                        {
                            ["Name"] = cpuInfo.TryGetValue("model name", out var name) ? name : null,
                            ["Manufacturer"] = cpuInfo.TryGetValue("vendor_id", out var vendor) ? vendor : null,
                            ["MaxClockSpeed"] = maxFrequency == null ? (object)null : uint.Parse(maxFrequency) / 1000
                        }
                    };
                case "Win32_BIOS":
                    return new List<ManagementObject> { new ManagementObject { ["Manufacturer"] = ReadFact("/sys/class/dmi/id/bios_vendor") } };
                case "Win32_BaseBoard":
                    return new List<ManagementObject>
                    {
                        new ManagementObject
                        {
                            ["Manufacturer"] = ReadFact("/sys/class/dmi/id/board_vendor"),
                            ["Name"] = ReadFact("/sys/class/dmi/id/board_name"),
                            ["SerialNumber"] = ReadFact("/sys/class/dmi/id/board_serial")
                        }
                    };
                case "Win32_NetworkAdapterConfiguration":
                    return (Directory.Exists("/sys/class/net") ? Directory.GetDirectories("/sys/class/net") : new string[0])
                        .OrderBy(directory => directory, StringComparer.Ordinal)
                        .Select(directory => new ManagementObject
                        {
                            ["MACAddress"] = ReadFact(Path.Combine(directory, "address"))?.ToUpperInvariant(),
                            ["IPEnabled"] = ReadFact(Path.Combine(directory, "operstate")) == "up"
                        })
                        .ToList();
                default:
                    return new List<ManagementObject>();
            }
        }

        /// <summary>
        /// The trimmed text of a file, or null when it is missing, empty or not readable.
        /// </summary>
        private static string ReadFact(string file)
        {
            try
            {
                var fact = File.ReadAllText(file).Trim();
                return fact.Length == 0 ? null : fact;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>, IDisposable
    {
        public ManagementObjectCollection(IEnumerable<ManagementObject> instances) : base(instances)
        {
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject : IDisposable
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get => properties.TryGetValue(propertyName, out var value) ? value : null;
            set => properties[propertyName] = value;
        }

        public void Dispose()
        {
        }
    }
}
