/*
 * JSON bodies for reports: the response holding a report link, and the request that emails a
 * report with recipients, copies and layout.
 */
using Newtonsoft.Json;

namespace Spruce.BusinessLayer.WebsiteApi
{
    public class ReportUrlRersponseDto
    {
        [JsonProperty(PropertyName = "link")]
        public string Link { get; set; }
    }

    public class SendEmailReportDto
    {
        [JsonProperty(PropertyName = "recipients")]
        public string[] Recipients { get; set; }
        [JsonProperty(PropertyName = "inCopy")]
        public string[] InCopy { get; set; }
        [JsonProperty(PropertyName = "layout")]
        public string Layout { get; set; }
    }
}
