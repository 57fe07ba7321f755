using System;
using GarvoNix.Tests.Parser;
using Spruce.DataLayer;
using Spruce.Mocks;
using Xunit;

namespace GarvoNix.Tests.Mocks
{
    /// <summary>
    /// The recorded captures that mock mode downloads instead of a serial port.
    /// </summary>
    public class MockUtilsTests
    {
        [Theory]
        [InlineData(DeviceType.RS300)]
        [InlineData(DeviceType.RS800)]
        [InlineData(DeviceType.SN1027)]
        [InlineData(DeviceType.RS2)]
        [InlineData(DeviceType.ALPHA516)]
        public void EachDeviceTypeGetsACaptureItsParserReadsBack(DeviceType type)
        {
            var readings = MonitorOutput.Read(type, MockUtils.GetResultsMock(type));

            // The RS2 family shares one capture, which names its own model.
            Assert.True(readings.DeviceType == type || type.IsRS2() && readings.DeviceType.IsRS2(),
                $"{type} read back as {readings.DeviceType}");
        }

        [Fact]
        public void TypeWithoutCaptureIsRefused()
        {
            Assert.Throws<NotSupportedException>(() => MockUtils.GetResultsMock(DeviceType.UnknownCom));
        }
    }
}
