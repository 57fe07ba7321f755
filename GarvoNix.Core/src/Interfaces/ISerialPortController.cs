using System;
using System.Collections.Generic;
using System.IO.Ports;
using Spruce.BusinessLayer.Model.Device;

namespace Spruce.BusinessLayer.Interfaces
{
    /// <summary>
    /// The computer's serial ports, and the ports that come and go.
    /// </summary>
    public interface ISerialPortController
    {
        event EventHandler<SerialPortControllerEventArgs> OnPortConnected;

        event EventHandler<SerialPortControllerEventArgs> OnPortDisconnected;

        SerialPort GetPortByName(string name);

        IEnumerable<SerialPortInfo> ListPorts();
    }
}

namespace Spruce.BusinessLayer.Model.Device
{
    /// <summary>
    /// What is on a serial port: a BelnoDor RS2-family monitor, another device, or not yet known.
    /// </summary>
    public enum SerialPortType
    {
        Unknown,
        COM,
        BelnoDor
    }

    public class SerialPortInfo
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public bool Available { get; set; }
    }

    public class SerialPortControllerEventArgs : EventArgs
    {
        public SerialPortControllerEventArgs(string portName, SerialPortType serialPortType)
        {
            PortName = portName;
            SerialPortType = serialPortType;
        }

        public string PortName { get; }

        public SerialPortType SerialPortType { get; }
    }
}
