/*
 * Holds a test identifier together with a flag for completing that test.
 */
using Spruce.BusinessLayer;

namespace GarvoNix.Core.ViewModel
{
    public class ActiveDeviceDownloadParams
    {
        public TestId TestId { get; set; }
        public bool CompleteTest { get; set; }
    }
}
