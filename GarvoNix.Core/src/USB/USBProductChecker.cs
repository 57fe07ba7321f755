namespace Spruce.USB
{
    using System;

    /// <summary>
    /// Tells from a port's Plug and Play entry whether it is the USB serial port of an RS2-family
    /// monitor: a device of the Ports class enumerated on the USB bus. Built-in COM ports and
    /// ports with no PnP entry are not.
    /// </summary>
    public static class USBProductChecker
    {
        /// <summary>
        /// The setup class of serial and parallel ports.
        /// </summary>
        private static readonly Guid PortsClassGuid = new Guid("4d36e978-e325-11ce-bfc1-08002be10318");

        public static bool IsBelnoDor2UsbDevice(string pnpDeviceId, string deviceGuid)
        {
            if (string.IsNullOrEmpty(pnpDeviceId) || string.IsNullOrEmpty(deviceGuid))
            {
                return false;
            }

            Guid classGuid;
            if (!Guid.TryParse(deviceGuid, out classGuid) || classGuid != PortsClassGuid)
            {
                return false;
            }

            var id = pnpDeviceId.ToUpperInvariant();
            return id.StartsWith(@"USB\", StringComparison.Ordinal) && id.Contains("VID_") && id.Contains("PID_");
        }
    }
}
