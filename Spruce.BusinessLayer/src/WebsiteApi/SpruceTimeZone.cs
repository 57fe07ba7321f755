/*
 * Time-zone entry. HumanReadable joins abbreviation, display name and base offset with single
 * spaces, and a null part becomes empty text.
 */
namespace Spruce.BusinessLayer.WebsiteApi
{
    public class SpruceTimeZone
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public string BaseUtcOffset { get; set; }
        public string Abbr { get; set; }

        public string HumanReadable
        {
            get => Abbr + " " + DisplayName + " " + BaseUtcOffset;
        }
    }
}
