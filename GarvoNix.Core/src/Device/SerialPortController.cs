/*
 * Tracks serial ports on Windows by polling the system's port names once a second and raising
 * connect and disconnect events for ports that appear or vanish between polls. Each tick compares
 * the current names with the previous snapshot held in lastList. For each new port it queries WMI
 * Win32_PnPEntity for the port's PnP device id and class GUID, then classifies the port as a
 * BelnoDor or a plain COM port. ListPorts and GetPortByName enumerate ports and build a configured
 * SerialPort on demand, and both use the same WMI caption lookup for port descriptions.
 */
namespace GarvoNix.Core.Device
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO.Ports;
    using System.Linq;
    using System.Management;
    using Spruce.BusinessLayer.Interfaces;
    using Spruce.BusinessLayer.Model.Device;
    using Spruce.USB;

    public class SerialPortController : ISerialPortController
    {
        private static readonly ManagementEventWatcher _usbAddWatcher;
        private static readonly ManagementEventWatcher _usbRemoveWatcher;
        private readonly ILogger _logger;
        private System.Windows.Threading.DispatcherTimer _timer;
        private ICommonAppSettings _commonAppSettings;

        /// <summary>
        /// Holds the port names seen at the previous tick. It starts empty, so the first tick
        /// reports every present port as connected.
        /// </summary>
        private string[] lastList = new string[0];
        private IDictionary<string, SerialPort> _ports = new ConcurrentDictionary<string, SerialPort>();

        static SerialPortController()
        {
        }

        public static void USBAdded(object sender, EventArgs e)
        {
            Debug.WriteLine("A USB device inserted");
        }
        public static void USBRemoved(object sender, EventArgs e)
        {
            Debug.WriteLine("A USB device removed");
        }

        private static ManagementEventWatcher USBWatcherSetUp(string eventType)
        {
            var scope = new ManagementScope("root\\CIMV2");
            scope.Options.EnablePrivileges = true;
            var query = new WqlEventQuery();
            query.EventClassName = eventType;
            query.WithinInterval = new TimeSpan(0, 0, 2);
            query.Condition = "TargetInstance ISA 'Win32_DeviceChangeEvent'";

            return new ManagementEventWatcher(scope, query);
        }

        public SerialPortController(ILogger logger, ICommonAppSettings commonAppSettings)
        {
            _commonAppSettings = commonAppSettings;
            _logger = logger;

            // The timer is bound to the dispatcher of the constructing thread, so ticks only fire
            // while that thread runs a dispatcher loop. They run on that thread at background
            // priority, once per second.
            _timer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Background, System.Windows.Threading.Dispatcher.CurrentDispatcher);
            _timer.Interval = new TimeSpan(0, 0, 1);
            _timer.Tick += new EventHandler(Timer_Tick);
            _timer.IsEnabled = true;
            _timer.Start();
        }

        /// <summary>
        /// Looks in the _ports dictionary first. Otherwise it matches the name case-insensitively
        /// against ListPorts, which also includes COM1 to COM4 even when the system does not report
        /// them.
        /// </summary>
        public SerialPort GetPortByName(string name)
        {
            SerialPort res;
            if (_ports.TryGetValue(name, out res)) return res;

            foreach (var portInfo in ListPorts())
            {
                if (portInfo.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Returns a new SerialPort set to 115200 baud, 8 data bits, no parity and one
                    // stop bit, with RTS on and no handshake. The port is not opened here.
                    var port = new SerialPort
                    {
                        PortName = portInfo.Name,
                        BaudRate = 115200,
                        DataBits = 8,
                        StopBits = StopBits.One,
                        Parity = Parity.None,
                        RtsEnable = true,
                        Handshake = Handshake.None
                    };

                    return port;
                }
            }

            return null;
        }

        void Timer_Tick(object sender, EventArgs e)
        {
            // Disabling the timer while the comparison runs and re-enabling it at the end means
            // the next tick is scheduled a full interval after this one finishes.
            _timer.IsEnabled = false;
            var _currentList = lastList.ToList();
            var _newList = SerialPort.GetPortNames();
            // Example: lastList {COM3, COM5} and current names {COM5, COM7} give the common set
            // {COM5}. COM3 is then reported as disconnected and COM7 as connected.
            var _commonList = _currentList.Intersect(_newList).ToList();

            foreach (var portName in _currentList.Except(_commonList).ToList())
            {
                try
                {
                    // Disconnect events always carry SerialPortType.Unknown, because no device
                    // lookup is done for a port that has gone. An exception thrown by a handler is
                    // logged and the loop continues with the next port.
                    OnPortDisconnected?.Invoke(this, new SerialPortControllerEventArgs(portName, SerialPortType.Unknown));
                    _logger.Log(LogLevel.Important, Subsystem.PeripheralDevice, $"The device has been removed. Port: {portName}.");
                }
                catch (Exception exc) { _logger.LogException(Subsystem.Logger, exc); }

            }

            foreach (var portName in _newList.Except(_commonList).ToList())
            {
                _logger.Trace(Subsystem.PeripheralDevice, $@"Try to add com port: {portName}");
                string deviceGuid;
                // Returns empty strings if no PnP entry matches the port and null if the WMI query
                // throws. Both values are passed as they are to the USB product check.
                var pnpDevId = GetPortPNPDeviceId(portName, out deviceGuid);

                _logger.Trace(Subsystem.PeripheralDevice, $@"PnP devicdId:{pnpDevId}  DeviceGuid: {deviceGuid}");

                this.RetrievePortDescription(portName);
                bool isBelnoDorUsbDevice = USBProductChecker.IsBelnoDor2UsbDevice(pnpDevId, deviceGuid);
                _logger.Trace(Subsystem.PeripheralDevice, $"Usb checker return {isBelnoDorUsbDevice}");
                // When detection is disabled in settings, every new port is reported as BelnoDor,
                // whatever the checker returned.
                if (!_commonAppSettings.IsBelnoDorDeviceDetectionEnabled) 
                {
                    _logger.Trace(Subsystem.PeripheralDevice, "Belnodor device identification feature is disabled.");
                    isBelnoDorUsbDevice = true;
                }
                try
                {
                    OnPortConnected?.Invoke(this, new SerialPortControllerEventArgs(portName, isBelnoDorUsbDevice ? SerialPortType.BelnoDor : SerialPortType.COM));
                    _logger.Log(LogLevel.Important, Subsystem.PeripheralDevice, $"The device has been added. Port: {portName}. Belnodor Alpha device: {isBelnoDorUsbDevice}");
                }
                catch (Exception exc) { _logger.LogException(Subsystem.Logger, exc); }
            }

            // The snapshot is replaced only after both loops finish, so the next tick compares
            // against the full current list.
            lastList = _newList;
            _timer.IsEnabled = true;
        }

        public event EventHandler<SerialPortControllerEventArgs> OnPortConnected;

        public event EventHandler<SerialPortControllerEventArgs> OnPortDisconnected;

        /// <summary>
        /// Builds the union of COM1 to COM4 and the system-reported names, with duplicates removed
        /// by the HashSet. Example: if the system reports COM3 and COM9, the list holds COM1, COM2,
        /// COM3, COM4 and COM9. Only COM3 and COM9 are marked Available and given a WMI
        /// description.
        /// </summary>
        public IEnumerable<SerialPortInfo> ListPorts()
        {
            var list = new List<SerialPortInfo>();

            string[] staticPorts = { "COM1", "COM2", "COM3", "COM4" };
            var platformPorts = SerialPort.GetPortNames();
            var aggregatedPorts = staticPorts.Concat(platformPorts);

            var ports = new HashSet<string>(aggregatedPorts);

            foreach (string port in ports)
            {
                bool isAvailable = platformPorts.Contains(port);

                var si = new SerialPortInfo()
                {
                    Name = port,
                    Description = isAvailable ? RetrievePortDescription(port) : null,
                    Available = isAvailable
                };

                list.Add(si);
            }

            return list;
        }

        /// <summary>
        /// Selects PnP entities whose caption contains "(COM". It takes the first one whose caption
        /// contains "(" + portName + ")", and the closing parenthesis keeps COM1 from matching an
        /// entry for COM10.
        /// </summary>
        private string GetPortPNPDeviceId(string portName, out string deviceGuid)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE Caption like '%(COM%'"))
                {
                    string deviceId = string.Empty;
                    string classGuid = string.Empty;
                    var res = searcher.Get().Cast<ManagementBaseObject>().ToList();
                    var device = res.FirstOrDefault(p => p["Caption"].ToString().Contains("(" + portName + ")"));
                    if (device != null)
                    {
                        _logger.Trace(Subsystem.PeripheralDevice, "Device is found in PnP registry");
                        deviceId = device["PNPDeviceId"].ToString();
                        classGuid = device["ClassGuid"].ToString();
                    }

                    // When no entity matches, both results stay empty strings rather than null.
                    deviceGuid = classGuid;
                    return deviceId;
                }
            }
            catch (Exception e)
            {
                _logger.LogException(Subsystem.Application, e);
                // A WMI failure is logged and both results become null, so callers must handle
                // null as well as an empty string.
                deviceGuid = null;
                return null;
            }
        }

        /// <summary>
        /// Returns the full caption of the first PnP entity whose caption contains "(" + portName +
        /// ")", or null when none matches. If the query returns no entries, indexing the first
        /// entry throws, the exception is logged, and the method returns null.
        /// </summary>
        private string RetrievePortDescription(string portName)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE Caption like '%(COM%'"))
                {
                    var entries = searcher.Get().Cast<ManagementBaseObject>().ToList();
                    // Writes the qualifier, property and system property names of the first entity
                    // to the console, including each element of any string-array property. These
                    // writes do not affect the returned value.
                    int countQual = entries[0].Qualifiers.Count;
                    int countProp = entries[0].Properties.Count;
                    int countSyst = entries[0].SystemProperties.Count;
                    Console.WriteLine("qui");
                    foreach (QualifierData q in entries[0].Qualifiers)
                    {
                        Console.WriteLine(q.Name);
                    }
                    Console.WriteLine("pro");
                    foreach (PropertyData p in entries[0].Properties)
                    {
                        Console.WriteLine(p.Name + " " + p.Value);
                        if (p.Value is string[])
                        {
                            var arr = p.Value as string[];
                            foreach (var s in arr)
                            {
                                Console.WriteLine(s);
                            }
                        }
                    }
                    Console.WriteLine("sys");
                    foreach (PropertyData p in entries[0].SystemProperties)
                    {
                        Console.WriteLine(p.Name);
                    }

                    // Runs the WMI query a second time to read only the Caption of each entity. A
                    // Caption that is null would make ToString throw, and the catch below would
                    // then return null.
                    var query = from p in searcher.Get().Cast<ManagementBaseObject>().ToList()
                                select p["Caption"].ToString();

                    return query.FirstOrDefault(s => s.Contains("(" + portName + ")"));
                }
            }
            catch (Exception e)
            {
                _logger.LogException(Subsystem.Application, e);
                return null;
            }
        }
    }
}
