/*
 * Drives the page that downloads an RS2-family monitor's running test. OnActivate takes the page
 * parameter, points the device header at the test's device and starts Download at once;
 * RetryCommand runs Download again after a failure. Download asks ITestController for the readings
 * with a fresh CancellationTokenSource and posts progress to the UI thread. It then stops the
 * monitor and saves the test as completed and unsynchronized if asked to, and finally navigates to
 * the results page. CancelCommand, leaving the page and removing the device all cancel the same
 * token source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.BusinessLayer.Model.Exceptions;
using GarvoNix.Core.Properties;
using GarvoNix.Core.ViewModel.Utils;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// Downloads the readings of the test an RS2-family monitor runs (opened with
    /// ActiveDeviceDownloadParams). When the test is to be completed, the monitor stops it after
    /// the download and the completed test is queued for upload. Then the results are shown.
    /// </summary>
    public class ActiveDeviceDownloadDataViewModel : ViewModelBase, INavigable
    {
        private readonly IDispatcherHelper _dispatcherHelper;
        private readonly ITestController _testController;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly IDevicesController _devicesController;

        private ActiveDeviceDownloadParams _params;
        /// <summary>
        /// A new source is made on each Download after the previous one is cancelled, so an earlier
        /// download still in flight is asked to stop.
        /// </summary>
        private CancellationTokenSource _cts;
        private bool _isDownloading;
        private int _progress;
        private string _message;
        private string _errorMessage;
        private ICommand _cancelCommand;
        private ICommand _retryCommand;

        public ActiveDeviceDownloadDataViewModel(IDispatcherHelper dispatcherHelper, ITestController testController,
            INavigationService navigationService, IDialogService dialogService, IDevicesController devicesController)
        {
            _dispatcherHelper = dispatcherHelper;
            _testController = testController;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _devicesController = devicesController;
            HeaderViewModel = new DeviceInfoHeaderViewModel(navigationService, testController, devicesController);
        }

        public DeviceInfoHeaderViewModel HeaderViewModel { get; }

        /// <summary>
        /// This is null when the page was opened with anything other than
        /// ActiveDeviceDownloadParams; that disables RetryCommand and makes Download return at
        /// once.
        /// </summary>
        public TestId TestId => _params?.TestId;

        /// <summary>
        /// Whether the test is stopped and completed after the download.
        /// </summary>
        public bool CompleteTest => _params?.CompleteTest ?? false;

        public bool IsDownloading
        {
            get { return _isDownloading; }
            private set
            {
                if (value == _isDownloading) return;
                _isDownloading = value;
                OnPropertyChanged();
            }
        }

        public int Progress
        {
            get { return _progress; }
            private set
            {
                if (value == _progress) return;
                _progress = value;
                OnPropertyChanged();
            }
        }

        public string Message
        {
            get { return _message; }
            private set
            {
                if (value == _message) return;
                _message = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// What went wrong talking to the monitor, or null.
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            private set
            {
                if (value == _errorMessage) return;
                _errorMessage = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(ErrorOccurs));
            }
        }

        public bool ErrorOccurs => ErrorMessage != null;

        /// <summary>
        /// Cancels the download and goes back at once, without waiting for the download to end.
        /// </summary>
        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(o =>
        {
            _cts?.Cancel();
            _navigationService.Back();
        }));

        /// <summary>
        /// The command can run only while no download is in progress and there is a test to
        /// download.
        /// </summary>
        public ICommand RetryCommand => _retryCommand ?? (_retryCommand = AsyncCommand.Create(async t => await Download(),
            o => !IsDownloading && TestId != null));

        public async Task Download()
        {
            var testId = TestId;
            if (testId == null) return;

            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            // Clearing the error first turns ErrorOccurs false, which hides the previous failure
            // while the retry runs.
            ErrorMessage = null;
            IsDownloading = true;
            Progress = 0;
            Message = string.Empty;
            try
            {
                var details = await _testController.DownloadDataFromActiveDeviceAsync(_cts.Token, testId, ProgressCallback);

                if (CompleteTest)
                {
                    // Stop runs after the download. If it throws, the handlers below catch it and
                    // the local test is not marked completed, because UpdateTestDetails has not
                    // run yet.
                    await _devicesController.GetActiveDevice(testId.Device).Stop();
                    details.IsCompleted = true;
                    // Setting IsSynchronized to false marks the test to be uploaded again.
                    details.IsSynchronized = false;
                    // An end time that is already set is kept; otherwise the current local time
                    // with its offset is used.
                    details.End = details.End ?? DateTimeOffset.Now;
                    _testController.UpdateTestDetails(details.Id, details);
                    await _dialogService.ShowMessage(string.Format(Resources.CompletedTestResultUploaded, details.DeviceTestId), Resources.Information);
                }

                IsDownloading = false;
                // the results page takes this page's place on the way back
                _navigationService.NavigateTo(Pages.ActiveDeviceResults, details, false);
            }
            catch (OperationCanceledException)
            {
                // Cancellation from CancelCommand, OnDeactivate or OnDeviceRemoved ends quietly,
                // with no error shown.
                IsDownloading = false;
            }
            catch (DeviceCommunicationException ex)
            {
                IsDownloading = false;
                // Monitor communication failures stay on this page as ErrorMessage, where
                // RetryCommand can start the download again.
                ErrorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                IsDownloading = false;
                // Any other exception goes to the shared helper, and a report is sent only when
                // the helper returns true.
                bool isReportNeed = await ExceptionHandlerHelper.ShowExceptionDialogIfNeed(this, _dialogService, ex);
                if (isReportNeed) ExceptionHandlerHelper.SendReportAboutException(this, ex);
            }
        }

        private void ProgressCallback(DownloadDataProgress progress)
        {
            // The callback can arrive off the UI thread, so the property updates are posted
            // through the dispatcher.
            _dispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                Progress = progress.ProgressPercentage;
                Message = progress.Message;
            });
        }

        #region Navigation

        /// <summary>
        /// This is async void to fit INavigable's void OnActivate, so the navigation call returns
        /// before Download finishes.
        /// </summary>
        public async void OnActivate(object param)
        {
            _params = param as ActiveDeviceDownloadParams;
            OnPropertyChanged(nameof(TestId));
            OnPropertyChanged(nameof(CompleteTest));
            // The header gets a null device when there is no TestId.
            HeaderViewModel.OnActivate(TestId?.Device);
            await Download();
        }

        public void OnDeactivate(object param)
        {
            _cts?.Cancel();
        }

        public string NavigableName => Resources.DownloadData;

        #endregion

        /// <summary>
        /// This is true only for the current test's device; Equals also copes with a null TestId by
        /// comparing null with deviceId.
        /// </summary>
        public override bool IsDeviceRequired(DeviceId deviceId) => Equals(TestId?.Device, deviceId);

        public override void OnDeviceRemoved(DeviceId deviceId)
        {
            // Removing the device cancels the download but, unlike CancelCommand, does not
            // navigate back.
            _cts?.Cancel();
        }
    }
}
