/*
 * Builds canned data for tests: test details with a fixed address and customer, a set of fifteen
 * readings produced through DeviceReadingsBuilder, and raw byte captures chosen by device type.
 * GenerateDummyDetailsWithReadings joins the first two. Only the identifiers taken from the
 * TestId, and the counter for readings, vary between calls.
 */
using System;

using Spruce.BusinessLayer;
using Spruce.DataLayer;

namespace Spruce.Mocks
{
	public class MockUtils
    {
        /// <summary>
        /// Only Uid and DeviceId come from the argument. Everything else is constant, and Start and
        /// End are exactly three days apart at zero offset.
        /// </summary>
        public static TestDetails GenerateDummyDetails(TestId id)
        {
            return new TestDetails()
            {
                Uid = id.Uid,
                Address1 = "16 Radon Dr.",
                Address2 = "second line",
                City = "Radonville",
                Country = "US",
                County = "Sunnyvale",
                CustomerName = "Homeowner McTesterson",
                DeviceId = id.Device,
                Email = "hello@example.com",
                Start = new DateTimeOffset(2018, 7, 5, 1, 2, 3, TimeSpan.Zero),
                End = new DateTimeOffset(2018, 7, 8, 1, 2, 3, TimeSpan.Zero),
                InstrumentLocation = "Basement",
                Notes = "Homeowner is a great guy!",
                Phone = "(201) 555-55-55",
                PostalCode = "43123",
                State = "NY"
            };
        }

        public static DeviceReadings GenerateDummyReadings(TestId id, int counter)
        {
            var builder = new Spruce.BusinessLayer.DeviceReadingsBuilder();
            // Only the Rs300 type is copied to the builder; for other types, DeviceType stays at
            // the builder's own default.
            if (id.Device.Type == DeviceType.RS300)
                builder.DeviceType = id.Device.Type;
            // D5 pads to at least five digits: counter 7 gives 00007, and 123456 stays 123456. A
            // negative value keeps its sign, so -3 gives -00003.
            builder.TestId = string.Format("{0:D5}", counter);
            builder.Serial = "02443";
            builder.Version = "1.6";
            // Average, maximum and minimum are assigned directly rather than worked out from the
            // readings below.
            builder.Avg = new RadonLevel(12.4);
            builder.Max = new RadonLevel(13.1);
            builder.Min = new RadonLevel(11.7);
            // Fifteen readings numbered 1 to 15 follow in order, each with radon, temperature and
            // humidity values and a null in the same position.
            builder.AddReading(1, false, false, false,
                 new RadonLevel(27.6),
                 new TemperatureLevel(71),
                 new HumidityLevel(42),
                 null, 257);
            builder.AddReading(2, true, false, false,
                 new RadonLevel(14.8),
                 new TemperatureLevel(73),
                 new HumidityLevel(47),
                 null, 138);
            builder.AddReading(3, true, false, false,
                 new RadonLevel(12.8),
                 new TemperatureLevel(73),
                 new HumidityLevel(34),
                 null, 120);
            builder.AddReading(4, true, false, false,
                 new RadonLevel(12.4),
                 new TemperatureLevel(74),
                 new HumidityLevel(31),
                 null, 116);
            builder.AddReading(5, false, true, false,
                 new RadonLevel(12.6),
                 new TemperatureLevel(73),
                 new HumidityLevel(29),
                 null, 118);
            builder.AddReading(6, false, true, true,
                 new RadonLevel(12.4),
                 new TemperatureLevel(73),
                 new HumidityLevel(27),
                 null, 116);
            builder.AddReading(7, false, false, true,
                 new RadonLevel(12.9),
                 new TemperatureLevel(74),
                 new HumidityLevel(25),
                 null, 121);
            builder.AddReading(8, false, false, true,
                 new RadonLevel(13.1),
                 new TemperatureLevel(74),
                 new HumidityLevel(24),
                 null, 122);
            builder.AddReading(9, true, false, false,
                 new RadonLevel(12.3),
                 new TemperatureLevel(73),
                 new HumidityLevel(23),
                 null, 115);
            builder.AddReading(10, true, false, false,
                 new RadonLevel(12.2),
                 new TemperatureLevel(71),
                 new HumidityLevel(24),
                 null, 114);
            builder.AddReading(11, false, false, false,
                 new RadonLevel(12.8),
                 new TemperatureLevel(70),
                 new HumidityLevel(23),
                 null, 120);
            builder.AddReading(12, false, false, false,
                 new RadonLevel(12.3),
                 new TemperatureLevel(70),
                 new HumidityLevel(22),
                 null, 115);
            builder.AddReading(13, false, false, false,
                 new RadonLevel(12.5),
                 new TemperatureLevel(69),
                 new HumidityLevel(20),
                 null, 117);
            builder.AddReading(14, false, false, false,
                 new RadonLevel(11.7),
                 new TemperatureLevel(69),
                 new HumidityLevel(19),
                 null, 109);
            builder.AddReading(15, false, false, false,
                 new RadonLevel(11.8),
                 new TemperatureLevel(70),
                 new HumidityLevel(18),
                 null, 110);


            // The builder's result is returned as is; nothing here checks it.
            return builder.ToReadings();
        }

        public static TestDetails GenerateDummyDetailsWithReadings(TestId id)
        {
            var details = GenerateDummyDetails(id);
            // Counter 0 makes the readings' TestId 00000 on every call.
            details.Results = GenerateDummyReadings(id, 0);
            return details;
        }

        /// <summary>
        /// Returns embedded byte resources used as raw device results; the four RS2-family types
        /// share one capture.
        /// </summary>
        public static byte[] GetResultsMock(DeviceType dt)
        {
            switch (dt)
            {
                case DeviceType.RS2:
                case DeviceType.ALPHA310:
                case DeviceType.ALPHA516:
                case DeviceType.ALPHA830:
                    return Resources.Resource.crMockRS2;
                case DeviceType.RS300:
                    return Resources.Resource.crCapture20180515_RS300;
                case DeviceType.RS800:
                    return Resources.Resource.crCapture20180515_RS800;
                case DeviceType.SN1027:
                    return Resources.Resource.crCapture_SN1027;
                // Any type not listed, including enum values added later, throws
                // NotSupportedException.
                default:
                    throw new NotSupportedException();
            }

        }

	}
}
