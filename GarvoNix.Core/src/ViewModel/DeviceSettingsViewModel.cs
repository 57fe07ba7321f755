/*
 * Shows the serial number, clock and QC counter of one device, and offers commands to cancel and
 * to reset the QC counter. OnActivate receives a DeviceId as its parameter and passes it to
 * PopulateDevice, which either fills the fields from the devices controller or clears them.
 * PopulateDevice then raises change notifications and forwards the same device to the header view
 * model. The reset command holds on to the active device controller that was open when the page
 * was filled.
 */
using System.Diagnostics;
using System.Threading;
using System.Windows.Input;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using GarvoNix.Core.ViewModel.Utils;

namespace GarvoNix.Core.ViewModel
{
    public class DeviceSettingsViewModel : ViewModelBase , INavigable
    {
        private readonly ITestController _testController;
        public DeviceInfoHeaderViewModel HeaderViewModel { get; }

        private bool _isKnownDevice;
        private string _serialNumber;
        private readonly IDevicesController _devicesController;
        private DeviceId _deviceId;
        private readonly INavigationService _navigationService;

        public DeviceSettingsViewModel(ITestController testController, INavigationService navigationService,IDevicesController devicesController)
        {
            _devicesController = devicesController;
            // In design mode the fields get sample values, and neither the controllers nor the
            // header are set up.
            if (IsInDesignModeStatic)
            {
                SerialNumber = "02443";
                IsKnownDevice = true;
            }
            else
            {
                _testController = testController;
                HeaderViewModel = new DeviceInfoHeaderViewModel(navigationService, testController,devicesController)
                    {DisplaySettingsButton = false};
                // The page starts out cleared. HeaderViewModel must already exist at this point
                // because PopulateDevice ends by calling its OnActivate.
                PopulateDevice(null);

            }

            _navigationService = navigationService;
        }

        /// <summary>
        /// _navigationService is read only when the command runs, so it being assigned after
        /// PopulateDevice does no harm.
        /// </summary>
        public ICommand CancelCommand => new RelayCommand(o => _navigationService.Back());

        #region Settings
        /// <summary>
        /// Replaced on each population, and null when there is no device.
        /// </summary>
        public ICommand ResetCounterCommand { get; set; }
        #endregion

        #region Device Info
        public string SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                if (value == _serialNumber) return;
                _serialNumber = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// These three properties raise no notifications of their own, so PopulateDevice raises
        /// them explicitly after changing them.
        /// </summary>
        public string DeviceDate { get; set; }
        public string DeviceTime { get; set; }
        public int TestSinceLastQC { get; set; }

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
        #endregion
        
        public void OnActivate(object param)
        {
            // A parameter that is not a DeviceId becomes null, and the page is cleared.
            _deviceId = param as DeviceId;
            Debug.WriteLine($"Activating {nameof(DeviceInfoViewModel)} for device: {_deviceId}");
            PopulateDevice(_deviceId);
        }

        public void OnDeactivate(object param)
        {
            Debug.WriteLine($"Deactivating {nameof(DeviceInfoViewModel)}");
          
        }

        public string NavigableName => Properties.Resources.DeviceSettings;

        private void PopulateDevice(DeviceId device)
        {
            if (device != null)
            {
                var dev = _devicesController.GetDevice(device);
                IsKnownDevice = true;
                SerialNumber = dev.Id.Serial;
                // Converts the device's UTC clock to display time. The date uses the full month
                // name, a two-digit day and a four-digit year, and the time uses the 24-hour
                // clock.
                var dt = TimeUtils.UtcTimeToDisplayTime(dev.DeviceUtcDateTime);
                DeviceDate = dt.ToString(@"MMMM dd, yyyy");
                DeviceTime = dt.ToString(@"HH:mm");
                TestSinceLastQC = dev.QCCounter;

                // Opened once per population and captured by the command, so a reset goes to the
                // device that was shown when the page was filled.
                var deviceController = _devicesController.OpenActiveDevice(dev); 
                ResetCounterCommand = AsyncCommand.Create(async ( CancellationToken token) =>
                {
                    await deviceController.ResetQC();
                    // The counter is set to zero only after ResetQC completes. If ResetQC throws,
                    // the counter is left as it was.
                    TestSinceLastQC = 0;
                    OnPropertyChanged(nameof(TestSinceLastQC));
                });
            }
            else
            {
                
                IsKnownDevice = false;
                SerialNumber = null;
                DeviceDate = null;
                DeviceTime = null;
                TestSinceLastQC = 0;
                ResetCounterCommand = null;
            }
            // Raised in both branches so that bindings pick up either the filled values or the
            // cleared ones.
            OnPropertyChanged(nameof(DeviceDate));
            OnPropertyChanged(nameof(DeviceTime));
            OnPropertyChanged(nameof(TestSinceLastQC));
            OnPropertyChanged(nameof(ResetCounterCommand));

            HeaderViewModel.OnActivate(device);
        }
        /// <summary>
        /// True only for the device last passed to OnActivate. Because the static Equals treats two
        /// nulls as equal, a null deviceId also matches when no device has been activated.
        /// </summary>
        public override bool IsDeviceRequired(DeviceId deviceId) => Equals(_deviceId, deviceId);
    }
}
