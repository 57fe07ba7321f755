/*
 * Saves an RS800 test to local storage with results parsed from a sample printout, then opens it
 * by id in ResultsViewModel. It checks the hours and averages in Imperial units, then switches the
 * setting to Metric without activating the page again.
 */
using GarvoNix.Core.Device;
using GarvoNix.Core.ViewModel;
using GarvoNix.Tests.Parser;
using GarvoNix.Tests.Storage;
using Spruce.BusinessLayer;
using Spruce.DataLayer;
using Spruce.Mocks;
using Xunit;

namespace GarvoNix.Tests.ViewModels
{
    public class ResultsViewModelTests
    {
        [Fact]
        public void StoredRS800PrintoutShowsItsAveragesInTheTestersUnits()
        {
            using (var local = new LocalStorage())
            {
                var id = local.Tests.SaveTestToLocalStorage(new TestDetails { DeviceId = DeviceId.OldRS800Stub });
                var test = local.Tests.GetTestDetails(id);
                test.Results = MonitorOutput.Read(DeviceType.RS800, MockUtils.GetResultsMock(DeviceType.RS800));
                local.Tests.UpdateTestDetails(id, test);
                var settings = new MockUserSettings { UnitOfMeasarue = UnitsOfMeasure.Imperial };
                // The instance is not kept; constructing it registers the settings with the
                // service locator for code that reads them there.
                new PageServices(settings);
                var page = new ResultsViewModel(null, local.Tests, null, settings, null,
                    new DevicesController(null, new MockLogger(), new SerialPorts(), null));

                page.OnActivate(id);

                Assert.Equal(18, page.HoursRecorded);
                Assert.Equal("2.8 pCi/L", page.AverageRadon);
                Assert.Equal(67.26, page.AverageTemperature.Value, 2);
                Assert.Equal(49.44, page.AverageHumidity.Value, 2);
                Assert.Null(page.AveragePressure);

                // Changing the unit on the same settings object changes what the page returns
                // without another OnActivate. For example, 2.8 pCi/L × 37 = 103.6, shown as 104
                // Bq/m3, and (67.26 − 32) × 5/9 = 19.59 °C.
                settings.UnitOfMeasarue = UnitsOfMeasure.Metric;
                Assert.Equal("104 Bq/m3", page.AverageRadon);
                Assert.Equal("63 Bq/m3", page.MinRadon);
                Assert.Equal(19.59, page.AverageTemperature.Value, 2);
            }
        }
    }
}
