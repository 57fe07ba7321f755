/*
 * Drives the page of one RS2-family monitor. OnActivate looks up the monitor's controller,
 * subscribes to its three events and connects on its own when it can. Connect, the activation and
 * every device event end in FillTests, which rebuilds the active-test row and the completed list
 * from the controller's current state. When a connected monitor reports an id different from the
 * one the page was opened with, Connect swaps it in the devices controller, in this view model and
 * in the navigation parameter. IsBusy, IsConnected and ActiveTest gate the four commands, and
 * RefreshStatus makes WPF check their conditions again. Subscriptions are dropped on deactivation
 * and when the monitor is removed.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Exceptions;
using Spruce.BusinessLayer.Interfaces;
using GarvoNix.Core.Interfaces;
using GarvoNix.Core.Properties;
using GarvoNix.Core.ViewModel.Utils;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The page of an RS2-family monitor: its connection, the test it runs and the completed tests
    /// it holds.
    /// </summary>
    public class DeviceDetailsViewModel : ViewModelBase, INavigable
    {
        private readonly IDevicesController _devicesController;
        private readonly INavigationService _navigationService;
        private readonly ITestController _testController;
        private readonly ISyncController _syncController;
        private readonly IDialogService _dialogService;
        private readonly IUserSettings _userSettings;
        /// <summary>
        /// Not readonly, because OnActivate and Connect can both replace the id.
        /// </summary>
        private DeviceId _id;
        /// <summary>
        /// Null when there is no id, when the devices controller returns no active device, or after
        /// OnDeviceRemoved; members read it through null checks or behind commands that need a
        /// connection.
        /// </summary>
        private IActiveDeviceController _device;
        private ActiveTestViewModel _activeTest;
        private bool _isBusy;
        private ICommand _connectCommand;
        private ICommand _startTestCommand;
        private ICommand _stopTestCommand;
        private ICommand _downloadCommand;

        public DeviceDetailsViewModel(DeviceId id, IDevicesController devicesController,
            INavigationService navigationService, ITestController testController, ISyncController syncController,
            IDialogService dialogService, IUserSettings userSettings)
        {
            _id = id;
            _devicesController = devicesController;
            _navigationService = navigationService;
            _testController = testController;
            _syncController = syncController;
            _dialogService = dialogService;
            _userSettings = userSettings;

            HeaderViewModel = new DeviceInfoHeaderViewModel(navigationService, testController, devicesController);
            CompletedTests = new TestListViewModel(navigationService, testController, null, dialogService,
                syncController, new DispatcherHelperEx());
        }

        public DeviceId Id => _id;

        public DeviceInfoHeaderViewModel HeaderViewModel { get; }

        /// <summary>
        /// The tests the monitor has finished and still holds.
        /// </summary>
        public TestListViewModel CompletedTests { get; }

        /// <summary>
        /// The test the monitor runs now, or null.
        /// </summary>
        public ActiveTestViewModel ActiveTest
        {
            get { return _activeTest; }
            // There is no equality check, because FillTests always builds a new row. HasActiveTest
            // is derived from this value, so it is announced together with it.
            private set
            {
                _activeTest = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(HasActiveTest));
            }
        }

        public bool HasActiveTest => ActiveTest != null;

        public bool IsConnected => _device?.IsConnected ?? false;

        public DeviceStatusEnum Status => IsConnected ? DeviceStatusEnum.Connected : DeviceStatusEnum.Disconnected;

        /// <summary>
        /// True while the program talks to the monitor.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            private set
            {
                if (value == _isBusy) return;
                _isBusy = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// OnActivate also calls this command directly, so the page connects as soon as it opens.
        /// </summary>
        public ICommand ConnectCommand => _connectCommand ?? (_connectCommand = AsyncCommand.Create(
            async t => await Connect(),
            o => !IsBusy && _device != null && _device.CanConnect && !_device.IsConnected));

        /// <summary>
        /// Opens a new test's details; saving them starts the test on the monitor.
        /// </summary>
        public ICommand StartTestCommand => _startTestCommand ?? (_startTestCommand = AsyncCommand.Create(
            async t => await StartTest(),
            o => !IsBusy && IsConnected && ActiveTest == null));

        /// <summary>
        /// Stops the running test: its data is downloaded and the test completed.
        /// </summary>
        public ICommand StopTestCommand => _stopTestCommand ?? (_stopTestCommand = new RelayCommand(
            o => _navigationService.NavigateTo(Pages.ActiveDeviceDownload,
                new ActiveDeviceDownloadParams { TestId = ActiveTest.Id, CompleteTest = true }),
            o => !IsBusy && IsConnected && ActiveTest != null));

        /// <summary>
        /// Downloads the running test's data so far; the test goes on.
        /// </summary>
        public ICommand DownloadCommand => _downloadCommand ?? (_downloadCommand = new RelayCommand(
            o => _navigationService.NavigateTo(Pages.ActiveDeviceDownload,
                new ActiveDeviceDownloadParams { TestId = ActiveTest.Id, CompleteTest = false }),
            o => !IsBusy && IsConnected && ActiveTest != null));

        private async Task Connect()
        {
            // Setting IsBusy first turns every command's condition false during the connection.
            // The finally block clears it even on failure, and RefreshStatus then has the buttons
            // check their conditions again.
            IsBusy = true;
            try
            {
                var connected = await _device.Connect();

                // a monitor on a new port is known by its port until it answers with its serial
                var connectedId = _device.GetDeviceInfo().Id;
                // The id is swapped in three places so that the devices controller, this page and
                // the navigation history all name the monitor by the id it reported. The header is
                // reactivated afterwards so it reads the new id.
                if (!connectedId.Equals(_id))
                {
                    _devicesController.ReplaceUnkownDevice(_id, connectedId);
                    _id = connectedId;
                    _navigationService.UpdateCurrentViewParam(this, connectedId);
                    OnPropertyChanged(nameof(Id));
                }

                HeaderViewModel.OnActivate(_id);
                FillTests();

                // A failed connect still leaves the page refreshed from the controller's state;
                // only a successful one reads the completed tests from the monitor.
                if (connected)
                {
                    // The list shows as loading while GetCompletedTest reports progress through
                    // the list's callback. The finally block marks it loaded again even if the
                    // read throws.
                    CompletedTests.Inited = false;
                    await _device.GetCompletedTest(CancellationToken.None, CompletedTests.ProgressCallback);
                    FillTests();
                }
            }
            catch (Exception ex)
            {
                await ShowError(ex);
            }
            finally
            {
                CompletedTests.Inited = true;
                IsBusy = false;
                RefreshStatus();
            }
        }

        private async Task StartTest()
        {
            try
            {
                // The QC counter is checked before the test count. A failed check only shows a
                // warning and does not open the details. CheckCountOfTests reports too many tests
                // by throwing RS2OverlimitTestsException, whose message is shown as a warning, not
                // as an error.
                if (!_device.CheckQCCounter())
                {
                    await _dialogService.ShowMessage(Resources.QCCounterAlert, Resources.Warning);
                    return;
                }

                await _device.CheckCountOfTests(CancellationToken.None);
                _navigationService.NavigateTo(Pages.EditTestDetails, EditTestDetailsNavigationInfo.NewTest(_id));
            }
            catch (RS2OverlimitTestsException ex)
            {
                await _dialogService.ShowMessage(ex.Message, Resources.Warning);
            }
            catch (Exception ex)
            {
                await ShowError(ex);
            }
        }

        private void FillTests()
        {
            // No remove callback is passed. The row is replaced on the next FillTests instead.
            var active = _device?.ActiveTest;
            ActiveTest = active == null
                ? null
                : new ActiveTestViewModel(_device, _navigationService, active, null, _dialogService, _syncController);

            CompletedTests.Tests.Clear();
            var completed = _device?.CompletedTests;
            if (completed != null)
            {
                foreach (var test in completed)
                {
                    // Each completed row gets the device, so its commands can act on the monitor.
                    CompletedTests.AddActive(test, _device);
                }
            }

            CompletedTests.Inited = true;
        }

        private void RefreshStatus()
        {
            OnPropertyChanged(nameof(IsConnected));
            OnPropertyChanged(nameof(Status));
            // RelayCommand raises CanExecuteChanged only through RequerySuggested, so without this
            // the buttons would keep stale IsBusy and IsConnected conditions.
            CommandManager.InvalidateRequerySuggested();
        }

        private void OnActiveTestChanged(object sender, ActiveTestEventArgs e)
        {
            FillTests();
            // The header is reactivated because it shows values read from the device, such as
            // whether a test is in progress.
            HeaderViewModel.OnActivate(_id);
        }

        private void OnCompletedTestChanged(object sender, EventArgs e)
        {
            FillTests();
        }

        private void OnConnectionStatusChanged(object sender, ConnectionStatusEventArgs e)
        {
            RefreshStatus();
            HeaderViewModel.OnActivate(_id);
        }

        private async Task ShowError(Exception ex)
        {
            bool isReportNeed = await ExceptionHandlerHelper.ShowExceptionDialogIfNeed(this, _dialogService, ex);
            if (isReportNeed)
            {
                ExceptionHandlerHelper.SendReportAboutException(this, ex);
            }
        }

        #region Navigation

        public void OnActivate(object param)
        {
            // A parameter that is not a DeviceId, such as null, keeps the previous id, so the page
            // reopens on the same monitor.
            _id = param as DeviceId ?? _id;
            Debug.WriteLine($"Activating {nameof(DeviceDetailsViewModel)} for device: {_id}");

            // Unsubscribing before _device is replaced removes the handlers from the previous
            // controller, and a repeated activation does not subscribe the same handlers twice.
            Unsubscribe();
            _device = _id == null ? null : _devicesController.GetActiveDevice(_id);
            if (_device != null)
            {
                _device.OnActiveTestChanged += OnActiveTestChanged;
                _device.OnCompletedTestChanged += OnCompletedTestChanged;
                _device.OnConnectionStatusChanged += OnConnectionStatusChanged;
            }

            HeaderViewModel.OnActivate(_id);
            FillTests();
            RefreshStatus();

            // Execute does not consult CanExecute, so the connection conditions are checked here.
            if (_device != null && !_device.IsConnected && _device.CanConnect)
            {
                ConnectCommand.Execute(null);
            }
        }

        public void OnDeactivate(object param)
        {
            Unsubscribe();
        }

        private void Unsubscribe()
        {
            if (_device != null)
            {
                _device.OnActiveTestChanged -= OnActiveTestChanged;
                _device.OnCompletedTestChanged -= OnCompletedTestChanged;
                _device.OnConnectionStatusChanged -= OnConnectionStatusChanged;
            }
        }

        public string NavigableName => _id?.Serial;

        #endregion

        /// <summary>
        /// The static Equals also returns true when both ids are null.
        /// </summary>
        public override bool IsDeviceRequired(DeviceId deviceId) => Equals(_id, deviceId);

        public override void OnDeviceRemoved(DeviceId deviceId)
        {
            // Only the controller is dropped and _id is kept. With no controller, IsConnected is
            // false and ConnectCommand stays disabled.
            Unsubscribe();
            _device = null;
        }
    }
}
