/*
 * Wraps one test's TestDetails as a row of a test list. Every shown property reads the details
 * when asked and guards against null. Derived rows swap in new details through Details, which
 * refreshes every bound property at once. They call Remove to hand the row back to its list and
 * ShowError to report a failure. OpenCommand opens the edit page for whatever details the row
 * holds at that moment.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using GarvoNix.Core.Interfaces;
using GarvoNix.Core.ViewModel.Utils;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// A row of a test list: what the tester sees of one test, and opening its details.
    /// </summary>
    public abstract class TestViewModelBase : ViewModelBase
    {
        protected readonly INavigationService _navigationService;
        protected readonly IDialogService _dialogService;
        protected readonly ISyncController _syncController;
        /// <summary>
        /// Supplied by the owning list; Remove passes this row to it, and with no callback Remove
        /// does nothing.
        /// </summary>
        protected readonly Action<TestViewModelBase> _removeCallback;
        private TestDetails _details;
        private ICommand _openCommand;

        /// <summary>
        /// Leaves every service and the details null, so all row properties give null or false.
        /// </summary>
        protected TestViewModelBase()
        {
        }

        protected TestViewModelBase(INavigationService navigationService, TestDetails details,
            Action<TestViewModelBase> removeCallback, IDialogService dialogService, ISyncController syncController)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _syncController = syncController;
            _removeCallback = removeCallback;
            _details = details;
        }

        public TestDetails Details
        {
            get { return _details; }
            protected set
            {
                _details = value;
                // every row property is read from the details
                OnPropertyChanged(string.Empty);
            }
        }

        public TestId Id => _details?.Id;

        public string DeviceTestId => _details?.DeviceTestId;

        public string CustomerName => _details?.CustomerName;

        /// <summary>
        /// Skips null or empty parts: Address1 "1 Elm St", an empty City and State "TX" give "1 Elm
        /// St, TX"; with every part empty the result is an empty string.
        /// </summary>
        public string Address => _details == null
            ? null
            : string.Join(", ", new[] { _details.Address1, _details.City, _details.State }.Where(s => !string.IsNullOrEmpty(s)));

        public string InstrumentLocation => _details?.InstrumentLocation;

        public DateTimeOffset? Start => TimeUtils.UtcTimeToDisplayTime(_details?.Start);

        public DateTimeOffset? End => TimeUtils.UtcTimeToDisplayTime(_details?.End);

        public bool IsCompleted => _details?.IsCompleted ?? false;

        public bool IsSynchronized => _details?.IsSynchronized ?? false;

        public bool HasTestResults => _details?.HasTestResults ?? false;

        /// <summary>
        /// Opens the test's details for editing.
        /// </summary>
        public ICommand OpenCommand => _openCommand ?? (_openCommand = new RelayCommand(
            o => _navigationService.NavigateTo(Pages.EditTestDetails,
                EditTestDetailsNavigationInfo.createNavationInfoForTest(_details)),
            o => _details != null));

        protected void Remove()
        {
            _removeCallback?.Invoke(this);
        }

        protected async System.Threading.Tasks.Task ShowError(Exception ex)
        {
            // The helper decides whether a dialog is shown and whether a report is wanted; the
            // report is sent only when it answers true.
            bool isReportNeed = await ExceptionHandlerHelper.ShowExceptionDialogIfNeed(this, _dialogService, ex);
            if (isReportNeed)
            {
                ExceptionHandlerHelper.SendReportAboutException(this, ex);
            }
        }
    }
}
