/*
 * Binds one HttpClient to a session token. The constructor replaces the default User-Agent with a
 * fixed client name and version and sets a Bearer authorization header from the token, so every
 * request sent through Client carries both.
 */
using Spruce.BusinessLayer.Model.Session;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Spruce.BusinessLayer.WebsiteApi
{
    internal class HttpSession
    {
        internal HttpSession(SessionToken token)
        {
            Token = token;
            Client = new HttpClient();
            Client.DefaultRequestHeaders.UserAgent.Clear();
            Client.DefaultRequestHeaders.UserAgent.Add(
                new ProductInfoHeaderValue(ClientName, ClientVersion));
            Client.DefaultRequestHeaders.Authorization = new
                AuthenticationHeaderValue("Bearer", Token.Token);
        }

        private const string ClientName = "BelnoDorDesktop";
        private const string ClientVersion = "1.0";

        public HttpClient Client { get; private set; }
        public SessionToken Token { get; private set; }
    }

}
