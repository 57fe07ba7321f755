/*
 * Message carrying the name of the device view that became current.
 */
namespace GarvoNix.Core.ViewModel.Messages
{
    public class CurrentDeviceViewChangedMessage
    {
        public CurrentDeviceViewChangedMessage()
        {
        }

        public string DeviceViewName { get; set; }
    }
}
