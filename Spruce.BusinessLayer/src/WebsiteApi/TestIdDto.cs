/*
 * Pairs a device serial number with a device test id, visible only inside this assembly.
 */
namespace Spruce.BusinessLayer.WebsiteApi
{
    class TestIdDto
    {
        public TestIdDto(string serialNumber, string deviceTestId)
        {
            this.serialNumber = serialNumber;
            this.deviceTestId = deviceTestId;
        }

        public string serialNumber { get; set; }
        public string deviceTestId { get; set; }
    }
}
