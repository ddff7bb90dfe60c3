/*
 * Builds a machine identifier by reading CPU, BIOS, network adapter, motherboard and video adapter
 * properties through WMI. The strings are concatenated and hashed with MD5 into a 32-character
 * uppercase hex string. The result is cached in a static field, so later calls skip the WMI
 * queries. A property that no instance provides contributes an empty string, so missing hardware
 * data changes the hash but does not fail the call.
 */
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace PDFCombiner.Common
{
    public class MachineIdGenerator
    {
        private static string machineId;

        public static string Generate()
        {
            if (machineId == null)
            {
                // The order of the parts is part of the hash. Reordering them or adding a part
                // changes the id on every machine, and Communication would then see a new id
                // differing from the stored one.
                machineId = CreateMD5(GetCpuId() + GetBiosId() + GetMacId() + GetMotherboardId() + GetVideoId());
            }
            return machineId;
        }

        private static string CreateMD5(string input)
        {
            using (var md5 = MD5.Create())
            {
                // ASCII encoding turns any non-ASCII character into '?' before hashing.
                var inputBytes = Encoding.ASCII.GetBytes(input);
                var hash = md5.ComputeHash(inputBytes);

                var sb = new StringBuilder();
                for (var i = 0; i < hash.Length; i++)
                {
                    // X2 gives two uppercase hex digits per byte, so the 16-byte MD5 hash becomes
                    // 32 characters.
                    sb.Append(hash[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Tries UniqueId first, then ProcessorId. If both are empty it uses Name, or Manufacturer
        /// when Name is empty, and appends MaxClockSpeed; for example, Name "X" with 3000 gives
        /// "X3000".
        /// </summary>
        private static string GetCpuId()
        {
            var cpuId = GetHardwareInformation("Win32_Processor", "UniqueId");
            if (cpuId == string.Empty)
            {
                cpuId = GetHardwareInformation("Win32_Processor", "ProcessorId");
                if (cpuId == string.Empty)
                {
                    cpuId = GetHardwareInformation("Win32_Processor", "Name");
                    if (cpuId == string.Empty)
                    {
                        cpuId = GetHardwareInformation("Win32_Processor", "Manufacturer");
                    }
                    cpuId += GetHardwareInformation("Win32_Processor", "MaxClockSpeed");
                }
            }

            return cpuId;
        }

        private static string GetMacId()
        {
            // Only adapters whose IPEnabled property reads "True" are considered, and the first
            // one that yields a MAC address wins.
            return GetHardwareInformation("Win32_NetworkAdapterConfiguration", "MACAddress", "IPEnabled");
        }

        private static string GetVideoId()
        {
            return GetHardwareInformation("Win32_VideoController", "Name");
        }

        private static string GetBiosId()
        {
            return GetHardwareInformation("Win32_BIOS", "Manufacturer")
                + GetHardwareInformation("Win32_BIOS", "IdentificationCode");
        }

        private static string GetMotherboardId()
        {
            return GetHardwareInformation("Win32_BaseBoard", "Model")
                + GetHardwareInformation("Win32_BaseBoard", "Manufacturer")
                + GetHardwareInformation("Win32_BaseBoard", "Name")
                + GetHardwareInformation("Win32_BaseBoard", "SerialNumber");
        }

        /// <summary>
        /// Returns the property from the first instance whose value converts to a string. A null
        /// value throws inside the try, is swallowed, and the loop moves on to the next instance.
        /// </summary>
        private static string GetHardwareInformation(string wmiClass, string wmiProperty)
        {
            string result = string.Empty;
            using var mc = new ManagementClass(wmiClass);
            using var moc = mc.GetInstances();
            foreach (ManagementObject mo in moc)
            using (mo)
            {
                if (result == string.Empty)
                {
                    try
                    {
                        result = mo[wmiProperty].ToString();
                        break;
                    }
                    catch { }
                }
            }
            return result;
        }

        private static string GetHardwareInformation(string wmiClass, string wmiProperty, string wmiMustBeTrue)
        {
            string result = string.Empty;
            using var mc = new ManagementClass(wmiClass);
            using var moc = mc.GetInstances();
            foreach (ManagementObject mo in moc)
            using (mo)
            {
                // Compares the string form of the property because WMI booleans format as "True"
                // or "False".
                if (mo[wmiMustBeTrue].ToString() == "True")
                {
                    if (result == string.Empty)
                    {
                        try
                        {
                            result = mo[wmiProperty].ToString();
                            break;
                        }
                        catch { }
                    }
                }
            }
            return result;
        }
    }
}
