/*
 * Holds the email and password sent as login credentials.
 */
namespace Spruce.BusinessLayer.WebsiteApi
{
    internal class LoginDto
    {
        public string email { get; set; }
        public string password { get; set; }
    }
}
