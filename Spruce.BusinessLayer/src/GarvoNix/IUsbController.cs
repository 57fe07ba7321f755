using System;
using System.Collections.Generic;

namespace GarvoNix.BusinessLayer.Interfaces
{
    /// <summary>
    /// Tells which USB monitors are plugged in and when they come and go.
    /// </summary>
    public interface IUsbController
    {
        event EventHandler<UsbConnectionEventArgs> UsbDeviceConnected;

        event EventHandler<UsbConnectionEventArgs> UsbDeviceDisconnected;

        IEnumerable<HIDDevice> ConnectedDevices { get; }
    }

    /// <summary>
    /// A USB device by vendor id, product id and path; two with the same three are the same.
    /// </summary>
    public class HIDDevice
    {
        public string VID { get; set; }

        public string PID { get; set; }

        public string Path { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as HIDDevice;
            return other != null && VID == other.VID && PID == other.PID && Path == other.Path;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = VID?.GetHashCode() ?? 0;
                hashCode = (hashCode * 397) ^ (PID?.GetHashCode() ?? 0);
                return (hashCode * 397) ^ (Path?.GetHashCode() ?? 0);
            }
        }
    }

    public class UsbConnectionEventArgs : EventArgs
    {
        public UsbConnectionEventArgs(HIDDevice device)
        {
            Device = device;
        }

        public HIDDevice Device { get; }
    }
}
