using System.Collections.Specialized;
using System.Linq;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using GarvoNix.Core.Interfaces;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The page of a group of passive monitors with one of its tests chosen: the group's tests, and
    /// the chosen one opened, downloaded or dropped through SelectedTest's commands.
    /// </summary>
    public class DeviceTestSelectedViewModel : DeviceNoTestViewModel
    {
        private TestViewModelBase _selectedTest;

        public DeviceTestSelectedViewModel(INavigationService navigationService, ITestController testController,
            IDevicesController devicesController, IWebsiteApi websiteApi, IDialogService dialogService,
            ISyncController syncController, IDispatcherHelper dispatcherHelper)
            : base(navigationService, testController, devicesController, websiteApi, dialogService, syncController,
                dispatcherHelper)
        {
            OpenTests.Tests.CollectionChanged += OnTestsChanged;
            DoneTests.Tests.CollectionChanged += OnTestsChanged;
        }

        /// <summary>
        /// The chosen test's row, with OpenCommand, DownloadCommand, ResultsCommand, SyncCommand and
        /// DropCommand.
        /// </summary>
        public TestViewModelBase SelectedTest
        {
            get { return _selectedTest; }
            private set
            {
                _selectedTest = value;
                OpenTests.Selected = OpenTests.Tests.Contains(value) ? value : null;
                DoneTests.Selected = DoneTests.Tests.Contains(value) ? value : null;
                OnPropertyChanged();
                OnPropertyChanged(nameof(HasSelectedTest));
            }
        }

        public bool HasSelectedTest => SelectedTest != null;

        /// <summary>
        /// Another test of the list is chosen on this same page.
        /// </summary>
        protected override void SelectTest(TestViewModelBase test)
        {
            SelectedTest = test;
            _navigationService.UpdateCurrentViewParam(this, test.Id);
        }

        public override void OnActivate(object param)
        {
            base.OnActivate(param);
            var testId = param as TestId;
            SelectedTest = OpenTests.Tests.Concat(DoneTests.Tests).FirstOrDefault(t => Equals(t.Id, testId));
        }

        public override string NavigableName => SelectedTest?.DeviceTestId ?? SelectedTest?.CustomerName ?? base.NavigableName;

        private void OnTestsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // a dropped test is no longer shown as chosen
            if (e.OldItems != null && e.OldItems.Contains(_selectedTest))
            {
                SelectedTest = null;
            }
        }
    }
}
