/*
 * Carries only a test id and compares by reference.
 */
namespace Spruce.BusinessLayer.WebsiteApi
{
    public class UploadTestDetailsDto
    {
        public string id { get; set; }
    }
}
