using System;
using System.Threading.Tasks;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using GarvoNix.Core.Interfaces;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// A row of a test kept on an RS2-family monitor: the running test is downloaded, a completed
    /// one shows its results or is deleted from the monitor.
    /// </summary>
    public class ActiveTestViewModel : TestViewModel
    {
        private readonly IActiveDeviceController _activeDevice;

        public ActiveTestViewModel(IActiveDeviceController activeDevice, INavigationService navigationService,
            TestDetails details, Action<TestViewModelBase> removeCallback, IDialogService dialogService,
            ISyncController syncController)
            : base(navigationService, null, details, removeCallback, dialogService, syncController)
        {
            _activeDevice = activeDevice;
        }

        /// <summary>
        /// True for the test the monitor is running now.
        /// </summary>
        public bool IsActiveTest => _activeDevice.ActiveTest != null && Equals(_activeDevice.ActiveTest.DeviceTestId, DeviceTestId);

        protected override bool CanDownload() => IsActiveTest;

        // the results page of an RS2 test sends it to the web service
        protected override bool CanSync() => false;

        protected override bool CanDrop() => !IsActiveTest;

        protected override void Download()
        {
            _navigationService.NavigateTo(Pages.ActiveDeviceDownload,
                new ActiveDeviceDownloadParams { TestId = Id, CompleteTest = false });
        }

        protected override void ShowResults()
        {
            _navigationService.NavigateTo(Pages.ActiveDeviceResults, Details);
        }

        protected override Task DropTest()
        {
            return _activeDevice.DeleteTest(DeviceTestId);
        }
    }
}
