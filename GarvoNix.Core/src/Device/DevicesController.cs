/*
 * Keeps the registry of known devices, a dictionary keyed by DeviceId that every lookup, replace
 * and disconnect call reads. The constructor seeds it with three placeholder entries and
 * subscribes to the serial-port controller. A connected BelnoDor port then adds an
 * RS2ComActiveDevice and raises DeviceAdded, while a disconnected port raises DeviceRemoved, drops
 * the matching device and disposes it. Passive devices stay out of the registry: OpenPassiveDevice
 * only probes a port and hands back a ComPassiveDevice.
 */
namespace GarvoNix.Core.Device
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO.Ports;
    using System.Linq;

    using Spruce.BusinessLayer;
    using Spruce.BusinessLayer.Interfaces;
    using Spruce.BusinessLayer.Model.Device;
    using Spruce.DataLayer;
    using Spruce.Mocks;
    using Spruce.Parser.BelnodorRS2;

    using GarvoNix.Core.BusinessLogic;
    using GarvoNix.Core.Interfaces;
    using GarvoNix.Model.Device;

    public class DevicesController : IDevicesController
    {
        private readonly IDictionary<DeviceId, IDevice> _devices;
        private readonly IUnitOfWork _unitOfWork;
        private readonly ILogger _logger;
        private readonly ISerialPortController _serialPortController;

        public event EventHandler DeviceListRefresh;

        public event EventHandler<DeviceEventArgs> DeviceAdded;

        public event EventHandler<DeviceEventArgs> DeviceRemoved;

        /// <summary>
        /// Passed unchanged to each RS2CommandSender built for a newly connected port.
        /// </summary>
        private readonly int _rs2commandDelay = 50;

        private readonly ISyncController _syncController;
            
        public DevicesController(
            IUnitOfWork unitOfWork,
            ILogger logger,
            ISerialPortController serialPortController,
            ISyncController syncController)
        {
            this._logger = logger;
            this._unitOfWork = unitOfWork;
            this._serialPortController = serialPortController;
            this._syncController = syncController;

            this._serialPortController.OnPortConnected += this.OnPortAdded;
            
            this._serialPortController.OnPortDisconnected += this.OnPortRemoved;
            
            // Seeded through Add, which would throw if two of the stub ids were the same.
            this._devices = new Dictionary<DeviceId, IDevice>();
            this.MakeOldDeviceGroup(DeviceId.OldSunNuclearStub);
            this.MakeOldDeviceGroup(DeviceId.OldRS300Stub);
            this.MakeOldDeviceGroup(DeviceId.OldRS800Stub);
        }

        private void OnPortRemoved(object sender, SerialPortControllerEventArgs e)
        {
            // Scans only RS2ComActiveDevice entries and matches them by port name. DeviceRemoved
            // fires while the device is still registered; then the device is removed and disposed.
            // The break is required, because advancing the enumeration over the values after
            // removing from the dictionary would throw InvalidOperationException.
            foreach (var device in this._devices.Values.Where(d => d is RS2ComActiveDevice))
            {
                var rs2ComActiveDevice = device as RS2ComActiveDevice;
                if (rs2ComActiveDevice.Port.PortName.Equals(e.PortName))
                {
                    this.DeviceRemoved?.Invoke(this, new DeviceEventArgs(device.Id));
                    this._devices.Remove(device.Id);
                    rs2ComActiveDevice.Dispose();
                    break;
                }
            }
        }

        private void OnPortAdded(object sender, SerialPortControllerEventArgs e)
        {
            // Ports of any other type add nothing and raise no event.
            if (e.SerialPortType == SerialPortType.BelnoDor)
            {
                var port = this._serialPortController.GetPortByName(e.PortName);
                var commandSender = new RS2CommandSender(port, this._logger, this._rs2commandDelay);
                // The device starts from placeholder info whose id pairs UnknownCom with the port
                // name and which already reports Handshaked.
                var device = new RS2ComActiveDevice(
                    port,
                    this.GetUnknownRsDevice(e.PortName),
                    new BelnodorRS2ProtocolFactory(),
                    this._syncController,
                    this._logger,
                    commandSender);

                // Indexer assignment replaces any entry already stored under this id instead of
                // throwing.
                this._devices[device.Id] = device;

                this.DeviceAdded?.Invoke(this, new DeviceEventArgs(device.Id));
            }
        }

        private IDevice GetUnknownRsDevice(string port)
        {
            var id = new DeviceId(DeviceType.UnknownCom, port);
            var device = new PseudoDeviceInfo(id);
            device.Handshaked = true;
            return device;
        }

        /// <summary>
        /// Same lookup as GetDevice: returns the registered device or null and connects nothing.
        /// </summary>
        public IDevice EnsureConnected(DeviceId device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            IDevice existedDevice;
            if (this._devices.TryGetValue(device, out existedDevice))
            {
                return existedDevice;
            }

            return null;
        }

        public IDevice GetDevice(DeviceId device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            IDevice existedDevice;
            if (this._devices.TryGetValue(device, out existedDevice))
            {
                return existedDevice;
            }

            return null;
        }

        /// <summary>
        /// Returns null both for an unknown id and for a registered entry that is not an
        /// IActiveDeviceController, such as the placeholder stubs.
        /// </summary>
        public IActiveDeviceController GetActiveDevice(DeviceId deviceId)
        {
            IDevice device;
            if (this._devices.TryGetValue(deviceId, out device))
            {
                return device as IActiveDeviceController;
            }

            return null;
        }

        /// <summary>
        /// Moves the existing object to the new key without changing the object itself; does
        /// nothing when unknown is not registered.
        /// </summary>
        public void ReplaceUnkownDevice(DeviceId unknown, DeviceId connectedDeviceId)
        {
            IDevice unknownDevice;
            if (this._devices.TryGetValue(unknown, out unknownDevice))
            {
                this._devices.Remove(unknown);
                this._devices[connectedDeviceId] = unknownDevice;
            }
        }

        /// <summary>
        /// Disconnect from target device
        /// </summary>
        public void Disconnect(DeviceId device)
        {
            // Mocks are marked disconnected directly and other active controllers are asked to
            // disconnect. Plain info entries and unknown ids are left alone.
            IDevice currentDevice;
            if (this._devices.TryGetValue(device, out currentDevice))
            {
                MockActiveDevice mock = currentDevice as MockActiveDevice;
                if (mock != null)
                {
                    mock.IsConnected = false;
                }
                else if (currentDevice is IActiveDeviceController)
                {
                    (currentDevice as IActiveDeviceController)?.Disconnect();
                }
            }
        }

        /// <summary>
        /// Opens and closes the port once, only to prove it is available. The returned
        /// ComPassiveDevice gets the closed port and reopens it for each download. If opening
        /// fails, the cause is logged and an ArgumentException naming the port is thrown.
        /// </summary>
        public IPassiveDeviceController OpenPassiveDevice(
            string comPort,
            SerialPortParameters prm)
        {
            const string source = "OpenPassiveDevice";

            var port = new SerialPort()
                           {
                               PortName = comPort,
                               BaudRate = prm.BaudRate,
                               DataBits = prm.DataBits,
                               Parity = prm.Parity,
                               StopBits = prm.StopBits,
                               RtsEnable = prm.RtsEnable,
                               ReadTimeout = 1000,
                               Handshake = prm.Handshake
                           };
            Debug.WriteLine($"{source}: Trying to open {comPort}, timeout {port.ReadTimeout}ms");
            try
            {
                try
                {
                    port.Open();
                }
                catch (Exception e)
                {
                    this._logger.LogException(Subsystem.Other, e);
                    Debug.WriteLine(source + ": Port " + comPort + " is unavailable!");
                    Debug.WriteLine($"{source}: {e}");
                    throw new ArgumentException("Port " + comPort + " is unavailable! Please ensure device is connected or try other port.");
                }
            }
            finally
            {
                // Runs whether or not Open succeeded, so the probe never leaves the port open.
                if (port.IsOpen)
                {
                    port.Close();
                }
            }

            Debug.WriteLine(source + ": Port " + comPort + " is availaible!");
            return new ComPassiveDevice(port);
        }

        /// <summary>
        /// Registers the given device only when its id is free. Either way the argument itself is
        /// returned, cast to IActiveDeviceController, even if another object already holds that id.
        /// </summary>
        public IActiveDeviceController OpenActiveDevice(IDevice activeDevice)
        {
            IDevice device;

            if (!this._devices.TryGetValue(activeDevice.Id, out device))
            {
                this._devices[activeDevice.Id] = activeDevice;
            }

            return activeDevice as IActiveDeviceController;
        }

        public IEnumerable<DeviceId> ListDevices()
        {
            // Returns the dictionary's live key collection rather than a copy, so it follows later
            // additions and removals.
            return this._devices.Keys;
        }

        private void MakeOldDeviceGroup(DeviceId deviceId)
        {
            this._devices.Add(
                deviceId,
                new PseudoDeviceInfo(deviceId));
        }

        /// <summary>
        /// Wraps fresh placeholder info for the id in a DisconnectedActiveDevice, which refuses to
        /// connect.
        /// </summary>
        private IDevice MakeDisconnectedStubOfActiveDevice(DeviceId deviceId, int cnt)
        {
            var deviceInfo = new PseudoDeviceInfo(deviceId);
            return new DisconnectedActiveDevice(deviceInfo);
        }
    }
}
