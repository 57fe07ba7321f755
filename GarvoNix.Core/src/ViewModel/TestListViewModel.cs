/*
 * Keeps the observable list of test view models for a list screen, along with a progress value and
 * a message fed by download callbacks. ProgressCallback broadcasts a progress notification through
 * the default messenger, and HandleMessage receives it and applies it to Progress and Message on
 * the UI thread. Add and AddActive wrap test details in view models and pass each one a callback
 * that removes it from Tests. NoData is true only after Inited is set and while Tests is empty,
 * and its change is raised on every collection change and every Inited assignment.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using GalaSoft.MvvmLight.Messaging;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using GarvoNix.Core.Interfaces;
using GarvoNix.Core.ViewModel.Messages;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;

namespace GarvoNix.Core.ViewModel
{
    public class TestListViewModel : ViewModelBase
    {
        private readonly ISyncController _syncController;
        private readonly INavigationService _navigationService;
        private readonly ITestController _testController;
        private readonly IWebsiteApi _webApi;
        private TestViewModelBase _selected;
        private IDialogService _dialogSevice;
        private bool _init;
        private string _message;
        private int _progress;
        private readonly IDispatcherHelper _dispatcherHelper;
        public ObservableCollection<TestViewModelBase> Tests { get; }

        public TestViewModelBase Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                // Assigning an equal value leaves the field alone and raises no change
                // notification.
                if (Equals(value, _selected)) return;
                _selected = value;
                OnPropertyChanged("Selected");
            }
        }

        public TestListViewModel()
        {
            // Outside design mode this constructor throws. Inside it, five placeholder tests are
            // added and the list is marked initialized, so NoData reads false.
            if (IsInDesignModeStatic)
            {
                Tests = new ObservableCollection<TestViewModelBase>();
                for (var i = 0; i < 5; i++)
                {
                    Tests.Add(new TestViewModel());
                }
                _init = true;
            }
            else
            {
                throw new Exception("Design-time only constructor!");
            }
        }

        public TestListViewModel(INavigationService navigationService, ITestController testController,
            IWebsiteApi webApi, IDialogService dialogSevice, ISyncController syncController,
            IDispatcherHelper dispatcherHelper)
        {
            _syncController = syncController;
            _navigationService = navigationService;
            _testController = testController;
            _webApi = webApi;
            _dialogSevice = dialogSevice;
            Tests = new ObservableCollection<TestViewModelBase>();
            // NoData depends on Tests.Count, so every add, remove or reset of the collection
            // re-raises it.
            Tests.CollectionChanged += (s, e) => OnPropertyChanged("NoData");
            _init = false;
            _dispatcherHelper = dispatcherHelper;
            // The handler is registered on the default messenger with this instance as recipient,
            // so it receives every notification of this message type, from any sender.
            Messenger.Default.Register<NotificationMessage<ProgressMessage>>(this, HandleMessage);
        }

        private void HandleMessage(NotificationMessage<ProgressMessage> msg)
        {
            Debug.WriteLine($@"Progress: {msg.Content.Progress}, message: {msg.Notification}");
            // Property setters run through the dispatcher helper, so messages sent from a
            // background thread still update bound properties on the UI thread.
            _dispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                Progress = msg.Content.Progress;
                Message = msg.Notification;
            });
        }

        public void Add(TestDetails details)
        {
            // The lambda lets the created view model remove itself from Tests.
            Tests.Add(new TestViewModel(_navigationService, _testController, details, tvm => Tests.Remove(tvm as TestViewModel), _dialogSevice, _syncController));
        }

        public void AddActive(TestDetails details, IActiveDeviceController active)
        {
            Tests.Add(new ActiveTestViewModel(active, _navigationService, details, tvm => Tests.Remove(tvm as TestViewModel), _dialogSevice, _syncController));
        }

        public void Remove(TestViewModel model)
        {
            Tests.Remove(model);
        }

        public bool Inited
        {
            get { return _init; }
            set
            {
                _init = value;
                // Setting Inited to false also sets Progress to 0 and Message to empty.
                if (!_init)
                {
                    Progress = 0;
                    Message = string.Empty;
                }
                // Both notifications are raised even when the assigned value equals the current
                // one.
                OnPropertyChanged("Inited");
                OnPropertyChanged("NoData");
            }
        }

        /// <summary>
        /// For example, Inited true with zero tests gives true. An empty list before Inited is set
        /// gives false.
        /// </summary>
        public bool NoData => Inited && Tests.Count == 0;

        public int Progress
        {
            get { return _progress; }
            set
            {
                if (value == _progress) return;
                _progress = value;
                OnPropertyChanged("Progress");
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                if (value == _message) return;
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        public void ProgressCallback(DownloadDataProgress progress)
        {
            // The percentage goes into the ProgressMessage and the text into the notification
            // string; HandleMessage later applies both.
            Messenger.Default.Send(new NotificationMessage<ProgressMessage>(new ProgressMessage(progress.ProgressPercentage), progress.Message));
        }    
    }
}
