using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using Spruce.BusinessLayer.Interfaces;
using Spruce.BusinessLayer.Model.Device;

namespace GarvoNix.Tests.ViewModels
{
    /// <summary>
    /// The computer's serial ports as the tests plug and unplug them (the program watches Windows'
    /// device events for that).
    /// </summary>
    internal class SerialPorts : ISerialPortController
    {
        public event EventHandler<SerialPortControllerEventArgs> OnPortConnected;

        public event EventHandler<SerialPortControllerEventArgs> OnPortDisconnected;

        public SerialPort GetPortByName(string name) => new SerialPort(name);

        public IEnumerable<SerialPortInfo> ListPorts() => Enumerable.Empty<SerialPortInfo>();

        public void Plug(string name) =>
            OnPortConnected?.Invoke(this, new SerialPortControllerEventArgs(name, SerialPortType.BelnoDor));

        public void Unplug(string name) =>
            OnPortDisconnected?.Invoke(this, new SerialPortControllerEventArgs(name, SerialPortType.Unknown));
    }
}
