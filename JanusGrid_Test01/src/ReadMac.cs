using System;
using System.IO;
using System.Linq;

namespace JanusGrid_Test01
{
    public static class ReadMac
    {
        /// <summary>
        /// MAC address (upper case, colon separated) of the first network adapter that sits on the PCI bus,
        /// in PCI address order, as Linux lists it under /sys. Virtual adapters (loopback, bridges, tunnels)
        /// are not on that bus. Throws when the machine has no such adapter, so that no machine gets a shared key.
        /// </summary>
        public static string Read_PCI_Mac()
        {
            const string pciDevices = "/sys/bus/pci/devices";
            if (Directory.Exists(pciDevices))
            {
                string[] devices = Directory.GetDirectories(pciDevices);
                Array.Sort(devices, StringComparer.Ordinal);
                foreach (string device in devices)
                {
                    // The adapter's net folder is on the PCI device itself or on its bus driver's device (virtio).
                    foreach (string parent in new[] { device }.Concat(Directory.GetDirectories(device)))
                    {
                        string net = Path.Combine(parent, "net");
                        if (Directory.Exists(net))
                        {
                            foreach (string adapter in Directory.GetDirectories(net))
                            {
                                string address = Path.Combine(adapter, "address");
                                if (File.Exists(address))
                                {
                                    return File.ReadAllText(address).Trim().ToUpperInvariant();
                                }
                            }
                        }
                    }
                }
            }
            throw new InvalidOperationException("No physical (PCI) network adapter found on this machine.");
        }
    }
}
