/*
 * Declares the registry of monitors the program knows of. Callers list ids, look a monitor up or
 * connect it by id, and open a controller either for an RS2-family monitor or for a passive one on
 * a serial port. Events report list refreshes, additions and removals.
 */
using System;
using System.Collections.Generic;
using GarvoNix.Model.Device;

namespace Spruce.BusinessLayer.Interfaces
{
    /// <summary>
    /// The monitors the program knows of: the passive groups and the RS2-family monitors on ports.
    /// </summary>
    public interface IDevicesController
    {
        event EventHandler DeviceListRefresh;

        event EventHandler<DeviceEventArgs> DeviceAdded;

        event EventHandler<DeviceEventArgs> DeviceRemoved;

        IEnumerable<DeviceId> ListDevices();

        IDevice GetDevice(DeviceId device);

        IDevice EnsureConnected(DeviceId device);

        IActiveDeviceController GetActiveDevice(DeviceId deviceId);

        IActiveDeviceController OpenActiveDevice(IDevice activeDevice);

        /// <summary>
        /// Passive monitors are reached by port name, opened with settings such as
        /// SerialPortParameters.Default.
        /// </summary>
        IPassiveDeviceController OpenPassiveDevice(string comPort, SerialPortParameters prm);

        void ReplaceUnkownDevice(DeviceId unknown, DeviceId connectedDeviceId);

        void Disconnect(DeviceId device);
    }

    public class DeviceEventArgs : EventArgs
    {
        public DeviceEventArgs(DeviceId id)
        {
            Id = id;
        }

        public DeviceId Id { get; }
    }
}
