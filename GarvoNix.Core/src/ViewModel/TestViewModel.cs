/*
 * One row in the list of local tests. It exposes download, results, upload and delete commands.
 * Each command needs Details plus a virtual CanX hook, which derived rows can override along with
 * Download, ShowResults and DropTest. Download and results only navigate, passing the test id or
 * the whole details. Sync replaces Details with what the sync controller returns. Drop asks for
 * confirmation, deletes through DropTest, then removes the row with Remove, and shows errors
 * through ShowError.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using GarvoNix.Core.Interfaces;
using GarvoNix.Core.Properties;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// A row of a test kept on this computer: download its data from the monitor, see its results,
    /// upload it, drop it.
    /// </summary>
    public class TestViewModel : TestViewModelBase
    {
        /// <summary>
        /// Used only by the default DropTest, to delete the test by id.
        /// </summary>
        private readonly ITestController _testController;
        private ICommand _downloadCommand;
        private ICommand _resultsCommand;
        private ICommand _syncCommand;
        private ICommand _dropCommand;
        private bool _isSynchronizing;

        /// <summary>
        /// Design-time row.
        /// </summary>
        public TestViewModel()
        {
            // Fills sample details only in the designer. At run time this constructor leaves
            // Details unset, so every command stays disabled.
            if (IsInDesignModeStatic)
            {
                Details = new TestDetails
                {
                    Uid = Guid.NewGuid().ToString(),
                    DeviceTestId = "AB00001",
                    CustomerName = "John Smith",
                    Address1 = "16 Radon Dr.",
                    City = "Radonville",
                    State = "NY",
                    Start = DateTimeOffset.Now.AddDays(-2)
                };
            }
        }

        /// <summary>
        /// The shared services go to the base. Only the test controller is kept here.
        /// </summary>
        public TestViewModel(INavigationService navigationService, ITestController testController, TestDetails details,
            Action<TestViewModelBase> removeCallback, IDialogService dialogService, ISyncController syncController)
            : base(navigationService, details, removeCallback, dialogService, syncController)
        {
            _testController = testController;
        }

        /// <summary>
        /// True only while Sync runs, which disables SyncCommand against a second concurrent
        /// upload.
        /// </summary>
        public bool IsSynchronizing
        {
            get { return _isSynchronizing; }
            private set
            {
                if (value == _isSynchronizing) return;
                _isSynchronizing = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reads the monitor's data into the test.
        /// </summary>
        public ICommand DownloadCommand => _downloadCommand ?? (_downloadCommand = new RelayCommand(o => Download(), o => Details != null && CanDownload()));

        /// <summary>
        /// Shows the downloaded readings.
        /// </summary>
        public ICommand ResultsCommand => _resultsCommand ?? (_resultsCommand = new RelayCommand(o => ShowResults(), o => HasTestResults));

        /// <summary>
        /// Sends the test and its readings to the web service.
        /// </summary>
        public ICommand SyncCommand => _syncCommand ?? (_syncCommand = AsyncCommand.Create(async t => await Sync(),
            o => Details != null && !IsSynchronizing && CanSync()));

        /// <summary>
        /// Removes the test, after the tester confirms.
        /// </summary>
        public ICommand DropCommand => _dropCommand ?? (_dropCommand = AsyncCommand.Create(async t => await Drop(), o => Details != null && CanDrop()));

        /// <summary>
        /// Default hooks allow download and drop. Derived rows can narrow them.
        /// </summary>
        protected virtual bool CanDownload() => true;

        /// <summary>
        /// Uploading is allowed only when the sync controller accepts this test.
        /// </summary>
        protected virtual bool CanSync() => _syncController.CanSync(Details);

        protected virtual bool CanDrop() => true;

        /// <summary>
        /// Passes only the test id to the download page, not the details.
        /// </summary>
        protected virtual void Download()
        {
            _navigationService.NavigateTo(Pages.DownloadData, Id);
        }

        /// <summary>
        /// Hands over the whole details; ResultsViewModel accepts a TestDetails directly.
        /// </summary>
        protected virtual void ShowResults()
        {
            _navigationService.NavigateTo(Pages.TestResults, Details);
        }

        private async Task Sync()
        {
            IsSynchronizing = true;
            try
            {
                // The returned details replace the row's whole Details object, rather than copying
                // fields onto it.
                Details = await _syncController.SyncWholeTestAsync(Id);
                await _dialogService.ShowMessage(string.Format(Resources.TestResultUploaded, DeviceTestId), Resources.Information);
            }
            catch (Exception ex)
            {
                // Any failure is shown through the base error display; the finally block still
                // clears the flag.
                await ShowError(ex);
            }
            finally
            {
                IsSynchronizing = false;
            }
        }

        private async Task Drop()
        {
            // The prompt names the test by DeviceTestId, or by the customer when the id is null.
            // Returning on false leaves the test untouched.
            var confirmed = await _dialogService.ShowMessage(string.Format(Resources.DeleteConfirmation, DeviceTestId ?? CustomerName),
                Resources.Confirmation, Resources.Confirm, Resources.Cancel, null);
            if (!confirmed) return;

            // Remove runs only after DropTest succeeds. If deletion throws, the error is shown and
            // the row stays.
            try
            {
                await DropTest();
                Remove();
            }
            catch (Exception ex)
            {
                await ShowError(ex);
            }
        }

        /// <summary>
        /// The default deletes synchronously and returns a completed task. Overrides can do
        /// asynchronous work through the same await in Drop.
        /// </summary>
        protected virtual Task DropTest()
        {
            _testController.DropTest(Id);
            return Task.FromResult(true);
        }
    }
}
