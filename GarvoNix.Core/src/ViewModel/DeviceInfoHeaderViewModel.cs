using System.Linq;
using System.Windows.Input;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.DataLayer;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The header of a device's pages: which monitor it is and its state as last read, with the
    /// way to its information and, for RS2-family monitors, its settings.
    /// </summary>
    public class DeviceInfoHeaderViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly ITestController _testController;
        private readonly IDevicesController _devicesController;
        private DeviceId _deviceId;
        private IDevice _device;
        private bool _displaySettingsButton = true;
        private int _openTestsCount;
        private ICommand _settingsCommand;
        private ICommand _infoCommand;

        public DeviceInfoHeaderViewModel(INavigationService navigationService, ITestController testController,
            IDevicesController devicesController)
        {
            _navigationService = navigationService;
            _testController = testController;
            _devicesController = devicesController;
        }

        /// <summary>
        /// Whether the page shows the button to the device settings (the settings pages hide it).
        /// </summary>
        public bool DisplaySettingsButton
        {
            get { return _displaySettingsButton; }
            set
            {
                if (value == _displaySettingsButton) return;
                _displaySettingsButton = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsSettingsButtonVisible));
            }
        }

        public bool IsSettingsButtonVisible => DisplaySettingsButton && IsActive;

        public DeviceId DeviceId => _deviceId;

        public bool HasDevice => _deviceId != null;

        public string DeviceName => _deviceId?.Type.ToDisplayName();

        public string SerialNumber => _deviceId?.Serial;

        /// <summary>
        /// An RS2-family monitor, which the program talks to.
        /// </summary>
        public bool IsActive => _deviceId?.IsActive ?? false;

        public bool IsConnected => (_device as IActiveDeviceController)?.IsConnected ?? false;

        public int BatteryLevel => _device?.BatteryLevel ?? 0;

        public bool IsBatteryCharging => _device?.IsBatteryCharing ?? false;

        public int HoursRecorded => _device?.HoursRecorded ?? 0;

        public bool TestInProgress => _device?.TestInProgress ?? false;

        public int QCCounter => _device?.QCCounter ?? 0;

        public bool RedIndicator => _device?.Indicators.Red ?? false;

        public bool GreenIndicator => _device?.Indicators.Green ?? false;

        /// <summary>
        /// Tests of this monitor kept on this computer and not yet completed.
        /// </summary>
        public int OpenTestsCount
        {
            get { return _openTestsCount; }
            private set
            {
                if (value == _openTestsCount) return;
                _openTestsCount = value;
                OnPropertyChanged();
            }
        }

        public ICommand SettingsCommand => _settingsCommand ?? (_settingsCommand = new RelayCommand(
            o => _navigationService.NavigateTo(Pages.DeviceSettings, _deviceId),
            o => IsSettingsButtonVisible && IsConnected));

        public ICommand InfoCommand => _infoCommand ?? (_infoCommand = new RelayCommand(
            o => _navigationService.NavigateTo(Pages.DeviceInfo, _deviceId),
            o => _deviceId != null));

        /// <summary>
        /// Shows the given monitor, or none.
        /// </summary>
        public void OnActivate(DeviceId deviceId)
        {
            _deviceId = deviceId;
            _device = deviceId == null ? null : _devicesController.GetDevice(deviceId);
            OpenTestsCount = deviceId == null ? 0 : _testController.OpenedTests(deviceId)?.Count() ?? 0;
            // every other property is read from the device
            OnPropertyChanged(string.Empty);
        }
    }
}
