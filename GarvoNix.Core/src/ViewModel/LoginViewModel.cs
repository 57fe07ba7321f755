/*
 * Drives the login screen: the email and password feed an async login command that asks the login
 * controller for a session token. If the token reports an unconfirmed user agreement, navigation
 * goes to an agreement page carrying a callback that completes the login; otherwise the login
 * completes at once. Completing stores the token in the shared user settings, announces the
 * logged-in state, opens the device list, fills profile fields from the website API and announces
 * the profile change. Email and the remember-me flag live in the user settings, while the password
 * stays in this object only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Spruce.BusinessLayer.Interfaces;
using Spruce.BusinessLayer.Model.Session;
using Spruce.BusinessLayer.WebsiteApi;
using GarvoNix.Core.Messages;
using GarvoNix.Core.Properties;
using GarvoNix.Core.ViewModel.Utils;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;

namespace GarvoNix.Core.ViewModel
{
    public class LoginViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly IUserSettings _userSettings;
        private readonly ILoginController _loginController;
        private readonly IWebsiteApi _websiteApi;
        private string _email;
        private ICommand _forgotLoginCommand;
        private IAsyncCommand _loginCommand;
        private string _password;

        public LoginViewModel(INavigationService navigationService, ILoginController loginController, IUserSettings userSettings, IDialogService dialogService, IWebsiteApi websiteApi)
        {
            _userSettings = userSettings;
            _navigationService = navigationService;
            _loginController = loginController;
            _dialogService = dialogService;
            _websiteApi = websiteApi;
            // The version label is the resource prefix followed by the file version of the
            // executing assembly.
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location);
            Version = Resources.Version + fvi.FileVersion;
        }

        public IAsyncCommand LoginCommand
        {
            get
            {
                // Any exception from the login call or from a direct FinishLogin goes to the
                // helper, which shows a dialog if needed; a report is sent only when the helper
                // returns true.
                async System.Threading.Tasks.Task Login(System.Threading.CancellationToken token)
                {
                    try
                    {
                        SessionToken sessionToken = await _loginController.LogIn(Email, Password);
                        if (!sessionToken.IsAgreementConfirmed)
                        {
                            // The Action lets the agreement page finish the login later through
                            // FinishLogin; the second item is the agreement URL from the token.
                            var eulaParam = Tuple.Create<Action, string>(async () => { await FinishLogin(sessionToken); }, sessionToken.AgreementUrl);
                            _navigationService.NavigateTo("LoginUserAgreement", eulaParam, true);
                        }
                        else
                        {
                            await FinishLogin(sessionToken);
                        }
                    }
                    catch (Exception ex)
                    {
                        bool isReportNeed = await ExceptionHandlerHelper.ShowExceptionDialogIfNeed(this, _dialogService, ex);
                        if (isReportNeed)
                        {
                            ExceptionHandlerHelper.SendReportAboutException(this, ex);
                        }
                    }
                }

                // The command is created on first read and cached, so later reads return the same
                // instance; it can execute only when both Email and Password are non-empty.
                return _loginCommand ??
                       (_loginCommand = AsyncCommand.Create(Login, canExecute => (!string.IsNullOrEmpty(Email) && !string.IsNullOrEmpty(Password))));
            }
        }

        public async System.Threading.Tasks.Task FinishLogin(SessionToken sessionToken)
        {
            // The token must be stored first because FillUserProfile reads it back from the
            // settings for the profile request.
            _userSettings.SessionToken = sessionToken;
            ProcessSuccessLogin();
            await FillUserProfile();
            Messenger.Default.Send(new NotificationMessage<ProfileChanged>(new ProfileChanged { UserSettings = _userSettings }, "Profile has been changed"));
            // Asks WPF to re-evaluate every command's CanExecute, since the login changed
            // application state.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        private async System.Threading.Tasks.Task FillUserProfile()
        {
            // Any failure here is swallowed, so a login still succeeds with the previously stored
            // profile values.
            try
            {
                var profile = await _websiteApi.GetMyProfileAsync(_userSettings.SessionToken);
                IEnumerable<SpruceTimeZone> timeZones = await _websiteApi.SearchTimeZones();
                // A null profile or a null field keeps the value already in the settings.
                _userSettings.TesterFirstName = profile?.FirstName ?? _userSettings.TesterFirstName;
                _userSettings.TesterLastName = profile?.LastName ?? _userSettings.TesterLastName;
                _userSettings.CompanyName = profile?.CompanyName ?? _userSettings.CompanyName;
                _userSettings.TimeZoneId = profile?.TimeZoneId ?? _userSettings.TimeZoneId;
                _userSettings.UnitOfMeasarue = profile?.UnitOfMeasure ?? _userSettings.UnitOfMeasarue;
                // The abbreviation comes from the zone list entry whose Id matches the resulting
                // TimeZoneId; with no match it becomes null.
                var timeZone = timeZones.FirstOrDefault((t) => t.Id.Equals(_userSettings.TimeZoneId));
                _userSettings.TimeZoneAbbr = timeZone?.Abbr;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public ICommand ForgotLoginCommand
        {
            get
            {
                return _forgotLoginCommand ??
                       (_forgotLoginCommand = new RelayCommand(o =>
                       {
                           // When no URL is configured, a built-in default address is opened
                           // instead.
                           var url = _userSettings.ForgotPasswordUrl;
                           System.Diagnostics.Process.Start(url ?? "http://dev-server.example/login");
                       }));
            }
        }
        public string ForgotPasswordLink
        {
            get { return _userSettings.ForgotPasswordUrl ?? "http://dev-server.example/login"; }
        }

        public string SpruceCloudLink
        {
            get { return _userSettings.SpruceCloudUrl ?? "http://cloud.example"; }
        }

        public string Email
        {
            get
            {
                return _userSettings.Email;
            }
            set
            {
                // Unchanged values return early to avoid redundant change notifications; the value
                // is written straight into the shared settings.
                if (value == _userSettings.Email) return;
                _userSettings.Email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public string Version { get; private set; }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                // The password lives only in this field and is never written to the user settings.
                if (value == _password) return;
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public bool RememberMe
        {
            get
            {
                return _userSettings.RememberMe;
            }
            set
            {
                if (value == _userSettings.RememberMe) return;
                _userSettings.RememberMe = value;
                OnPropertyChanged(nameof(RememberMe));
            }
        }
        private void ProcessSuccessLogin()
        {
            // This is sent before the profile is filled, so listeners receive settings whose
            // profile fields may not be updated yet.
            var status = new LoginStatus { Status = LoginStatusEnum.LoggedIn, UserSettings = _userSettings };
            Messenger.Default.Send(new NotificationMessage<LoginStatus>(status, "User " + Email + " is logged in"));
            // The device list opens before FillUserProfile runs, so the profile update finishes
            // after navigation.
            _navigationService.NavigateTo("DeviceList", null, true);
        }
    }
}
