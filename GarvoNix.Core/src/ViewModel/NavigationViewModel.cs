/*
 * Drives the main navigation panel. It tracks sign-in state from login messages on the default
 * messenger, exposes commands that open named views, and reports how many test results wait to
 * sync. The constructor subscribes to the sync controller's count-changed event and to three
 * message types before choosing the starting view, so a login message it sends itself reaches its
 * own handler. Sync progress lives in NotInSynchronizing, and CanSync combines it with the
 * signed-in flag. Waiting counts are re-read from the sync controller on every binding read, so
 * refreshing only needs change notifications.
 */
using GalaSoft.MvvmLight.Messaging;
using Spruce.BusinessLayer.Interfaces;
using GarvoNix.Core.Interfaces;
using GarvoNix.Core.Properties;
using GarvoNix.Core.ViewModel.Messages;
using System;
using System.Windows;
using System.Windows.Input;

namespace GarvoNix.Core.ViewModel
{
    public class NavigationViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IUserSettings _settings;
        private readonly IWebsiteApi _websiteApi;
        /// <summary>
        /// Set only in HandleLoginMessage, where it becomes true only for a LoggedIn status;
        /// starting false keeps syncing off until such a message arrives.
        /// </summary>
        private bool _canSync = false;
        private ICommand _appSettingsCommand;
        private ICommand _helpCommand;

        private ICommand _listDevicesCommand;
        private bool _loggedIn;
        private ICommand _myProfileCommand;
        private ICommand _signInCommand;
        private ICommand _signOutCommand;
        private ICommand _exitCommand;
        private ICommand _syncAllCommand;
        private ISyncController _syncController;
        private string _user;

        public NavigationViewModel(INavigationService navigationService, IWebsiteApi websiteApi, IUserSettings settings, ISyncController syncController)
        {
            // Sample values so the designer shows the signed-in layout.
            if (IsInDesignModeStatic)
            {
                LoggedIn = true;
                User = "someone@example.com";
            }

            _navigationService = navigationService;
            _websiteApi = websiteApi;
            _settings = settings;
            _syncController = syncController;
            // Pending-count changes from the sync controller only raise notifications; the getters
            // fetch the new counts.
            _syncController.OnWaitingSyncCountChanged += OnOnWaitingSyncCountChanged;

            // Clearing NotInSynchronizing before the await makes CanExecute false, so a second run
            // cannot start while one is running; the finally restores it whether or not
            // SyncAllTests throws.
            SyncAllCommand = AsyncCommand.Create(async (t) =>
                    {
                        // NotInSynchronizing is a plain auto-property, so its dependants are
                        // notified by hand.
                        NotInSynchronizing = false;
                        OnPropertyChanged("NotInSynchronizing");
                        OnPropertyChanged("Synchronizing");
                        OnPropertyChanged("CanSync");
                        SyncResult result = new SyncResult(false, 0, false);
                        try
                        {
                            result = await _syncController.SyncAllTests();
                        }
                        catch (Exception e)
                        {
                            Messenger.Default.Send(new NotificationMessage<SyncResult>(result, "Sync ended"));
                        }
                        finally
                        {
                            NotInSynchronizing = true;
                        }


                        // The getters re-query the controller, so these notifications refresh the
                        // count badge and button states after the run.
                        OnPropertyChanged("NotInSynchronizing");
                        OnPropertyChanged("TotalWaitingSync");
                        OnPropertyChanged("IsNeedToSync");
                        OnPropertyChanged("Synchronizing");
                        OnPropertyChanged("CanSync");
                    },
                (x) => NotInSynchronizing);


            Messenger.Default.Register<NotificationMessage<LoginStatus>>(this,
                HandleLoginMessage);

            // If the current device view message changes, we need to update the UI
            Messenger.Default.Register<CurrentDeviceViewChangedMessage>(this,
                m =>
                {
                    // ViewDeviceCommand builds a new command on every read, so raising it makes
                    // bindings fetch one with a freshly evaluated CanExecute.
                    OnPropertyChanged("ViewDeviceCommand");
                    // ViewDeviceButtonText has no notifying setter, so the formatted text is
                    // announced manually below.
                    ViewDeviceButtonText = string.Format(Resources.ViewDeviceButtonTemplate, m.DeviceViewName);
                    OnPropertyChanged("ViewDeviceButtonText");
                    OnPropertyChanged("ViewDeviceVisible");
                }, false);

            Messenger.Default.Register<NotificationMessage<SyncResult>>(this,
                HandleSyncMessage);

            // An existing session is broadcast as a LoggedIn message carrying the injected
            // settings; HandleLoginMessage, registered above, then sets the user and opens the
            // device list.
            if (_websiteApi.IsLoggedIn())
            {
                //assume we are already logged in
                Messenger.Default.Send(new NotificationMessage<LoginStatus>(
                    new LoginStatus {Status = LoginStatusEnum.LoggedIn, UserSettings = _settings},
                    "Already logged in"));
            }
            else
            {
                // With no session the panel resets and the login view opens; _canSync keeps its
                // initial false.
                LoggedIn = false;
                User = null;
                _navigationService.NavigateTo("Login", null, true);
            }
        }

        private void OnOnWaitingSyncCountChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        #region LoginLogout

        public bool NotLoggedIn => !_loggedIn;

        public bool LoggedIn
        {
            get { return _loggedIn; }
            set
            {
                // Equal values return early, so repeated login messages raise no notifications.
                if (value == _loggedIn)
                    return;

                _loggedIn = value;
                OnPropertyChanged("LoggedIn");
                OnPropertyChanged("NotLoggedIn");
                // Raising the command names makes bound controls re-read them and re-run their
                // LoggedIn-based CanExecute checks.
                OnPropertyChanged("ListDevicesCommand");
                OnPropertyChanged("ViewDeviceCommand");
                OnPropertyChanged("AppSettingsCommand");
                OnPropertyChanged("SyncAllCommand");
            }
        }

        public bool NotInSynchronizing { get; set; } = true;

        public bool Synchronizing
        {
            get { return !NotInSynchronizing; }
        }

        /// <summary>
        /// True only when the last login message had LoggedIn status and no sync is running.
        /// </summary>
        public bool CanSync
        {
            get { return _canSync && NotInSynchronizing; }
        }

        public bool IsNeedToSync
        {
            // Queried on every read with no caching; for example, three waiting results give true
            // here and "3" from TotalWaitingSync.
            get { return _syncController.CountUnsynchronizedTestDetails() > 0; }
        }

        public string TotalWaitingSync
        {
            get { return _syncController.CountUnsynchronizedTestDetails().ToString(); }
        }

        public string TotalWaitingSyncTitle
        {
            get
            {
                return Resources.CountOfNonSynchronized;
            }
        }

        public string User
        {
            get { return _user; }
            set
            {
                if (value == _user)
                    return;

                _user = value;
                OnPropertyChanged("User");
            }
        }

        #endregion

        #region MenuCommands

        public ICommand ListDevicesCommand
            =>
                _listDevicesCommand ??
                (_listDevicesCommand = new NavigationCommand(_navigationService, "DeviceList", null, o => LoggedIn));

        /// <summary>
        /// Not cached, unlike the other navigation commands, so each read yields a new command.
        /// </summary>
        public ICommand ViewDeviceCommand
            => new NavigationCommand(_navigationService, "CurrentDeviceView", null,
                o => _navigationService.HasCurrentDeviceView() && LoggedIn);

        public string ViewDeviceButtonText { get; set; }

        public bool ViewDeviceVisible => _navigationService.HasCurrentDeviceView();

        public ICommand HelpCommand => _helpCommand ??
                                       (_helpCommand = new NavigationCommand(_navigationService, "Help"));

        public ICommand AppSettingsCommand
            =>
                _appSettingsCommand ??
                (_appSettingsCommand = new NavigationCommand(_navigationService, "AppSettings", null, o => LoggedIn));

        /// <summary>
        /// Always enabled; it shuts down the whole application.
        /// </summary>
        public ICommand ExitCommand => _exitCommand ?? (_exitCommand = new RelayCommand(o => Application.Current.Shutdown(), o => true));

        public ICommand SyncAllCommand { get; set; }

        #endregion

        #region MessageHandlers

        private void HandleLoginMessage(NotificationMessage<LoginStatus> msg)
        {
            var status = msg.Content;
            // Statuses other than these two leave LoggedIn, User and the current view unchanged.
            switch (status.Status)
            {
                case LoginStatusEnum.LoggedOut:
                    LoggedIn = false;
                    User = null;
                    _navigationService.NavigateTo("Login", null,true);
                    break;
                case LoginStatusEnum.LoggedIn:
                    LoggedIn = true;
                    // The email comes from the settings carried in the message, which at startup
                    // are the injected settings.
                    User = status.UserSettings.Email;
                    _navigationService.NavigateTo("DeviceList", null, true);
                    break;
            }
            // Any status but LoggedIn, including those the switch ignores, turns syncing off.
            _canSync = msg.Content.Status == LoginStatusEnum.LoggedIn;
            OnPropertyChanged("CanSync");
        }

        private void HandleSyncMessage(NotificationMessage<SyncResult> syncResultMessage)
        {
            UpdateUI();
        }

        /// <summary>
        /// Only raises notifications; every listed property recomputes from the controller or the
        /// flags when read.
        /// </summary>
        private void UpdateUI()
        {
            OnPropertyChanged("TotalWaitingSync");
            OnPropertyChanged("IsNeedToSync");
            OnPropertyChanged("CanSync");
            OnPropertyChanged("NotInSynchronizing");
            OnPropertyChanged("Synchronizing");
        }

        #endregion
    }
}
