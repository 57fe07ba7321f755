namespace Spruce.BusinessLayer.Model.Device
{
    public enum ConnectionStatus
    {
        Denied = 1,
        Pending = 2,
        Accepted = 3
    }

    /// <summary>
    /// What an RS2-family monitor tells on connecting.
    /// </summary>
    public class DeviceConnectionInfo
    {
        public ConnectionStatus ConnectionStatus { get; set; }

        public int Model { get; set; }

        public string Serial { get; set; }

        public int QcCount { get; set; }
    }
}
