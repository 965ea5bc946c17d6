using System;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace RalneTec
{
    /// <summary>
    /// A stable id of this machine: a hash of the processor id and the mainboard serial number read
    /// through WMI. It goes to the registration server and is the key of its reply.
    /// </summary>
    public static class FingerPrint
    {
        private static string fingerPrint;

        public static string Value()
        {
            if (fingerPrint == null)
            {
                string source = Wmi("Win32_Processor", "ProcessorId") + "|" + Wmi("Win32_BaseBoard", "SerialNumber");
                using (var sha = SHA256.Create())
                {
                    byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(source));
                    fingerPrint = BitConverter.ToString(hash, 0, 16).Replace("-", string.Empty);
                }
            }
            return fingerPrint;
        }

        /// <summary>The first non-empty value of the property, or "" where WMI gives none.</summary>
        private static string Wmi(string wmiClass, string property)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + wmiClass))
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        string value = mo[property]?.ToString().Trim();
                        if (!string.IsNullOrEmpty(value)) return value;
                    }
                }
            }
            catch (Exception) { }
            return string.Empty;
        }
    }
}
