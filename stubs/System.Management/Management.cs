// Stand-in for System.Management (WMI), which Mono does not implement: the class
// Win32_NetworkAdapterConfiguration is answered from System.Net.NetworkInformation.
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace System.Management
{
    internal class ManagementObject
    {
        private readonly Dictionary<string, object> properties;
        public ManagementObject(Dictionary<string, object> properties) { this.properties = properties; }
        public object this[string name] => properties.TryGetValue(name, out var v) ? v : null;
    }

    internal class ManagementClass
    {
        private readonly string path;
        public ManagementClass(string path) { this.path = path; }

        public IEnumerable<ManagementObject> GetInstances()
        {
            if (path != "Win32_NetworkAdapterConfiguration")
                throw new NotSupportedException("WMI class not available: " + path);
            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                bool ipEnabled = nic.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && nic.OperationalStatus == OperationalStatus.Up
                    && nic.GetIPProperties().UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
                var mac = nic.GetPhysicalAddress().GetAddressBytes();
                yield return new ManagementObject(new Dictionary<string, object>
                {
                    { "IPEnabled", ipEnabled },
                    { "MacAddress", mac.Length == 0 ? null : string.Join(":", mac.Select(b => b.ToString("X2"))) },
                });
            }
        }
    }
}
