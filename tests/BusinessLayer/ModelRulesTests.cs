/*
 * Unit checks of the business models that need no service or device: the readings builder, profile
 * equality, unit conversions, the minimum detectable radon floors and the radon average of a test.
 * Each test builds its inputs inline and asserts only on returned values, so the tests share no
 * state and can run in any order.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Utils;
using Spruce.BusinessLayer.WebsiteApi;
using Spruce.DataLayer;
using Xunit;

namespace GarvoNix.Tests.BusinessLayer
{
    public class ModelRulesTests
    {
        [Fact]
        public void BuilderOrdersTheHoursAndTellsWhichValuesThePrintoutHad()
        {
            // Avg is set directly. The readings below are 1.0 and 3.0, whose mean is also 2.0, so
            // the last assert holds whether the builder keeps this value or recomputes it.
            var builder = new DeviceReadingsBuilder { Avg = new RadonLevel(2.0) };
            // Hour 2 is added before hour 1, so ToReadings has to sort to pass the first assert.
            // Only this reading carries an alpha value, and that alone is expected to set
            // AlphaPresented.
            builder.AddReading(2, false, true, false, new RadonLevel(3.0), alpha: 12);
            // The first flag is the one that surfaces as Tamper on hour 1. This is the only
            // reading with a temperature, and both readings leave humidity null, which is what the
            // Presented flags below check.
            builder.AddReading(1, true, false, false, new RadonLevel(1.0), new TemperatureLevel(70), null, null, 9);

            var readings = builder.ToReadings();

            Assert.Equal(new[] { 1, 2 }, new[] { readings.HourReadings[0].Hour, readings.HourReadings[1].Hour });
            Assert.True(readings.HourReadings[0].Tamper);
            Assert.Equal(2, readings.HoursRecorded);
            Assert.True(readings.TemperaturePresented);
            Assert.False(readings.HumidityPresented);
            Assert.True(readings.AlphaPresented);
            Assert.Equal(new RadonLevel(2.0), readings.Avg);
        }

        [Fact]
        public void ProfilesWithTheSameRolesAreEqualAndHashAlike()
        {
            // Each deserialization builds its own roles list, so equality and the hash must go by
            // the roles' contents rather than by which list instance is held.
            const string json = "{\"id\":\"7\",\"roles\":[\"Tester\"]}";
            var first = JsonConvert.DeserializeObject<ProfileDto>(json);
            var second = JsonConvert.DeserializeObject<ProfileDto>(json);

            Assert.Equal(first, second);
            Assert.Equal(first.GetHashCode(), second.GetHashCode());
        }

        [Fact]
        public void UnitsConvertBothWays()
        {
            // One pCi/L is 37 Bq/m3, so 4.0 pCi/L gives 148 and 148 Bq/m3 gives 4.0 back; 20 °C is
            // 68 °F. The last argument makes each value match to six decimal places.
            Assert.Equal(148.0, RadonUnitsOfMeasureConverters.ToUnitOfMeasure(new RadonLevel(4.0), UnitsOfMeasure.Metric).Measure, 6);
            Assert.Equal(4.0, new RadonLevel(148.0, RadonUnit.BqM3).ToImperial().Measure, 6);
            Assert.Equal(68.0, new TemperatureLevel(20.0, TemperatureUnit.Celsius).ToImperial().Measure, 6);
            Assert.Equal(20.0, TemperatureUnitsOfMeasureConverters.ToUnitOfMeasure(new TemperatureLevel(68.0), UnitsOfMeasure.Metric).Measure, 6);
            Assert.Equal(29.53, PressureUtitsOfMeasureConverters.ToUnitOfMeasure(new PressureLevel(100.0, PressureUnit.Kilopascals), UnitsOfMeasure.Imperial).Measure, 6);
        }

        [Fact]
        public void ValuesBelowTheDetectableLevelShowTheLevel()
        {
            // An RS2 reading of 0.1 pCi/L is under that device's floor of 0.3, so the floor is
            // shown with "<". On an RS300, 1.2 is above the floor and is shown as it is. A
            // wAVE_Plus shows 0.1 unchanged.
            Assert.Equal("< 0.3 pCi/L", MDCRadonHelper.GetMinimumDetectableValue(0.1, UnitsOfMeasure.Imperial, DeviceType.RS2));
            Assert.Equal("< 19 Bq/m3", MDCRadonHelper.GetMinimumDetectableValue(3.0, UnitsOfMeasure.Metric, DeviceType.RS300));
            Assert.Equal("1.2 pCi/L", MDCRadonHelper.GetMinimumDetectableValue(1.2, UnitsOfMeasure.Imperial, DeviceType.RS300));
            Assert.Equal("0.1 pCi/L", MDCRadonHelper.GetMinimumDetectableValue(0.1, UnitsOfMeasure.Imperial, DeviceType.wAVE_Plus));
            // Instead of formatting, the level form raises a below-floor value to the floor: 0.2
            // on an RS2 becomes 0.3.
            Assert.Equal(new RadonLevel(0.3), MDCRadonHelper.GetMinimumDetectableRadonLevel(new RadonLevel(0.2), DeviceType.RS2));
        }

        [Fact]
        public void AverageSkipsTheDelayOnlyForWaveMonitors()
        {
            var rows = new List<HourRow>
            {
                new HourRow { Hour = 1, RadonLevel = new RadonLevel(9.0) },
                new HourRow { Hour = 2, RadonLevel = new RadonLevel(2.0) },
                new HourRow { Hour = 3, RadonLevel = new RadonLevel(4.0) }
            };
            var details = new TestDetails
            {
                DeviceId = new DeviceId(DeviceType.Wave, "1"),
                Delay = 1,
                Results = new DeviceReadings { HourReadings = rows, Avg = new RadonLevel(5.0) }
            };

            // With Delay 1, a Wave drops hour 1 and its 9.0, leaving (2.0 + 4.0) / 2 = 3.0.
            Assert.Equal(new RadonLevel(3.0), TestDetailsUtils.CalcRadonAverage(details));
            details.DeviceId = new DeviceId(DeviceType.RS300, "1");
            // For an RS300 the delay is not applied. The expected 5.0 equals both the stored Avg
            // and (9 + 2 + 4) / 3, so either source passes.
            Assert.Equal(new RadonLevel(5.0), TestDetailsUtils.CalcRadonAverage(details));
        }
    }
}
