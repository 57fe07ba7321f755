using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using AutoMapper;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.DataLayer;
using GarvoNix.BusinessLayer;
using GarvoNix.Core.Interfaces;
using GarvoNix.Core.Properties;
using GarvoNix.Core.ViewModel.Utils;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;
using Image = System.Drawing.Image;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The page where the tester fills in a test's details: a new test (saving stores a passive
    /// monitor's test, or starts the test on an RS2-family monitor) or an existing one (saving
    /// updates it). The details are edited in TestSpecificViewModel, the page of the monitor's model,
    /// the QC data in QC, and up to two photos here. Leaving with unsaved changes asks first.
    /// </summary>
    public abstract class EditTestDetailsViewModel : ViewModelBase, INavigable
    {
        public const int MaxPhotos = 2;
        private const int MaxPhotoFileSize = 2097152;
        private const string UnsavedChangesWarning = "The test details have not been saved and will be lost! Continue?";

        private readonly INavigationService _navigationService;
        private readonly ITestController _testController;
        private readonly IFileSelector _fileSelector;
        private readonly TestDetails _details;
        private readonly bool _startNewTest;
        private readonly IUserSettings _userSettings;
        private readonly IDialogService _dialogService;
        private readonly IDevicesController _devicesController;
        private readonly ISyncController _syncController;

        private DeviceId _id;
        private IList _photosSources;
        private bool _isBusy;
        private bool _hasChanges;
        private ICommand _saveCommand;
        private ICommand _cancelCommand;
        private ICommand _addPhotoCommand;

        protected EditTestDetailsViewModel()
        {
        }

        protected EditTestDetailsViewModel(INavigationService navigationService, ITestController testController,
            IFileSelector fileSelector, TestDetails details, bool startNewTest, IUserSettings userSettings,
            IDialogService dialogService, ISN1027SerialNumberController serialController,
            IDevicesController devicesController, ISyncController syncController)
        {
            _navigationService = navigationService;
            _testController = testController;
            _fileSelector = fileSelector;
            _details = details;
            _startNewTest = startNewTest;
            _userSettings = userSettings;
            _dialogService = dialogService;
            _devicesController = devicesController;
            _syncController = syncController;

            Mapper.Map(details, this);

            TestSpecificViewModel = CreateTestSpecificViewModel(details.DeviceId.Type, serialController);
            Mapper.Map(details, TestSpecificViewModel, typeof(TestDetails), TestSpecificViewModel.GetType());
            QC = Mapper.Map<QCViewModel>(details);

            TestSpecificViewModel.PropertyChanged += OnDetailsChanged;
            QC.PropertyChanged += OnDetailsChanged;
        }

        /// <summary>
        /// The page for the test's monitor: active (RS2 family) or passive.
        /// </summary>
        public static EditTestDetailsViewModel Create(INavigationService navigationService,
            ITestController testController, IFileSelector fileSelector, TestDetails details, bool startNewTest,
            IUserSettings userSettings, IDialogService dialogService, ISN1027SerialNumberController serialController,
            IDevicesController devicesController, ISyncController syncController)
        {
            if (details.DeviceId.IsActive)
            {
                return new EditActiveDeviceTestDetailsViewModel(navigationService, testController, fileSelector,
                    details, startNewTest, userSettings, dialogService, serialController, devicesController,
                    syncController);
            }

            return new EditPassiveDeviceTestDetailsViewModel(navigationService, testController, fileSelector,
                details, startNewTest, userSettings, dialogService, serialController, devicesController,
                syncController);
        }

        private static EditTestDetailsPropertiesViewModelBase CreateTestSpecificViewModel(DeviceType type,
            ISN1027SerialNumberController serialController)
        {
            switch (type)
            {
                case Spruce.DataLayer.DeviceType.RS300:
                    return new RS300EditTestSpecificViewModel();
                case Spruce.DataLayer.DeviceType.RS800:
                    return new RS800EditTestSpecificViewModel();
                case Spruce.DataLayer.DeviceType.SN1027:
                    return new SN1027EditTestSpecificViewModel(serialController);
                default:
                    return new RS2EditTestSpecificViewModel();
            }
        }

        /// <summary>
        /// The monitor of the test.
        /// </summary>
        public DeviceId Id
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(DeviceType));
            }
        }

        /// <summary>
        /// The monitor's model, which picks the page's layout.
        /// </summary>
        public DeviceType? DeviceType => Id?.Type;

        /// <summary>
        /// The details as the monitor's model shows them: RS2, RS300, RS800 or
        /// SN1027EditTestSpecificViewModel.
        /// </summary>
        public EditTestDetailsPropertiesViewModelBase TestSpecificViewModel { get; }

        public QCViewModel QC { get; }

        /// <summary>
        /// Whether the QC part of the page is shown.
        /// </summary>
        public bool IsQCEnabled => _userSettings?.QcFeaturesEnabled ?? false;

        public bool IsNewTest => _startNewTest;

        /// <summary>
        /// The caption of the save button: starting, creating or saving the test.
        /// </summary>
        public string SaveCaption => !_startNewTest ? "Save" : Id?.IsActive == true ? Resources.StartTest : Resources.CreateTest;

        /// <summary>
        /// The photos (BitmapSource), at most MaxPhotos.
        /// </summary>
        public IList PhotosSources
        {
            get { return _photosSources; }
            set
            {
                _photosSources = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(Photos));
            }
        }

        /// <summary>
        /// The photos as the page shows them, each with its remove command; null when there are none.
        /// </summary>
        public IEnumerable<PhotoViewModel> Photos => PhotosSources?.Count > 0 ? MakePhotos() : null;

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
        /// Whether anything was changed since the page opened or was saved.
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges; }
            private set
            {
                if (value == _hasChanges) return;
                _hasChanges = value;
                OnPropertyChanged();
            }
        }

        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = AsyncCommand.Create(async t => await Save(), o => !IsBusy));

        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(o => _navigationService.Back()));

        /// <summary>
        /// Adds a photo the tester picks.
        /// </summary>
        public ICommand AddPhotoCommand => _addPhotoCommand ?? (_addPhotoCommand = new RelayCommand(o => AddPhoto(),
            o => (PhotosSources?.Count ?? 0) < MaxPhotos));

        /// <summary>
        /// Checks the details, then stores a new passive test or starts a new RS2 test, or updates
        /// the test; then goes back.
        /// </summary>
        public async Task Save()
        {
            var validation = TestSpecificViewModel.Validate();
            if (!validation.IsValid)
            {
                await _dialogService.ShowMessage(validation.ToString(), Resources.Warning);
                return;
            }

            if (!_startNewTest && _details.IsSynchronized)
            {
                var proceed = await _dialogService.ShowMessage(Resources.EditTestDetailesWarning,
                    Resources.Confirmation, Resources.Continue, Resources.Cancel, null);
                if (!proceed) return;
            }

            IsBusy = true;
            try
            {
                Mapper.Map(this, _details);
                Mapper.Map(QC, _details);
                Mapper.Map(TestSpecificViewModel, _details, TestSpecificViewModel.GetType(), typeof(TestDetails));

                if (_details.DeviceId.IsActive)
                {
                    await SaveActiveDeviceTest();
                }
                else if (_startNewTest)
                {
                    _testController.SaveTestToLocalStorage(_details);
                }
                else
                {
                    _testController.UpdateTestDetails(_details.Id, _details);
                }

                HasChanges = false;
                _navigationService.ResetWarnOnNavigation();
                _navigationService.Back();
            }
            catch (Exception ex)
            {
                bool isReportNeed = await ExceptionHandlerHelper.ShowExceptionDialogIfNeed(this, _dialogService, ex);
                if (isReportNeed) ExceptionHandlerHelper.SendReportAboutException(this, ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Starts a new test on the monitor with its delay and duration; then the test is registered
        /// with the web service, or kept to be sent when it can be reached.
        /// </summary>
        private async Task SaveActiveDeviceTest()
        {
            var testId = _details.Id;
            if (_startNewTest)
            {
                var specific = (RS2EditTestSpecificViewModel)TestSpecificViewModel;
                var device = _devicesController.GetActiveDevice(_details.DeviceId);
                await device.Start(_details, specific.Delay, specific.TestDuration ?? 0);
                testId = device.ActiveTest?.Id ?? _details.Id;
            }

            try
            {
                if (await _syncController.IsServiceAvailable())
                {
                    await _syncController.SyncTestDetailsAsync(testId);
                    await _dialogService.ShowMessage(Resources.TestDetailsUpload, Resources.Information);
                    return;
                }
            }
            catch (Exception)
            {
                // not sent now: kept below for the automatic synchronization
            }

            _testController.UpdateTestDetails(testId, _testController.GetTestDetails(testId) ?? _details);
            await _dialogService.ShowMessage(Resources.NoInterertTestResults, Resources.Warning);
        }

        private void OnDetailsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (HasChanges) return;
            HasChanges = true;
            _navigationService.WarnOnNavigation(UnsavedChangesWarning);
        }

        private void AddPhoto()
        {
            var filepath = _fileSelector.SelectImage();
            if (filepath == null) return;

            if (new FileInfo(filepath).Length > MaxPhotoFileSize)
            {
                _dialogService.ShowError(Resources.MaxFileSize, Resources.Error, Resources.Ok, null);
                return;
            }

            var photos = PhotosSources == null ? new ObservableCollection<BitmapSource>() : new ObservableCollection<BitmapSource>(PhotosSources.Cast<BitmapSource>());
            using (var image = (Bitmap)Image.FromFile(filepath, true))
            {
                photos.Add(BitmapConversion.BitmapToBitmapSource(image));
            }

            PhotosSources = photos;
            OnDetailsChanged(this, null);
        }

        // the photos are handled as objects here: AutoMapper reads every member's signature, and
        // this page is mapped where WPF's imaging may be absent
        private IEnumerable<PhotoViewModel> MakePhotos()
        {
            return PhotosSources.Cast<object>()
                .Select(source => new PhotoViewModel((BitmapSource)source, o => RemovePhoto(source), o => !IsBusy))
                .ToList();
        }

        private void RemovePhoto(object photo)
        {
            PhotosSources = new ObservableCollection<BitmapSource>(PhotosSources.Cast<object>().Where(p => p != photo).Cast<BitmapSource>());
            OnDetailsChanged(this, null);
        }

        #region Navigation

        public void OnActivate(object param)
        {
        }

        public void OnDeactivate(object param)
        {
        }

        public string NavigableName => _startNewTest ? Resources.CreateNew : Resources.EditTestDetails;

        #endregion
    }
}
