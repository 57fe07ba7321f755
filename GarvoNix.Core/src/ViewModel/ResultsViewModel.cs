/*
 * Presents one downloaded test. Everything is read from a single TestDetails, and most properties
 * are computed on each read from Details and its Results readings. OnActivate sets Details from a
 * TestDetails or looks one up by TestId. The header is pointed at the test's device. Radon,
 * temperature and pressure are converted to the user's units from settings; humidity is shown as
 * stored. Sync uploads the test and copies the returned id and status flags onto the same Details
 * object. Because Details is updated in place rather than replaced, Sync raises a change for every
 * property itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.BusinessLayer.Utils;
using GarvoNix.Core.Interfaces;
using GarvoNix.Core.Properties;
using GarvoNix.Core.ViewModel.Utils;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The results of a test downloaded from a passive monitor (opened with its TestDetails, or its
    /// TestId): the hourly readings and the averages in the tester's units, the radon average as its
    /// minimum detectable value. From here the test is uploaded, its report sent, its details edited.
    /// </summary>
    public class ResultsViewModel : ViewModelBase, INavigable
    {
        /// <summary>
        /// Protected, so derived classes that override OnActivate can reach the same services.
        /// </summary>
        protected readonly INavigationService _navigationService;
        protected readonly ITestController _testController;
        protected readonly ISyncController _syncController;
        protected readonly IUserSettings _userSettings;
        protected readonly IDialogService _dialogService;

        private TestDetails _details;
        private bool _isSynchronizing;
        private ICommand _syncCommand;
        private ICommand _reportCommand;
        private ICommand _editDetailsCommand;

        public ResultsViewModel(INavigationService navigationService, ITestController testController,
            ISyncController syncController, IUserSettings userSettings, IDialogService dialogService,
            IDevicesController devicesController)
        {
            _navigationService = navigationService;
            _testController = testController;
            _syncController = syncController;
            _userSettings = userSettings;
            _dialogService = dialogService;
            // The header is created once per view model. OnActivate passes it the current test's
            // device id.
            HeaderViewModel = new DeviceInfoHeaderViewModel(navigationService, testController, devicesController);
        }

        public DeviceInfoHeaderViewModel HeaderViewModel { get; }

        public TestDetails Details
        {
            get { return _details; }
            // Protected: only OnActivate, or a derived class, replaces the test.
            protected set
            {
                _details = value;
                // every other property is read from the details
                OnPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Null when there are no details or no downloaded results. The reading-based properties
        /// below then fall back to null, 0 or false.
        /// </summary>
        public DeviceReadings Readings => Details?.Results;

        public string DeviceTestId => Details?.DeviceTestId;

        public string SerialNumber => Details?.DeviceId?.Serial;

        public string CustomerName => Details?.CustomerName;

        /// <summary>
        /// Blank parts are skipped, so "A1", a blank second line, "City", "ST" and a blank code
        /// give "A1, City, ST". Null when there are no details.
        /// </summary>
        public string Address => Details == null ? null : string.Join(", ",
            new[] { Details.Address1, Details.Address2, Details.City, Details.State, Details.PostalCode }.Where(s => !string.IsNullOrWhiteSpace(s)));

        /// <summary>
        /// The start stored in Details is preferred; the readings' own TestStart is used only when
        /// Details has none. End follows the same rule.
        /// </summary>
        public DateTimeOffset? Start => TimeUtils.UtcTimeToDisplayTime(Details?.Start ?? Readings?.TestStart);

        public DateTimeOffset? End => TimeUtils.UtcTimeToDisplayTime(Details?.End ?? Readings?.TestEnd);

        /// <summary>
        /// 0 when there are no details or Details has no delay.
        /// </summary>
        public int Delay => Details?.Delay ?? 0;

        public int HoursRecorded => Readings?.HoursRecorded ?? 0;

        public bool IsSynchronized => Details?.IsSynchronized ?? false;

        public bool IsCompleted => Details?.IsCompleted ?? false;

        /// <summary>
        /// The tester's units: Imperial (pCi/L, F, inHg) or Metric (Bq/m3, C, kPa).
        /// </summary>
        public UnitsOfMeasure Units => _userSettings.UnitOfMeasarue;

        /// <summary>
        /// Any units other than Metric get the imperial label. The temperature and pressure names
        /// below follow the same rule.
        /// </summary>
        public string RadonUnitName => Units == UnitsOfMeasure.Metric ? "Bq/m3" : "pCi/L";

        public string TemperatureUnitName => Units == UnitsOfMeasure.Metric ? "C" : "F";

        public string PressureUnitName => Units == UnitsOfMeasure.Metric ? "kPa" : "inHg";

        /// <summary>
        /// Builds new row view models on every read, in the current units. When there are no
        /// readings it returns an empty list rather than null, so bindings always get a list.
        /// </summary>
        public IList<HourReadingViewModel> HourReadings =>
            Readings?.HourReadings?.Select(r => new HourReadingViewModel(r, Units)).ToList() ?? new List<HourReadingViewModel>();

        /// <summary>
        /// The radon average of the test, or "&lt; " the monitor's minimum detectable value.
        /// </summary>
        public string AverageRadon
        {
            get
            {
                // The average is computed from the whole Details, not just the readings, and is
                // null when there is no test or no average.
                var average = Details == null ? null : TestDetailsUtils.CalcRadonAverage(Details);
                // Converted to the user's units first. The number, the units and the monitor type
                // are then given to the minimum-detectable helper, which produces the displayed
                // text.
                return average == null ? null : MDCRadonHelper.GetMinimumDetectableValue(
                    RadonUnitsOfMeasureConverters.ToUnitOfMeasure(average, Units).Measure, Units, Details.DeviceId.Type);
            }
        }

        /// <summary>
        /// Min and Max are converted to the user's units, then formatted as text. A missing value
        /// gives null rather than zero.
        /// </summary>
        public string MinRadon => Readings?.Min == null ? null : RadonUnitsOfMeasureConverters.ToDisplayString(RadonUnitsOfMeasureConverters.ToUnitOfMeasure(Readings.Min, Units));

        public string MaxRadon => Readings?.Max == null ? null : RadonUnitsOfMeasureConverters.ToDisplayString(RadonUnitsOfMeasureConverters.ToUnitOfMeasure(Readings.Max, Units));

        /// <summary>
        /// Converted to F or C by the user's units; null when the readings carry no temperature.
        /// </summary>
        public double? AverageTemperature => Readings?.AverageTemperature == null ? (double?)null : TemperatureUnitsOfMeasureConverters.ToUnitOfMeasure(Readings.AverageTemperature, Units).Measure;

        /// <summary>
        /// Humidity is a percentage, so its stored Measure is shown without conversion.
        /// </summary>
        public double? AverageHumidity => Readings?.AverageRelativeHumidity?.Measure;

        /// <summary>
        /// Converted to inHg or kPa by the user's units; null when no pressure was recorded.
        /// </summary>
        public double? AveragePressure => Readings?.AverageBarometricPressure == null ? (double?)null : PressureUtitsOfMeasureConverters.ToUnitOfMeasure(Readings.AverageBarometricPressure, Units).Measure;

        /// <summary>
        /// These flags default to false without readings, so the temperature, humidity and pressure
        /// fields can be hidden.
        /// </summary>
        public bool TemperaturePresented => Readings?.TemperaturePresented ?? false;

        public bool HumidityPresented => Readings?.HumidityPresented ?? false;

        public bool PressurePresented => Readings?.PressurePresented ?? false;

        /// <summary>
        /// True only during Sync. SyncCommand is disabled while it is set, which blocks a second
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
        /// Sends the test and its readings to the web service.
        /// </summary>
        public ICommand SyncCommand => _syncCommand ?? (_syncCommand = AsyncCommand.Create(async t => await Sync(),
            o => Details != null && !IsSynchronizing && _syncController.CanSync(Details)));

        /// <summary>
        /// Opens the report page of the uploaded test.
        /// </summary>
        public ICommand ReportCommand => _reportCommand ?? (_reportCommand = new RelayCommand(
            o => _navigationService.NavigateTo(Pages.SendReport, Details),
            o => !string.IsNullOrEmpty(Details?.ExtId)));

        /// <summary>
        /// Passes navigation info built from the current details; disabled when no test is loaded.
        /// </summary>
        public ICommand EditDetailsCommand => _editDetailsCommand ?? (_editDetailsCommand = new RelayCommand(
            o => _navigationService.NavigateTo(Pages.EditTestDetails, EditTestDetailsNavigationInfo.createNavationInfoForTest(Details)),
            o => Details != null));

        /// <summary>
        /// Uploads the test; the readings stay shown, the test now has its web service id.
        /// </summary>
        public async Task Sync()
        {
            // Set before the service check, so the command is disabled even while availability is
            // being tested.
            IsSynchronizing = true;
            try
            {
                // With no service the user is warned and nothing is uploaded. The return still
                // passes through finally, which clears the flag.
                if (!await _syncController.IsServiceAvailable())
                {
                    await _dialogService.ShowMessage(Resources.NoInterertTestResults, Resources.Warning);
                    return;
                }

                // The upload is done by the local test id. Only the service id and two status
                // flags are copied back, so the readings already shown on the same Details object
                // stay.
                var synced = await _syncController.SyncWholeTestAsync(Details.Id);
                Details.ExtId = synced.ExtId;
                Details.IsSynchronized = synced.IsSynchronized;
                Details.IsCompleted = synced.IsCompleted;
                // Details was changed in place and its setter never ran, so every binding is
                // refreshed here by hand. This also re-evaluates ReportCommand, which needs the
                // new ExtId.
                OnPropertyChanged(string.Empty);
                await _dialogService.ShowMessage(string.Format(Resources.TestResultUploaded, DeviceTestId), Resources.Information);
            }
            catch (Exception ex)
            {
                // The same exception path as the report page: an optional dialog, then a report
                // only if the helper asks for one.
                bool isReportNeed = await ExceptionHandlerHelper.ShowExceptionDialogIfNeed(this, _dialogService, ex);
                if (isReportNeed) ExceptionHandlerHelper.SendReportAboutException(this, ex);
            }
            finally
            {
                IsSynchronizing = false;
            }
        }

        #region Navigation

        /// <summary>
        /// A TestDetails is used as given, and a TestId is looked up through the test controller.
        /// Anything else leaves Details null, and the header then gets a null device id.
        /// </summary>
        public virtual void OnActivate(object param)
        {
            var testId = param as TestId;
            Details = param as TestDetails ?? (testId == null ? null : _testController.GetTestDetails(testId));
            HeaderViewModel.OnActivate(Details?.DeviceId);
        }

        /// <summary>
        /// Nothing is released on leaving; the next activation replaces the test.
        /// </summary>
        public void OnDeactivate(object param)
        {
        }

        /// <summary>
        /// The page title comes from the TestResults resource.
        /// </summary>
        public string NavigableName => Resources.TestResults;

        #endregion
    }
}
