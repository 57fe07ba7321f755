/*
 * Works out the radon average to report for a test. For Wave and wAVE_Plus devices with a positive
 * Delay, it drops the first Delay hourly readings and averages the rest. For example, with Delay 2
 * and five readings it averages the last three. All other tests use the stored average.
 */
using System.Linq;
using Spruce.DataLayer;

namespace Spruce.BusinessLayer.Utils
{
    public static class TestDetailsUtils
    {
        public static RadonLevel CalcRadonAverage(TestDetails testDetails)
        {
            if (testDetails.Results != null && (testDetails.DeviceId.Type == DeviceType.wAVE_Plus || testDetails.DeviceId.Type == DeviceType.Wave) && testDetails.Delay > 0)
            {
                var shortTermReadings = testDetails.Results.HourReadings.Skip(testDetails.Delay);
                if (shortTermReadings.Any())
                {
                    // Only the Measure values are averaged, so the result carries the first
                    // remaining reading's unit. This assumes every remaining reading shares that
                    // unit.
                    RadonUnit unit = shortTermReadings.First().RadonLevel.Unit;
                    return new RadonLevel(
                        shortTermReadings.Average(hour => hour.RadonLevel.Measure),
                        unit);
                }
                else
                    return null;
            }
            else
            {
                return testDetails.Results?.Avg;
            }
        }
    }
}
