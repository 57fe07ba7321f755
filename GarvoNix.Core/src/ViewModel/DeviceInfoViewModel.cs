/*
 * Shows the serial number and a known-device flag for a device chosen by navigation, and passes
 * that device on to a header view model. In design mode the constructor only sets sample values
 * and builds no header. Otherwise it creates the header with its settings button hidden and starts
 * in the unknown-device state. Each activation casts its parameter to DeviceId, so a parameter of
 * any other type is handled like null.
 */
using System.Diagnostics;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;

namespace GarvoNix.Core.ViewModel
{
    public class DeviceInfoViewModel : ViewModelBase, INavigable
    {
        #region Fields

        private readonly ITestController _testController;
        private readonly IDevicesController _devicesController;
        private bool _isKnownDevice;

        private string _serialNumber;

        public DeviceInfoHeaderViewModel HeaderViewModel { get; }

        #endregion

        public DeviceInfoViewModel(ITestController testController, INavigationService navigationService,
            IDevicesController devicesController)
        {
            // This branch assigns no controllers and no HeaderViewModel.
            if (IsInDesignModeStatic)
            {
                SerialNumber = "02443";
                IsKnownDevice = true;
            }
            else
            {
                _devicesController = devicesController;
                _testController = testController;
                HeaderViewModel = new DeviceInfoHeaderViewModel(navigationService, _testController, _devicesController)
                {
                    DisplaySettingsButton = false
                };
                // Runs after HeaderViewModel is built, because PopulateDevice calls into it.
                PopulateDevice(null);
            }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                // Skipping equal values means no PropertyChanged event is raised when nothing
                // changes.
                if (value == _serialNumber) return;
                _serialNumber = value;
                OnPropertyChanged();
            }
        }

        public bool IsKnownDevice
        {
            get { return _isKnownDevice; }
            set
            {
                if (value == _isKnownDevice) return;
                _isKnownDevice = value;
                OnPropertyChanged();
            }
        }

        #region Navigation

        public void OnActivate(object param)
        {
            var deviceId = param as DeviceId;
            Debug.WriteLine($"Activating {nameof(DeviceInfoViewModel)} for device: {deviceId}");
            PopulateDevice(deviceId);
        }

        public void OnDeactivate(object param)
        {
            Debug.WriteLine("Deactivating DeviceInfoViewModel");
        }

        /// <summary>
        /// Follows SerialNumber, so it stays empty until a non-null device is activated.
        /// </summary>
        public string NavigableName => SerialNumber;

        #endregion

        private void PopulateDevice(DeviceId device)
        {
            if (device != null)
            {
                IsKnownDevice = true;
                SerialNumber = device.Serial;
            }
            else
            {
                IsKnownDevice = false;
                SerialNumber = "";
            }
            // The header receives the same device, null included.
            HeaderViewModel.OnActivate(device);
        }
    }
}
