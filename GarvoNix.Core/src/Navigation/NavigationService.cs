/*
 * Tracks which page is on screen and a back stack of earlier pages, creating a view model for each
 * page and passing it to ShowViewModelAction. NavigateTo, Back and MoveToRecord first call
 * CheckWarn, which may ask the user to confirm leaving. They then deactivate the current page,
 * build the target view model in NavigateToInternal and update _currentPage and the stack. Finally
 * they refresh the remembered device page and raise OnNavigationStackChanged. The last
 * DeviceDetails or DeviceNoTest record is kept so the key "CurrentDeviceView" can return to it,
 * while top-level pages clear both the stack and that record. Removing a device that the current
 * view model requires discards the history and jumps to the device list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.DataLayer;
using GarvoNix.Core.Interfaces;
using GarvoNix.Core.Properties;
using GarvoNix.Core.ViewModel;
using GarvoNix.Core.ViewModel.Messages;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Views;
using GarvoNix.BusinessLayer;

namespace GarvoNix.Core.Navigation
{
  public partial class NavigationService : Spruce.BusinessLayer.Interfaces.INavigationService
  {
    /// <summary>
    /// Raised after each completed page change with the new current record. It is not raised when a
    /// warning is declined, when Back finds an empty stack, or when a CurrentDeviceView request
    /// returns early.
    /// </summary>
    public event EventHandler<NavigationEventArgs> OnNavigationStackChanged;

    /// <summary>
    /// Swaps in a record with the new param but the same page and view, only when the given view is
    /// the one on screen; the stack is untouched, and if this is a device page the remembered
    /// device record is replaced too.
    /// </summary>
    public void UpdateCurrentViewParam(INavigable view, object param)
    {
      if (_currentPage.View == view)
      {
        _currentPage = new NavigationRecord(_currentPage.Page, param, _currentPage.View);
        UpdateCurrentDeviceView();
        OnNavigationStackChanged?.Invoke(this, new NavigationEventArgs(_currentPage));
      }
    }

    public bool HasCurrentDeviceView() => _currentDeviceView != null;

    /// <summary>
    /// Sends the change message without DeviceViewName set.
    /// </summary>
    public void ResetCurrentDeviceView()
    {
      _currentDeviceView = null;
      Messenger.Default.Send(new CurrentDeviceViewChangedMessage());
    }

    /// <summary>
    /// The current page is never on the stack, so a count of zero means there is no earlier page.
    /// </summary>
    public bool CanGoBack() => _navigationStack.Count > 0;

    /// <summary>
    /// Receives every view model shown, including null for unknown page keys or a missing device
    /// id.
    /// </summary>
    public Action<object> ShowViewModelAction { get; set; }
  }

  public partial class NavigationService : Spruce.BusinessLayer.Interfaces.INavigationService
  {
    private readonly IDevicesController _devicesController;
    private readonly ITestController _testController;
    private readonly ISyncController _syncController;
    private readonly IWebsiteApi _websiteApi;
    private readonly Func<Type, ViewModelBase> _viewModelFactory;
    private readonly IFileSelector _fileSelector;
    private readonly IUserSettings _userSettings;
    private readonly IDialogService _dialogService;
    private readonly ISN1027SerialNumberController _serialController;

    /// <summary>
    /// Navigation guard set by WarnOnNavigation; CheckWarn consults it, and it is cleared on
    /// confirmation or on device removal.
    /// </summary>
    private bool _warnFlag;
    private string _warnMessage;
    /// <summary>
    /// Last device page visited; the target of the "CurrentDeviceView" key.
    /// </summary>
    private NavigationRecord _currentDeviceView = null;
    private ViewModelBase _currentViewModel;
    private NavigationRecord _currentPage;
    private readonly Stack<NavigationRecord> _navigationStack = new Stack<NavigationRecord>();
    
    public NavigationService(IDevicesController devicesController, ITestController testController,
      IFileSelector fileSelector,
      Func<Type, ViewModelBase> viewModelFactory, IUserSettings userSettings, IDialogService dialogService,
      ISN1027SerialNumberController serialController, ISyncController syncController, IWebsiteApi websiteApi)
    {
      _syncController = syncController;
      _websiteApi = websiteApi;
      _dialogService = dialogService;
      _serialController = serialController;
      _userSettings = userSettings;
      _devicesController = devicesController;
      _viewModelFactory = viewModelFactory;
      _fileSelector = fileSelector;
      _testController = testController;

      _devicesController.DeviceRemoved += OnDeviceRemoved;
    }


    void OnDeviceRemoved(object sender, DeviceEventArgs e)
    {
      // Acts only when the current view model reports the removed device as required. The guard is
      // cleared first so that CheckWarn cannot block the forced jump. The current page is nulled,
      // so NavigateTo neither deactivates nor pushes it.
      if (_currentViewModel?.IsDeviceRequired(e.Id) == true)
      {
        ResetWarnOnNavigation();
        _dialogService.ShowMessage($"{e.Id} has been disconnected", "Warning");
        _currentViewModel?.OnDeviceRemoved(e.Id);
        _navigationStack.Clear();
        _currentPage = null;//so back button will not come back
        NavigateTo(Pages.DeviceList);
      }
    }

    public Stack<NavigationRecord> NavigationStack => _navigationStack;

    public NavigationRecord CurrentNavigationPage => _currentPage;

    /// <summary>
    /// Returns to a record already on the stack by popping everything above it. For example, with
    /// the stack holding C, B, A from the top and D current, MoveToRecord(B) pops C and then B, and
    /// shows B with only A left. D is deactivated but not pushed. A record not on the stack is
    /// treated as ordinary forward navigation to its page and param.
    /// </summary>
    public void MoveToRecord(NavigationRecord record)
    {
      if (!CheckWarn())
      {
        return;
      }

      if (!_navigationStack.Contains(record))
      {
        NavigateTo(record.Page, record.Param);
        return;
      }

      while (_navigationStack.Count > 0 && _navigationStack.Peek() is NavigationRecord elem)
      {
        if (elem.Equals(record))
        {
          _currentPage?.View?.OnDeactivate(_currentPage.Param);
          _currentPage = elem;
          _navigationStack.Pop();
          Debug.WriteLine($"Back to {elem}");
          // The page is rebuilt through NavigateToInternal rather than reusing the record's stored
          // view, so it comes back as a fresh view model activated with the stored param.
          _currentPage = new NavigationRecord(elem.Page, elem.Param, NavigateToInternal(elem.Page, elem.Param));

          UpdateCurrentDeviceView();
          OnNavigationStackChanged?.Invoke(this, new NavigationEventArgs(_currentPage));

          break;
        }

        _navigationStack.Pop();
      }
    }


    /// <summary>
    /// Pops the most recent record and rebuilds it. The page being left is discarded rather than
    /// pushed, so there is no forward history.
    /// </summary>
    public void Back()
    {
      if (!CheckWarn())
      {
        return;
      }

      if (_navigationStack.Count >= 1)
      {
        var elem = _navigationStack.Pop();
        _currentPage?.View?.OnDeactivate(_currentPage.Param);
        _currentPage = elem;
        Debug.WriteLine($"Back to {elem}");
        _currentPage = new NavigationRecord(elem.Page, elem.Param, NavigateToInternal(elem.Page, elem.Param));

        UpdateCurrentDeviceView();
        OnNavigationStackChanged?.Invoke(this, new NavigationEventArgs(_currentPage));
      }
    }

    /// <summary>
    /// With addCurrentToNavigationStack false, the current page is replaced without being pushed,
    /// so Back skips over it.
    /// </summary>
    public void NavigateTo(string key, object param = null, bool addCurrentToNavigationStack = true)
    {
      if (!CheckWarn())
      {
        return;
      }

      // The current page is deactivated and nulled here, so the else branch below neither
      // deactivates it a second time nor pushes it.
      if (Pages.IsTopLevelPage(key))
      {
        // clear stack
        _navigationStack.Clear();
        _currentPage?.View?.OnDeactivate(_currentPage.Param);
        _currentPage = null;
      }

      // "CurrentDeviceView" is a pseudo-key: nothing is built for it directly. It returns to the
      // remembered device record, and if that record has left the stack, MoveToRecord navigates
      // forward to its page and param.
      if (key.Equals("CurrentDeviceView"))
      {
        if (_currentDeviceView == null) return;
        if (_currentDeviceView.Page == "CurrentDeviceView") return;
        if (_currentPage == _currentDeviceView) return;

        Debug.WriteLine($"Navigate to CurrentDevice Page {_currentDeviceView}");
        MoveToRecord(_currentDeviceView);
      }
      else
      {
        // The old page is deactivated before the new view model is built. It is then pushed with
        // its old view, which Back and MoveToRecord replace with a rebuilt one.
        _currentPage?.View?.OnDeactivate(_currentPage.Param);
        var view = NavigateToInternal(key, param);
        var currentRec = new NavigationRecord(key, param, view);
        if (_currentPage != null && addCurrentToNavigationStack)
        {
          _navigationStack.Push(_currentPage);
        }

        _currentPage = currentRec;
      }

      UpdateCurrentDeviceView();
      OnNavigationStackChanged?.Invoke(this, new NavigationEventArgs(_currentPage));
    }

    /// <summary>
    /// Device pages become the remembered device page and broadcast their display name; top-level
    /// pages forget it. Other pages leave it as is, so after moving from a device page to, for
    /// example, TestResults, "CurrentDeviceView" still leads back.
    /// </summary>
    private void UpdateCurrentDeviceView()
    {
      if (_currentPage.Page.Equals("DeviceDetails") || _currentPage.Page.Equals("DeviceNoTest"))
      {
        _currentDeviceView = _currentPage;
        Messenger.Default.Send(new CurrentDeviceViewChangedMessage
        {
          DeviceViewName = GetCurrentDeviceViewName()
        });
      }
      else if (Pages.IsTopLevelPage(_currentPage.Page))
      {
        ResetCurrentDeviceView();
      }
    }

    /// <summary>
    /// Ask for confirmation before navigating away from the current page
    /// </summary>
    /// <param name="warningMessage">Warning message</param>
    public void WarnOnNavigation(string warningMessage)
    {
      SetupWarn(warningMessage);
    }

    /// <summary>
    /// Remove the navigation guard from the current page
    /// </summary>
    public void ResetWarnOnNavigation()
    {
      ClearWarn();
    }

    /// <summary>
    /// Maps a page key to a new view model, activates it with the param and shows it. The return
    /// value is null when the view model is not INavigable or the key is unknown, in which case
    /// null is shown and the caller still records the key. EditTestDetails is activated without its
    /// param, and DeviceList, Login, LoginUserAgreement and AppSettings with null.
    /// </summary>
    private INavigable NavigateToInternal(string key, object param)
    {
      ViewModelBase vm = null;

      switch (key)
      {
        case "DeviceDetails":
          var deviceDetailsId = param as DeviceId;
          // A param that is not a DeviceId yields no view model, so null is shown.
          vm = MakeDeviceDetailsViewModel(deviceDetailsId);
          ShowViewModel(vm, param);
          Debug.WriteLine($"Navigate to Device Details {(vm as DeviceDetailsViewModel)?.Id}");
          break;
        case "DeviceList":
          vm = MakeViewModel(typeof(DeviceListViewModel));
          ShowViewModel(vm, null);
          Debug.WriteLine($"Navigate to Device List");
          // DeviceList forgets the device page here as well, apart from the top-level handling in
          // UpdateCurrentDeviceView.
          ResetCurrentDeviceView();
          break;
        case "Login":
          vm = MakeViewModel(typeof(LoginViewModel));
          ShowViewModel(vm, null);
          Debug.WriteLine($"Navigate to Login View");
          break;
        case "LoginUserAgreement":
          // Expects the finish-login action paired with the agreement URL; any other param passes
          // null for both.
          var loginData = param as Tuple<Action, string>;
          vm = MakeUserAgreementViewModel(loginData?.Item1, loginData?.Item2);
          ShowViewModel(vm, null);
          Debug.WriteLine($"Navigate to Login UserAgreement");
          break;
        case "EditTestDetails":
          var testDetailsParam = param as EditTestDetailsNavigationInfo;
          vm = MakeEditTestDetailsViewModel(testDetailsParam);
          ShowViewModel(vm);
          Debug.WriteLine($"Navigate to Test Details {(vm as EditTestDetailsViewModel)?.Id}");
          break;
        case "CompletedTests":
          vm = MakeViewModel(typeof(OpenTestViewModel));
          ShowViewModel(vm, param);
          Debug.WriteLine($"Navigate to CompletedTests");
          break;
        case "DownloadData":
          vm = MakeViewModel(typeof(DownloadDataViewModel));
          ShowViewModel(vm, param);
          Debug.WriteLine($"Navigate to Download Data");
          break;
        case "ActiveDeviceDownload":
          vm = MakeViewModel(typeof(ActiveDeviceDownloadDataViewModel));
          ShowViewModel(vm, param);
          Debug.WriteLine($"Navigate to Active Device Download Data");
          break;
        case "AppSettings":
          vm = MakeViewModel(typeof(AppSettingsViewModel));
          ShowViewModel(vm, null);
          Debug.WriteLine($"Navigate to Application Settings");
          break;
        case "DeviceInfo":
          vm = MakeViewModel(typeof(DeviceInfoViewModel));
          ShowViewModel(vm, param);
          Debug.WriteLine($"Navigate to Application Settings");
          break;
        case "TestResults":
          vm = MakeViewModel(typeof(ResultsViewModel));
          ShowViewModel(vm, param);
          Debug.WriteLine($"Navigate to Test Results");
          break;
        case "ActiveDeviceResults":
          vm = MakeViewModel(typeof(ActiveDeviceResultViewModel));
          ShowViewModel(vm, param);
          Debug.WriteLine($"Navigate to Active Device Result");
          break;
        case "SendReport":
          vm = MakeViewModel(typeof(ReportViewModel));
          ShowViewModel(vm, param);
          Debug.WriteLine($"Navigate to Send Report");
          break;
        case "Help":
          vm = MakeViewModel(typeof(HelpViewModel));
          ShowViewModel(vm, param);
          Debug.WriteLine($"Navigate to Help Page");
          break;
        case "MyProfile":
          vm = MakeViewModel(typeof(MyProfileViewModel));
          ShowViewModel(vm, param);
          Debug.WriteLine($"Navigate to My Profile");
          break;
        case "DeviceNoTest":
          vm = MakeViewModel(typeof(DeviceNoTestViewModel));
          ShowViewModel(vm, param);
          Debug.WriteLine($"Navigate to Device Details (No Test): {param}");
          break;
        case "DeviceTestSelected":
          vm = MakeViewModel(typeof(DeviceTestSelectedViewModel));
          ShowViewModel(vm, param);
          Debug.WriteLine($"Navigate to Device Details (Test Selected): {param}");
          break;
        case "DeviceSettings":
          vm = MakeViewModel(typeof(DeviceSettingsViewModel));
          ShowViewModel(vm, param);
          Debug.WriteLine($"Navigate to Device Settings (RS2): {param}");
          break;
        default:
          Debug.WriteLine($"Reset current VM. Unknown navigation: {key} => {param}");
          ShowViewModel(null);
          break;
      }

      return vm as INavigable;
    }

    /// <summary>
    /// A null testInfo throws, and the exception leaves NavigateTo after the old page was already
    /// deactivated. A null TestId starts new details whose DeviceTestId and Uid both take the
    /// connected device's TestId, or null. For existing details, the tester and company fields are
    /// filled from settings only when both names are empty.
    /// </summary>
    private EditTestDetailsViewModel MakeEditTestDetailsViewModel(EditTestDetailsNavigationInfo testInfo)
    {
      if (testInfo == null)
      {
        Debug.WriteLine("Unable to navigate to Test Details! testInfo is null!");
        throw new ArgumentNullException("testInfo");
      }

      var createNewTestDetails = testInfo.TestId == null;

      TestDetails details;
      if (testInfo.TestId == null)
      {
        details = new TestDetails
        {
          DeviceId = testInfo.DeviceId,
          TestType = TestType.DeviceTest,
          DeviceTestId = _devicesController.EnsureConnected(testInfo.DeviceId)?.TestId,
          Uid = _devicesController.EnsureConnected(testInfo.DeviceId)?.TestId,
          TesterFirstName = _userSettings.TesterFirstName,
          TesterLastName = _userSettings.TesterLastName,
          CompanyName = _userSettings.CompanyName
        };
      }
      else
      {
        details = _testController.GetTestDetails(testInfo.TestId);
        if (string.IsNullOrEmpty(details.TesterFirstName) && string.IsNullOrEmpty(details.TesterLastName))
        {
          details.TesterFirstName = _userSettings.TesterFirstName;
          details.TesterLastName = _userSettings.TesterLastName;
          details.CompanyName = _userSettings.CompanyName;
        }
      }

      return EditTestDetailsViewModel.Create(
        this,
        _testController,
        _fileSelector,
        details,
        createNewTestDetails,
        _userSettings,
        _dialogService,
        _serialController,
        _devicesController,
        _syncController);
    }

    /// <summary>
    /// RS2 devices are named by serial and others by model name. A TestId param uses its device.
    /// The result is empty when no device page is remembered or its param is another type.
    /// </summary>
    private string GetCurrentDeviceViewName()
    {
      if (_currentDeviceView?.Param is DeviceId)
      {
        var deviceId = _currentDeviceView?.Param as DeviceId;
        return deviceId.Type.IsRS2() ? deviceId.Serial : deviceId.Type.GetModelName();
      }
      else if (_currentDeviceView?.Param is TestId)
      {
        var testId = _currentDeviceView?.Param as TestId;
        return testId.Device.Type.IsRS2() ? testId.Device.Serial : testId.Device.Type.GetModelName();
      }
      else
      {
        return string.Empty;
      }
    }

    private ViewModelBase MakeViewModel(Type type)
    {
      return _viewModelFactory.Invoke(type);
    }

    private void ShowViewModel(ViewModelBase vm, object param = null)
    {
      // Stored before activation so OnDeviceRemoved checks the page now on screen; OnActivate runs
      // before the UI receives the view model.
      _currentViewModel = vm;
      if (vm is INavigable navigable)
      {
          navigable.OnActivate(param);
      }

      ShowViewModelAction?.Invoke(vm);
    }

    private DeviceDetailsViewModel MakeDeviceDetailsViewModel(DeviceId displayedDevice)
    {
      // A missing device id yields null, which NavigateToInternal shows as an empty view.
      return displayedDevice == null
        ? null
        : new DeviceDetailsViewModel(displayedDevice, _devicesController, this, _testController,
          _syncController, _dialogService, _userSettings);
    }

    private UserAgreementViewModel MakeUserAgreementViewModel(Action finishLogin, string eulaUrl)
    {
      return new UserAgreementViewModel(this, _websiteApi, _dialogService, finishLogin, eulaUrl);
    }

    #region PageWarn

    private void ClearWarn()
    {
      _warnFlag = false;
      _warnMessage = null;
    }

    private void SetupWarn(string message)
    {
      _warnFlag = true;
      _warnMessage = message;
    }

    /// <summary>
    /// Without a guard this returns true without asking. Otherwise it shows the stored message or a
    /// default text and waits synchronously for the dialog's answer. Confirming clears the guard,
    /// so the next navigation passes; cancelling keeps it, and the caller returns without any
    /// change.
    /// </summary>
    private bool CheckWarn()
    {
      if (_warnFlag)
      {
        var shouldContinue = _dialogService.ShowMessage(
          _warnMessage ?? "All unsaved data will be lost! Continue?",
          Resources.Warning,
          Resources.Continue, Resources.Cancel, null).Result;

        if (shouldContinue) ClearWarn();
        return shouldContinue;
      }
      else
      {
        return true;
      }

    }

    #endregion
  }
}
