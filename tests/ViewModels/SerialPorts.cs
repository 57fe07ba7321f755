/*
 * Keeps the names of plugged ports in a list and raises the connect or disconnect event as tests
 * call Plug and Unplug. ListPorts reports the current names as available ports.
 */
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

        /// <summary>
        /// Returns a new SerialPort for any name, plugged or not.
        /// </summary>
        public SerialPort GetPortByName(string name) => new SerialPort(name);

        private readonly List<string> _plugged = new List<string>();

        /// <summary>
        /// ToList takes a snapshot, so later Plug or Unplug calls do not change a list already
        /// handed out.
        /// </summary>
        public IEnumerable<SerialPortInfo> ListPorts() => _plugged.Select(name => new SerialPortInfo { Name = name, Available = true }).ToList();

        /// <summary>
        /// Adding a name twice lists it twice.
        /// </summary>
        public void Plug(string name, SerialPortType type = SerialPortType.BelnoDor)
        {
            _plugged.Add(name);
            OnPortConnected?.Invoke(this, new SerialPortControllerEventArgs(name, type));
        }

        public void Unplug(string name)
        {
            // Removes only the first matching name, and the event reports the type as Unknown
            // whatever type was plugged.
            _plugged.Remove(name);
            OnPortDisconnected?.Invoke(this, new SerialPortControllerEventArgs(name, SerialPortType.Unknown));
        }
    }
}
