/*
 * Login reply holding the session token, a EULA flag and a link.
 */
namespace Spruce.BusinessLayer.WebsiteApi
{
	public class LoginResponseDto
	{
		public string token { get; set; }
		public bool eula { get; set; }
	    public string eulaUrl { get; set; }
    }
}
