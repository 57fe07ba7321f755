using System.Threading.Tasks;
using GarvoNix.Core;
using GarvoNix.Core.BusinessLogic;
using GarvoNix.Tests.Support;
using Spruce.BusinessLayer.Model.Exceptions;
using Spruce.Mocks;
using Xunit;
using Api = Spruce.BusinessLayer.WebsiteApi.WebsiteApi;

namespace GarvoNix.Tests.Sync
{
    [Collection("WebService")]
    public class LoginControllerTests
    {
        private readonly WebServiceFixture _service;

        public LoginControllerTests(WebServiceFixture service)
        {
            _service = service;
        }

        [Fact]
        public async Task TesterSignsInThenOut()
        {
            var settings = new UserSettings { Email = WebServiceFixture.Email };
            var api = new Api(_service.Configuration, settings, new MockLogger());
            var login = new LoginController(api, settings, new MockLogger());
            // A wrong password raises AutorizationException instead of returning a token.
            await Assert.ThrowsAsync<AutorizationException>(() => login.LogIn(WebServiceFixture.Email, "wrong"));

            // The returned token is stored in settings, which the API was built over, so the API
            // sees the session.
            settings.SessionToken = await login.LogIn(WebServiceFixture.Email, WebServiceFixture.Password);

            Assert.True(api.IsLoggedIn());
            Assert.Equal("5d8f2a61c3e4b7a9d0f1e2c3", settings.SessionToken.UserId);

            login.LogOut();

            Assert.False(api.IsLoggedIn());
            // Logging out clears the token inside the session but keeps the session object itself.
            Assert.Null(settings.SessionToken.Token);
        }
    }
}
