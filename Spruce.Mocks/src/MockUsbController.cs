/*
 * Simulates one USB monitor that keeps appearing and disappearing on WPF dispatcher timers,
 * raising the connect and disconnect events a real controller would. The connect tick adds the
 * device and arms the disconnect timer. The disconnect tick removes it and rearms the connect
 * timer, so the two alternate for as long as disconnecting is allowed. Both timers run on the
 * dispatcher of the thread that builds the object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Spruce.BusinessLayer.Interfaces;
using GarvoNix.BusinessLayer.Interfaces;

namespace Spruce.Mocks
{
	public class MockUsbController : IUsbController
	{
		#region constructors
		/// <summary>
		/// Intervals are read from the settings in minutes. With no settings, the device connects
		/// with a zero interval and disconnects after 60 minutes.
		/// </summary>
		public MockUsbController(ICommonAppSettings appSettings) : this("BELNODOR", "RS2",
			TimeSpan.FromMinutes(appSettings?.MockDeviceConnectInterval ?? 0), 
			TimeSpan.FromMinutes(appSettings?.MockDeviceDisconnectInterval ?? 60))
		{
		}

		/// <param name="vid">vendorId</param>
		/// <param name="pid">productId</param>
		/// <param name="connectPeriod">time to connect after disconnect. 
		/// If 0 then start immediately. If less then 0 - do not start connect timer</param>
		/// <param name="disconnectPeriod">time to disconnect after connect. If 0 then do not disconnect</param>
		private MockUsbController(string vid, string pid, TimeSpan connectPeriod, TimeSpan disconnectPeriod)
		{
			// A zero disconnect period leaves the device connected for good after its first
			// connect.
			_canDisconnect = disconnectPeriod.TotalSeconds > 0;

			_VID = vid;
			_PID = pid;
			_connectedDevices = new List<HIDDevice>();
			// Built disabled; only OnConnectTimer starts it.
			_disconnectTimer = new DispatcherTimer(_canDisconnect ? disconnectPeriod : TimeSpan.Zero, DispatcherPriority.Normal,
				OnDisconnectTimer, Dispatcher.CurrentDispatcher) {IsEnabled = false};
			_connectTimer = new DispatcherTimer(connectPeriod < TimeSpan.Zero ? TimeSpan.Zero : connectPeriod, DispatcherPriority.Normal,
				OnConnectTimer, Dispatcher.CurrentDispatcher);

			// Any period above -1 second, zero included, starts the connect timer here. A period
			// of -1 second or less leaves the timer disabled, and the device never connects.
			if (connectPeriod.TotalSeconds > -1)
				_connectTimer.Start();
			else if (connectPeriod.TotalSeconds == 0)
				OnConnectTimer(_connectTimer, EventArgs.Empty);
			else
				_connectTimer.IsEnabled = false;

		}
		#endregion

		#region members
		private readonly bool _canDisconnect = true;
		private readonly DispatcherTimer _connectTimer;
		private DispatcherTimer _disconnectTimer;
		readonly string _VID, _PID;
		readonly List<HIDDevice> _connectedDevices;

		#endregion

		#region events handlers
		private void OnConnectTimer(object sender, EventArgs e)
		{
			// Each tick builds a fresh HIDDevice with the same ids and path, so list membership
			// depends on HIDDevice's equality.
			var hidDevice = new HIDDevice { PID = this._PID, VID = this._VID, Path = "usb://" + this._VID + ":" + this._PID };
			if (!_connectedDevices.Contains(hidDevice))
			{
				this._connectedDevices.Add(hidDevice);
			}
			// The connect timer is stopped so it cannot tick again while the device is meant to be
			// connected.
			this._connectTimer.IsEnabled = false;
			UsbDeviceConnected?.Invoke(this, new UsbConnectionEventArgs(hidDevice));
			if (_canDisconnect)
			{
				this._disconnectTimer.IsEnabled = true;
				this._disconnectTimer.Start();
			}
		}

		private void OnDisconnectTimer(object sender, EventArgs e)
		{
			var hidDevice = new HIDDevice { PID = this._PID, VID = this._VID, Path = "usb://" + this._VID + ":" + this._PID };
			if (_connectedDevices.Contains(hidDevice))
			{
				this._connectedDevices.Remove(hidDevice);
			}
			this._disconnectTimer.IsEnabled = false;
			// The event is raised even when the device was not in the list.
			UsbDeviceDisconnected?.Invoke(this, new UsbConnectionEventArgs(hidDevice));
			this._connectTimer.IsEnabled = true;
			this._connectTimer.Start();
		}
		#endregion

		#region IUsbController
		public event EventHandler<UsbConnectionEventArgs> UsbDeviceConnected;

		public event EventHandler<UsbConnectionEventArgs> UsbDeviceDisconnected;

		/// <summary>
		/// Returns the live list itself, so callers see later connects and disconnects.
		/// </summary>
		public IEnumerable<HIDDevice> ConnectedDevices
		{
			get { return this._connectedDevices; }
		}
		#endregion
	}
}
