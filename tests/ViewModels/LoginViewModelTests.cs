using System.Threading.Tasks;
using GarvoNix.Core;
using GarvoNix.Core.BusinessLogic;
using GarvoNix.Core.Device;
using GarvoNix.Core.Navigation;
using GarvoNix.Core.ViewModel;
using GarvoNix.Tests.Support;
using Spruce.BusinessLayer.WebsiteApi;
using Spruce.Mocks;
using Xunit;

namespace GarvoNix.Tests.ViewModels
{
    [Collection("WebService")]
    public class LoginViewModelTests
    {
        private readonly WebServiceFixture _service;

        public LoginViewModelTests(WebServiceFixture service)
        {
            _service = service;
        }

        /// <summary>
        /// The stand-in's account has not accepted the agreement yet, so signing in shows it. Going
        /// on to the device list (accepting, or an account that has accepted) runs
        /// LoginViewModel.FinishLogin, which calls CommandManager: Mono cannot compile that method.
        /// </summary>
        [Fact]
        public async Task SigningInShowsTheUserAgreementOfTheAccount()
        {
            var settings = new UserSettings { Email = WebServiceFixture.Email };
            var logger = new MockLogger();
            var api = new WebsiteApi(_service.Configuration, settings, logger);
            var navigation = new NavigationService(new DevicesController(null, logger, new SerialPorts(), null), null,
                null, type => null, settings, null, null, null, api);
            var window = new MainWindowViewModel(new BreadCrumbsViewModel(navigation));
            navigation.ShowViewModelAction = window.ShowViewModel;
            var login = new LoginViewModel(navigation, new LoginController(api, settings, logger), settings, null, api)
            {
                Password = WebServiceFixture.Password
            };

            await login.LoginCommand.ExecuteAsync(null);

            Assert.Equal(Pages.LoginUserAgreement, navigation.CurrentNavigationPage.Page);
            Assert.Equal("https://example.com/eula", Assert.IsType<UserAgreementViewModel>(window.CurrentViewModel).EulaUrl);
        }
    }
}
