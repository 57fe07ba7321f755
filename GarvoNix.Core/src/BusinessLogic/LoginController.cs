using System.Threading.Tasks;
using Spruce.BusinessLayer.Interfaces;
using Spruce.BusinessLayer.Model.Session;

namespace GarvoNix.Core.BusinessLogic
{
    /// <summary>
    /// Signs the tester in to the web service and out. The view model keeps the token in the user
    /// settings once the sign-in is finished; signing out forgets it.
    /// </summary>
    public class LoginController : ILoginController
    {
        private readonly IWebsiteApi _webApi;
        private readonly IUserSettings _userSettings;
        private readonly ILogger _logger;

        public LoginController(IWebsiteApi webApi, IUserSettings userSettings, ILogger logger)
        {
            _webApi = webApi;
            _userSettings = userSettings;
            _logger = logger;
        }

        public async Task<SessionToken> LogIn(string email, string password)
        {
            _logger.Log(LogLevel.Info, Subsystem.WebsiteCommunication, "Log in " + email);
            var token = await _webApi.LogInAsync(email, password);
            _logger.Log(LogLevel.Info, Subsystem.WebsiteCommunication, "Logged in " + email);
            return token;
        }

        public void LogOut()
        {
            _logger.Log(LogLevel.Info, Subsystem.WebsiteCommunication, "Log out " + _userSettings.Email);
            _webApi.LogOut(_userSettings.SessionToken);
            _userSettings.SessionToken = new SessionToken();
        }
    }
}
