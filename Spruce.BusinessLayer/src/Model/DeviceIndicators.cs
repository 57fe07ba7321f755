namespace Spruce.BusinessLayer
{
    /// <summary>
    /// The two coloured indicators of a monitor.
    /// </summary>
    public struct DeviceIndicators
    {
        public DeviceIndicators(bool red, bool green)
        {
            Red = red;
            Green = green;
        }

        public bool Red { get; }

        public bool Green { get; }
    }
}
