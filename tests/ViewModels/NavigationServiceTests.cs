using System;
using System.Linq;
using GarvoNix.Core.Device;
using GarvoNix.Core.Navigation;
using GarvoNix.Core.ViewModel;
using GarvoNix.Tests.Storage;
using Spruce.BusinessLayer;
using Spruce.DataLayer;
using Spruce.Mocks;
using Xunit;

namespace GarvoNix.Tests.ViewModels
{
    public class NavigationServiceTests
    {
        [Fact]
        public void BreadcrumbsFollowThePagesAndAnUnpluggedMonitorLeavesOnlyTheDeviceList()
        {
            using (var local = new LocalStorage())
            {
                var ports = new SerialPorts();
                var devices = new DevicesController(null, new MockLogger(), ports, null);
                var settings = new MockUserSettings();
                var dialogs = new PageServices(settings);
                NavigationService navigation = null;
                Func<Type, ViewModelBase> pages = type => type == typeof(DeviceListViewModel)
                    ? new DeviceListViewModel(devices, navigation)
                    : (ViewModelBase)new DeviceSettingsViewModel(local.Tests, navigation, devices);
                navigation = new NavigationService(devices, local.Tests, null, pages, settings, dialogs, null, null, null);
                var crumbs = new BreadCrumbsViewModel(navigation);
                ports.Plug("COM7");
                var monitor = new DeviceId(DeviceType.UnknownCom, "COM7");

                navigation.NavigateTo(Pages.DeviceList);
                navigation.NavigateTo(Pages.DeviceSettings, monitor);
                Assert.Equal(new[] { "Device List >>", "Device Settings" }, crumbs.Crumbs.Select(c => c.DisplayName));
                navigation.Back();
                Assert.Equal(new[] { "Device List" }, crumbs.Crumbs.Select(c => c.DisplayName));

                navigation.NavigateTo(Pages.DeviceSettings, monitor);
                ports.Unplug("COM7");

                Assert.Contains(monitor + " has been disconnected", dialogs.Messages);
                Assert.Equal(Pages.DeviceList, navigation.CurrentNavigationPage.Page);
                Assert.False(navigation.CanGoBack());
                Assert.Equal(new[] { "Device List" }, crumbs.Crumbs.Select(c => c.DisplayName));
            }
        }
    }
}
