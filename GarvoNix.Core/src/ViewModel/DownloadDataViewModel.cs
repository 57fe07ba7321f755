/*
 * Downloads a test's recorded data from a passive device over a serial port and then opens the
 * test results for it. OnActivate takes a TestId and, when a port is already selected, starts an
 * asynchronous download on the UI dispatcher under a fresh cancellation token. Progress reports go
 * out through the MVVM Light messenger and come back through HandleMessage, which updates the
 * bound properties on the UI thread. Serial port connect and disconnect events keep the port list
 * current, and choosing another port cancels the running download and starts a new one. When the
 * download finishes, a stored test for the same device test number is resolved by asking the user
 * whether to keep it or create a new one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Views;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Exceptions;
using Spruce.BusinessLayer.Interfaces;
using Spruce.BusinessLayer.Model.Device;
using Spruce.BusinessLayer.Model.Exceptions;
using Spruce.DataLayer;
using GarvoNix.Core.Properties;
using GarvoNix.Core.ViewModel.Messages;
using GarvoNix.Core.ViewModel.Utils;
using INavigationService = Spruce.BusinessLayer.Interfaces.INavigationService;

namespace GarvoNix.Core.ViewModel
{
    public class DownloadDataViewModel : ViewModelBase, INavigable
    {
        public const string OK = "OK";
        private SerialPortInfo _comPort;

        private bool _isDownloading;
        private string _message;
        private int _progress;
        /// <summary>
        /// Replaced on every StartDownload call and cancelled by CancelCommand, OnDeactivate and
        /// reInitDownload.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// These auto-properties raise no change notification themselves; code that sets them calls
        /// OnPropertyChanged for both names afterwards.
        /// </summary>
        public string ErrorMessage { get; set; } = null;
        public bool ErrorOccurs { get; set; } = false;

        private TestId _testId;

        readonly IDispatcherHelper _dispatcherHelper;
        readonly ITestController _testController;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly ISerialPortController _serialPortController;
        private readonly ICommonAppSettings _commonAppSettings;
        
        public DownloadDataViewModel(IDispatcherHelper dispatcherHelper,
                                     ITestController testController, 
                                     INavigationService navigationService, 
                                     IDialogService dialogService, 
                                     ISerialPortController serialPortController, 
                                     ICommonAppSettings commonSettings, 
                                     IDevicesController devicesController)
        {
            _commonAppSettings = commonSettings;
            _serialPortController = serialPortController;
            // Subscribed for the life of the instance so the port list follows devices being
            // plugged in and removed.
            _serialPortController.OnPortConnected += SerialPortController_OnPortConnected;
            _serialPortController.OnPortDisconnected += SerialPortController_OnPortDisconnected;


            _dispatcherHelper = dispatcherHelper;
            _testController = testController;
            _navigationService = navigationService;
            _dialogService = dialogService;
            HeaderViewModel = new DeviceInfoHeaderViewModel(_navigationService, _testController, devicesController);

            AvailableComPorts = new ObservableCollection<SerialPortInfo>();
            // The list must be filled before the first available port is picked; assigning ComPort
            // here starts no download because TestId is still null.
            FillPortsList();

            SerialPortInfo selected = AvailableComPorts.FirstOrDefault(p => p.Available);



            ComPort = selected;
            IsDownloading = false;
            Progress = 0;
            Message = "";

            // Sample values shown only in the designer.
            if (IsInDesignModeStatic)
            {
                IsDownloading = true;
                Progress = 70;
                Message = "Parsing downloaded data";
            }

            // Receives the progress messages that ProgressCallback sends during a download.
            Messenger.Default.Register<NotificationMessage<ProgressMessage>>(this, HandleMessage, false);
        }

        public DeviceInfoHeaderViewModel HeaderViewModel { get; private set; }

        private void FillPortsList()
        {
            AvailableComPorts.Clear();
            // Ports named COM plus digits are ordered by their number, so COM3 comes before COM10,
            // which a plain string sort would reverse. Every other name is ordered by text.
            // SortedList.Add throws on a duplicate key, such as two ports with the same number.
            var COMNumberList = new SortedList<int, SerialPortInfo>();
            var otherList = new SortedList<string, SerialPortInfo>();

            // The pattern is not anchored and the digits are optional, so a bare "COM" match
            // yields an empty group, fails TryParse and goes to the name-sorted list.
            var regex = new Regex("COM(\\d*)");
            foreach (var portInfo in _serialPortController.ListPorts())
            {
                var match = regex.Match(portInfo.Name);
                if (match.Success)
                {
                    int COMNumber;
                    if (int.TryParse(match.Groups[1].Value, out COMNumber))
                    {
                        COMNumberList.Add(COMNumber, portInfo);
                    }
                    else
                    {
                        otherList.Add(portInfo.Name, portInfo);
                    }
                }
                else
                {
                    otherList.Add(portInfo.Name, portInfo);
                }
            }
            // All numbered COM ports come first, followed by the remaining ports.
            for (int i = 0; i < COMNumberList.Count; i++)
            {
                AvailableComPorts.Add(COMNumberList.Values[i]);
            }
            for (int i = 0; i < otherList.Count; i++)
            {
                AvailableComPorts.Add(otherList.Values[i]);
            }              
        }

        public bool IsSN1027 { get; set; }
        public bool IsRS300 { get; set; }
        public bool IsRS800 { get; set; }
        public bool IsRS2 { get; set; }

        public SerialPortInfo ComPort
        {
            get { return _comPort; }
            set
            {
                // An unavailable port is stored as null rather than kept. The error state is
                // cleared only when the value is accepted.
                if (value == _comPort) return;
                if (value != null && !value.Available)
                {
                    _comPort = null;
                }
                else
                {
                    _comPort = value;

                    ErrorOccurs = false;
                    ErrorMessage = null;
                }
                
                OnPropertyChanged(nameof(ErrorOccurs));
                OnPropertyChanged(nameof(ErrorMessage));

                // The download restarts only once a test is known and either a real port is
                // selected or the device type is mocked.
                if (TestId != null && (_comPort != null || IsMock()))
                {
                    reInitDownload();
                }
                
                OnPropertyChanged();
            }
        }

        private bool IsMock()
        {
            // True when the device type's name appears in the configured Mocks list; a null list
            // counts as false.
            if (TestId != null)
            {
                return _commonAppSettings.Mocks?.Contains(TestId.Device.Type.ToString()) ?? false;
            }
            return false;
        }

        public TestId TestId
        {
            get { return _testId; }
            // No change notification is raised for TestId.
            set
            {
                if (value == _testId) return;
                _testId = value;
            }
        }

        public ObservableCollection<SerialPortInfo> AvailableComPorts { get; private set; }


        public bool IsDownloading
        {
            get { return _isDownloading; }
            set
            {
                if (value == _isDownloading) return;
                _isDownloading = value;
                OnPropertyChanged();
            }
        }

        public ICommand CancelCommand
        {
            // A new RelayCommand is built on each read; it cancels any running download and leaves
            // the page.
            get
            {
                return new RelayCommand(o =>
                {
                    _cts?.Cancel();
                    _navigationService.Back();
                });
            }
        }

        public int Progress
        {
            get { return _progress; }
            set
            {
                if (value == _progress) return;
                _progress = value;
                OnPropertyChanged();
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                if (value == _message) return;
                _message = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Expects param to be a TestId with a Device, since the flags below read _testId.Device
        /// directly.
        /// </summary>
        public void OnActivate(object param)
        {
            IsDownloading = false;
            Progress = 0;
            Message = "";
            TestId = param as TestId;

            IsSN1027 = _testId.Device.Type == DeviceType.SN1027;
            IsRS300 = _testId.Device.Type == DeviceType.RS300;
            IsRS800 = _testId.Device.Type == DeviceType.RS800;
            IsRS2 = _testId.Device.Type.IsRS2();

            // With no port selected nothing starts here; the download starts later when a port is
            // chosen through the ComPort setter.
            if (ComPort != null)
            {
                StartDownload(param as TestId);
            }

            HeaderViewModel?.OnActivate(TestId?.Device);
        }

        public void OnDeactivate(object param)
        {
            // Cancelling lets the running download stop with OperationCanceledException, which is
            // handled quietly.
            _cts?.Cancel();
        }

        public string NavigableName { get { return Resources.DownloadData; } }

        private void StartDownload(TestId testId)
        {
            // The token source is created before the null check, so even an early return replaces
            // the previous one.
            ErrorMessage = null;
            ErrorOccurs = false;
            _cts = new CancellationTokenSource();

            if (testId == null)
            {
                Debug.WriteLine("No test id provided to StartDownload");
                return;
            }
            _dispatcherHelper.CheckBeginInvokeOnUI(
                async () =>
                {
                    try
                    {
                        // A mocked device with no selected port is given "COM1" as its port name.
                        string comPortName = ComPort != null ? ComPort.Name : (IsMock() ? "COM1" : null);
                        var testDetails = await _testController.DownloadDataFromPassiveDeviceAsync(_cts.Token, testId,
                            comPortName, ProgressCallback);

                        // Check if there exist the same test on DB, than we will ask user, 
                        // if he want to rewrite it or create a new one
                        // Need if user navigated forward and back
                        var existedTestId = _testController.FindTests(testDetails.DeviceId, testDetails.DeviceTestId)
                            .FirstOrDefault(t => !t.Equals(testDetails.Id));
                        if (existedTestId != null)
                        {
                            // The task result is true when the user picks the KeepExisting button.
                            bool keepExisting = _dialogService.ShowMessage(Resources.OldDeviceTestExist, Resources.Confirmation, Resources.KeepExisting, Resources.CreateNew, null).Result;
                            if (keepExisting)
                            {
                                // Modify existed one --> copy downloaded data from the new 
                                // to the old, remove the new one
                                TestDetails existedTestDetailed = _testController.GetTestDetails(existedTestId);
                                // The new results are moved into the older record, which is marked
                                // not synchronized; the new record is dropped and the older one is
                                // used from here on.
                                existedTestDetailed.RawResults = testDetails.RawResults;
                                existedTestDetailed.Results = testDetails.Results;
                                existedTestDetailed.IsSynchronized = false;
                                _testController.ForceDropTest(testDetails.Id);
                                testDetails = existedTestDetailed;
                            }
                            else
                            {
                                // If the response is negative, reload the device and set all data of the test to blank
                                _testController.ClearDownloadedData(existedTestId);

                                var existedTestDetailed = _testController.GetTestDetails(existedTestId);
                                if (existedTestDetailed.ExtId != null)
                                {
                                    existedTestDetailed.ExtId = null;
                                }
                                _testController.UpdateTestDetails(existedTestId, existedTestDetailed);

                                // Continue work with new tests
                            }
                        }

                        // Saves whichever record was chosen above.
                        _testController.UpdateTestDetails(testDetails.Id, testDetails);

                        // When TestResults is already on top it goes back to it. Otherwise the top
                        // record is popped before TestResults is opened with the new details.
                        NavigationRecord page = _navigationService.NavigationStack.Peek();
                        if (page.Page.Equals("TestResults"))
                        {
                            //It could happen if device was selected from device details on Test Results page
                            _navigationService.Back();
                        }
                        else
                        {
                            _navigationService.NavigationStack.Pop();
                            _navigationService.NavigateTo("TestResults", testDetails, false);
                        }                        
                    }
                    catch (OperationCanceledException)
                    {
                        //nothig to. Operation was cancelled and just return
                        IsDownloading = false;
                    }
                    catch (DeviceCommunicationException devCommException)
                    {
                        // A communication failure is shown inline and the page stays open, so the
                        // user can pick another port, which restarts the download.
                        IsDownloading = false;
                        ErrorOccurs = true;
                        ErrorMessage = devCommException.Message;
                    }
                    catch (WrongDeviceTypeException wrongDeviceType)
                    {
                        // A wrong device type or a download with no data shows a dialog and then
                        // leaves the page when that is possible.
                        IsDownloading = false;
                        await ExceptionHandlerHelper.ShowExceptionDialogIfNeed(this, _dialogService, wrongDeviceType);
                        if (_navigationService.CanGoBack())
                        {
                            _navigationService.Back();
                        }
                    }
                    catch (NoDataException noDataException)
                    {
                        IsDownloading = false;
                        await ExceptionHandlerHelper.ShowExceptionDialogIfNeed(this, _dialogService, noDataException);
                        if (_navigationService.CanGoBack())
                        {
                            _navigationService.Back();
                        }
                    }
                    catch (Exception exception)
                    {
                        // Any other failure shows a dialog and sends a report only if the dialog
                        // asks for one; the page stays open.
                        IsDownloading = false;
                        var isReportNeed =
                             await ExceptionHandlerHelper.ShowExceptionDialogIfNeed(this, _dialogService, exception);
                        if (isReportNeed)
                        {
                            ExceptionHandlerHelper.SendReportAboutException(this, exception);
                        }
                    }

                    // Needed because the error auto-properties do not notify on their own.
                    OnPropertyChanged(nameof(ErrorOccurs));
                    OnPropertyChanged(nameof(ErrorMessage));
                });
        }

        /// <summary>
        /// Sent through the messenger rather than set directly; HandleMessage receives it and
        /// applies it on the UI thread.
        /// </summary>
        private void ProgressCallback(DownloadDataProgress progress)
        {
            Messenger.Default.Send(new NotificationMessage<ProgressMessage>(
                new ProgressMessage(progress.ProgressPercentage),
                progress.Message));
        }

        private void reInitDownload()
        {
            // Stops the current run before StartDownload replaces the token source with a fresh
            // one.
            _cts?.Cancel();
            StartDownload(TestId);
        }

        private void SerialPortController_OnPortDisconnected(object sender, SerialPortControllerEventArgs e)
        {
            // Removes the entry by name; the current ComPort selection is left as it is even when
            // that port is removed.
            var removedPort = AvailableComPorts.FirstOrDefault(p => p.Name.Equals(e.PortName));
            if (removedPort != null)
            {
                AvailableComPorts.Remove(removedPort);
            }
        }

        private void SerialPortController_OnPortConnected(object sender, SerialPortControllerEventArgs e)
        {
            // Only COM-type ports are handled; other connections leave the list unchanged.
            if (e.SerialPortType != SerialPortType.COM) return;

            // The selection is saved because FillPortsList clears and rebuilds the collection.
            var selectedComPort = ComPort;
            FillPortsList();
            // A progress of zero means no download progress has been reported, so a newly
            // connected port may be selected through the setter, which can start the download. An
            // existing selection is kept.
            if (Progress == 0)
            {
                var addedPort = AvailableComPorts.FirstOrDefault(p => p.Name.Equals(e.PortName));
                if (addedPort != null)
                {
                    if (_comPort == null)
                    {
                        ComPort = addedPort;
                    }
                    else
                    {
                        ComPort = selectedComPort;
                    }                   
                }
                
            }
            else
            {
                // While a download is running, the field is set directly to the rebuilt entry with
                // the same name, bypassing the setter so the download is not restarted. It becomes
                // null if that name is gone.
                var oldComPort = AvailableComPorts.FirstOrDefault(p => p.Name.Equals(selectedComPort?.Name));
                _comPort = oldComPort;
            }
            
            // Notified explicitly because the direct field assignment above raises nothing.
            OnPropertyChanged(nameof(AvailableComPorts));
            OnPropertyChanged(nameof(ComPort));
        }

        private void HandleMessage(NotificationMessage<ProgressMessage> msg)
        {
            Debug.WriteLine($"Progress: {msg.Content.Progress}, message: {msg.Notification}");

            // Messages may arrive off the UI thread, so the bound properties are set through the
            // dispatcher. The first message switches IsDownloading on, and a report of 70 percent
            // sets Progress to 70.
            _dispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                IsDownloading = true;
                Progress = msg.Content.Progress;
                Message = msg.Notification;
            });
        }
    }
}
