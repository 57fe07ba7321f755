namespace Spruce.BusinessLayer.Model.Settings
{
    /// <summary>
    /// Where the web service is and the route prefixes WebsiteApi builds its addresses from.
    /// </summary>
    public class WebApiConfiguration
    {
        public string BaseUrl { get; set; }

        public string ApiVersion { get; set; }

        public string Acount { get; set; }

        public string TesterManagement { get; set; }

        public string TestDetailsManagement { get; set; }
    }
}
