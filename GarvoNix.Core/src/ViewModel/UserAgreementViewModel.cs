using System;
using System.Windows.Input;
using Spruce.BusinessLayer.Interfaces;
using GarvoNix.Core.ViewModel.Utils;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The end-user license agreement a tester accepts once, during the first sign-in: accepting
    /// tells the web service and finishes the sign-in; declining goes back to the sign-in page.
    /// </summary>
    public class UserAgreementViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IWebsiteApi _websiteApi;
        private readonly IDialogService _dialogService;
        private readonly Action _finishLogin;
        private bool _isAccepting;
        private ICommand _acceptCommand;
        private ICommand _declineCommand;

        public UserAgreementViewModel(INavigationService navigationService, IWebsiteApi websiteApi,
            IDialogService dialogService, Action finishLogin, string eulaUrl)
        {
            _navigationService = navigationService;
            _websiteApi = websiteApi;
            _dialogService = dialogService;
            _finishLogin = finishLogin;
            EulaUrl = eulaUrl;
        }

        /// <summary>
        /// Where the agreement's text is.
        /// </summary>
        public string EulaUrl { get; }

        public bool IsAccepting
        {
            get { return _isAccepting; }
            private set
            {
                if (value == _isAccepting) return;
                _isAccepting = value;
                OnPropertyChanged();
            }
        }

        public ICommand AcceptCommand => _acceptCommand ?? (_acceptCommand = AsyncCommand.Create(async t =>
        {
            IsAccepting = true;
            try
            {
                await _websiteApi.SendAgreementConfirmationNotfication();
            }
            catch (Exception ex)
            {
                bool isReportNeed = await ExceptionHandlerHelper.ShowExceptionDialogIfNeed(this, _dialogService, ex);
                if (isReportNeed)
                {
                    ExceptionHandlerHelper.SendReportAboutException(this, ex);
                }

                return;
            }
            finally
            {
                IsAccepting = false;
            }

            _finishLogin?.Invoke();
        }, o => !IsAccepting));

        public ICommand DeclineCommand => _declineCommand ?? (_declineCommand = new RelayCommand(
            o => _navigationService.NavigateTo(Pages.Login), o => !IsAccepting));
    }
}
