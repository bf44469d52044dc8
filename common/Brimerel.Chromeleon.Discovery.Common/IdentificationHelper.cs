using System;
using System.IO;

namespace Brimerel.Chromeleon.Discovery.Common
{
    /// <summary>
    /// Names this machine to the discovery server: by its computer name and by a unique id that
    /// stays the same when the machine is renamed.
    /// </summary>
    public static class IdentificationHelper
    {
        private static readonly Lazy<string> UniqueId = new Lazy<string>(ReadUniqueId);

        public static string GetComputerName() => Environment.MachineName;

        public static string GetComputerUniqueId() => UniqueId.Value;

        private static string ReadUniqueId()
        {
            try
            {
                if (OperatingSystem.IsWindows())
                {
                    using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                    {
                        var guid = key?.GetValue("MachineGuid") as string;
                        if (!string.IsNullOrEmpty(guid))
                        {
                            return guid.GetInvariantValue();
                        }
                    }
                }
                else
                {
                    foreach (var path in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                    {
                        if (File.Exists(path))
                        {
                            var id = File.ReadAllText(path).GetInvariantValue();
                            if (!string.IsNullOrEmpty(id))
                            {
                                return id;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // falls back to the computer name below
            }
            return GetComputerName().GetInvariantValue();
        }
    }
}
