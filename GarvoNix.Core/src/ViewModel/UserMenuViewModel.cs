using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Spruce.BusinessLayer.Interfaces;
using GarvoNix.Core.Messages;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The menu of the signed-in tester: who it is, the tester's profile, and signing out.
    /// </summary>
    public class UserMenuViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly ILoginController _loginController;
        private readonly IUserSettings _userSettings;
        private bool _loggedIn;
        private ICommand _myProfileCommand;
        private ICommand _signOutCommand;

        public UserMenuViewModel(INavigationService navigationService, ILoginController loginController,
            IUserSettings userSettings, IWebsiteApi websiteApi)
        {
            _navigationService = navigationService;
            _loginController = loginController;
            _userSettings = userSettings;
            // the menu may be made after the sign-in message of a kept session has been sent
            _loggedIn = websiteApi.IsLoggedIn();

            Messenger.Default.Register<NotificationMessage<LoginStatus>>(this, HandleLoginMessage);
            Messenger.Default.Register<NotificationMessage<ProfileChanged>>(this, m => UpdateUser());
        }

        public bool LoggedIn
        {
            get { return _loggedIn; }
            private set
            {
                if (value == _loggedIn) return;
                _loggedIn = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The tester's first and last name, or the e-mail while the profile is not read yet.
        /// </summary>
        public string UserName
        {
            get
            {
                var name = string.Join(" ", _userSettings.TesterFirstName, _userSettings.TesterLastName).Trim();
                return string.IsNullOrEmpty(name) ? _userSettings.Email : name;
            }
        }

        public string Email => _userSettings.Email;

        public string CompanyName => _userSettings.CompanyName;

        public ICommand MyProfileCommand => _myProfileCommand ??
                                            (_myProfileCommand = new NavigationCommand(_navigationService, Pages.MyProfile, null, o => LoggedIn));

        /// <summary>
        /// Signs the tester out; the LoggedOut message brings the sign-in page.
        /// </summary>
        public ICommand SignOutCommand => _signOutCommand ?? (_signOutCommand = new RelayCommand(o =>
        {
            _loginController.LogOut();
            var status = new LoginStatus { Status = LoginStatusEnum.LoggedOut, UserSettings = _userSettings };
            Messenger.Default.Send(new NotificationMessage<LoginStatus>(status, "User " + _userSettings.Email + " is logged out"));
        }, o => LoggedIn));

        private void HandleLoginMessage(NotificationMessage<LoginStatus> msg)
        {
            LoggedIn = msg.Content.Status == LoginStatusEnum.LoggedIn;
            UpdateUser();
        }

        private void UpdateUser()
        {
            OnPropertyChanged(nameof(UserName));
            OnPropertyChanged(nameof(Email));
            OnPropertyChanged(nameof(CompanyName));
        }
    }
}
