/*
 * Checks that the RS300 passive group page splits its stored tests into open and done lists after
 * activation.
 */
using System.Linq;
using GarvoNix.Core.Device;
using GarvoNix.Core.ViewModel;
using GarvoNix.Tests.Storage;
using Spruce.BusinessLayer;
using Spruce.Mocks;
using Xunit;

namespace GarvoNix.Tests.ViewModels
{
    public class DeviceNoTestViewModelTests
    {
        [Fact]
        public void PassiveGroupPageListsItsOpenAndDoneTests()
        {
            using (var local = new LocalStorage())
            {
                // A test with only a customer name stays open.
                var open = local.Tests.SaveTestToLocalStorage(new TestDetails { DeviceId = DeviceId.OldRS300Stub, CustomerName = "Open" });
                // The downloaded test is saved under the RS300 group too and is moved to the done
                // list by marking it completed.
                var done = local.SaveDownloadedTest("12345", "T1");
                local.Tests.MarkCompleted(done);
                var page = new DeviceNoTestViewModel(null, local.Tests,
                    new DevicesController(null, new MockLogger(), new SerialPorts(), null), null, null, null, null);

                // The lists are filled by activation, not by the constructor.
                page.OnActivate(DeviceId.OldRS300Stub);

                Assert.Equal(new[] { open.Uid }, page.OpenTests.Tests.Select(t => t.Id.Uid));
                Assert.Equal(new[] { done.Uid }, page.DoneTests.Tests.Select(t => t.Id.Uid));
            }
        }
    }
}
