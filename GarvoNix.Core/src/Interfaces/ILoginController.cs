using System.Threading.Tasks;
using GarvoNix.Core.ViewModel;
using Spruce.BusinessLayer.Model.Session;

namespace Spruce.BusinessLayer.Interfaces
{
    /// <summary>
    /// Signs the tester in to the web service and out.
    /// </summary>
    public interface ILoginController
    {
        Task<SessionToken> LogIn(string email, string password);

        void LogOut();
    }

    /// <summary>
    /// Sent when the tester signs in or out.
    /// </summary>
    public class LoginStatus
    {
        public LoginStatusEnum Status { get; set; }

        public IUserSettings UserSettings { get; set; }
    }
}
