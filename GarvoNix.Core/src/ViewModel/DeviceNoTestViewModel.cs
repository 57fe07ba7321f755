using System.Diagnostics;
using System.Windows.Input;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.DataLayer;
using GarvoNix.Core.Interfaces;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The page of a group of passive monitors (RS300, RS800, SN1027): its open tests, waiting for
    /// the monitor's printout, and its done tests; a new test starts here.
    /// </summary>
    public class DeviceNoTestViewModel : ViewModelBase, INavigable
    {
        protected readonly INavigationService _navigationService;
        protected readonly ITestController _testController;
        private DeviceId _deviceId;
        private ICommand _newTestCommand;
        private ICommand _selectTestCommand;
        private ICommand _completedTestsCommand;

        public DeviceNoTestViewModel(INavigationService navigationService, ITestController testController,
            IDevicesController devicesController, IWebsiteApi websiteApi, IDialogService dialogService,
            ISyncController syncController, IDispatcherHelper dispatcherHelper)
        {
            _navigationService = navigationService;
            _testController = testController;
            HeaderViewModel = new DeviceInfoHeaderViewModel(navigationService, testController, devicesController);
            OpenTests = new TestListViewModel(navigationService, testController, websiteApi, dialogService,
                syncController, dispatcherHelper);
            DoneTests = new TestListViewModel(navigationService, testController, websiteApi, dialogService,
                syncController, dispatcherHelper);
        }

        public DeviceId DeviceId => _deviceId;

        public string DeviceName => _deviceId?.Type.ToDisplayName();

        public DeviceInfoHeaderViewModel HeaderViewModel { get; }

        /// <summary>
        /// Tests not completed yet.
        /// </summary>
        public TestListViewModel OpenTests { get; }

        /// <summary>
        /// Completed tests.
        /// </summary>
        public TestListViewModel DoneTests { get; }

        public ICommand NewTestCommand => _newTestCommand ?? (_newTestCommand = new RelayCommand(
            o => _navigationService.NavigateTo(Pages.EditTestDetails, EditTestDetailsNavigationInfo.NewTest(_deviceId)),
            o => _deviceId != null));

        /// <summary>
        /// Shows one test of the list; the parameter is its row.
        /// </summary>
        public ICommand SelectTestCommand => _selectTestCommand ?? (_selectTestCommand = new RelayCommand(
            o => SelectTest(o as TestViewModelBase),
            o => o is TestViewModelBase));

        /// <summary>
        /// The completed tests of this group, with their upload.
        /// </summary>
        public ICommand CompletedTestsCommand => _completedTestsCommand ?? (_completedTestsCommand = new RelayCommand(
            o => _navigationService.NavigateTo(Pages.CompletedTests, _deviceId),
            o => _deviceId != null));

        protected virtual void SelectTest(TestViewModelBase test)
        {
            _navigationService.NavigateTo(Pages.DeviceTestSelected, test.Id);
        }

        private void FillTests()
        {
            OpenTests.Inited = false;
            DoneTests.Inited = false;
            OpenTests.Tests.Clear();
            DoneTests.Tests.Clear();
            if (_deviceId != null)
            {
                foreach (var test in _testController.OpenedTests(_deviceId))
                {
                    OpenTests.Add(test);
                }

                foreach (var test in _testController.DoneTests(_deviceId))
                {
                    DoneTests.Add(test);
                }
            }

            OpenTests.Inited = true;
            DoneTests.Inited = true;
        }

        #region Navigation

        public virtual void OnActivate(object param)
        {
            // the page is opened with the group's DeviceId, or with one of its tests, whose monitor
            // belongs to the group of its type
            var testId = param as TestId;
            _deviceId = param as DeviceId ?? (testId == null ? null : new DeviceId(testId.Device.Type, string.Empty));
            Debug.WriteLine($"Activating {GetType().Name} for device: {_deviceId}");
            HeaderViewModel.OnActivate(_deviceId);
            FillTests();
            OnPropertyChanged(nameof(DeviceId));
            OnPropertyChanged(nameof(DeviceName));
        }

        public void OnDeactivate(object param)
        {
        }

        public virtual string NavigableName => _deviceId == null ? string.Empty : _deviceId.Type.GetModelName();

        #endregion
    }
}
