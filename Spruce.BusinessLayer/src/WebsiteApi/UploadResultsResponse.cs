/*
 * Maps the JSON key isCompleted onto the PascalCase IsCompleted property.
 */
namespace Spruce.BusinessLayer.WebsiteApi
{
    using Newtonsoft.Json;

    public class UploadResultsResponse
    {
        [JsonProperty("isCompleted")]
        public bool IsCompleted { get; set; }
    }
}
