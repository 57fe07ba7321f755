/*
 * Exercises NavigationService with scripted serial ports and a page factory in place of the
 * program's view lookup. The first test builds real device list and settings pages. It follows the
 * breadcrumb trail as pages are opened and left, then unplugs the monitor's port and expects a
 * disconnect message and a lone device list. The second test uses bare INavigable pages to count
 * deactivations and to see which page CurrentDeviceView leads to after going back from a device
 * page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarvoNix.Core.Device;
using GarvoNix.Core.Navigation;
using GarvoNix.Core.ViewModel;
using GarvoNix.Tests.Storage;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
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
                var settingsChanged = new List<string>();
                // Returns the device list for its own type and a settings page for any other type;
                // each settings page logs the names of its changed properties so the test can see
                // the monitor being loaded into it.
                Func<Type, ViewModelBase> pages = type =>
                {
                    if (type == typeof(DeviceListViewModel)) return new DeviceListViewModel(devices, navigation);
                    var settingsPage = new DeviceSettingsViewModel(local.Tests, navigation, devices);
                    settingsPage.PropertyChanged += (s, e) => settingsChanged.Add(e.PropertyName);
                    return settingsPage;
                };
                // The dialogs object is passed so the disconnect message raised by unplugging
                // lands in dialogs.Messages.
                navigation = new NavigationService(devices, local.Tests, null, pages, settings, dialogs, null, null, null);
                var crumbs = new BreadCrumbsViewModel(navigation);
                // The port is plugged before any navigation, and the DeviceId names the same port,
                // so unplugging COM7 later matches the monitor whose settings are open.
                ports.Plug("COM7");
                var monitor = new DeviceId(DeviceType.UnknownCom, "COM7");

                navigation.NavigateTo(Pages.DeviceList);
                navigation.NavigateTo(Pages.DeviceSettings, monitor);
                Assert.Equal(new[] { "Device List >>", "Device Settings" }, crumbs.Crumbs.Select(c => c.DisplayName));
                // the page is shown with the monitor after it is made
                Assert.Contains(nameof(DeviceSettingsViewModel.DeviceDate), settingsChanged);
                Assert.Contains(nameof(DeviceSettingsViewModel.ResetCounterCommand), settingsChanged);
                // Going back drops the settings crumb, and the remaining last crumb shows without
                // the " >>" separator.
                navigation.Back();
                Assert.Equal(new[] { "Device List" }, crumbs.Crumbs.Select(c => c.DisplayName));

                navigation.NavigateTo(Pages.DeviceSettings, monitor);
                // Unplugging while the settings page is open is expected to post "<monitor> has
                // been disconnected", return to the device list and clear the history, so
                // CanGoBack is false.
                ports.Unplug("COM7");

                Assert.Contains(monitor + " has been disconnected", dialogs.Messages);
                Assert.Equal(Pages.DeviceList, navigation.CurrentNavigationPage.Page);
                Assert.False(navigation.CanGoBack());
                Assert.Equal(new[] { "Device List" }, crumbs.Crumbs.Select(c => c.DisplayName));
            }
        }

        [Fact]
        public void PagesLeftAreDeactivatedAndTheDeviceViewIsReachedAfterGoingBackFromIt()
        {
            var made = new List<Page>();
            // Each factory call makes a new Page and appends it, so made.Last() is the newest view
            // and made[made.Count - 2] the one made before it.
            var navigation = new NavigationService(new DevicesController(null, new MockLogger(), new SerialPorts(), null), null, null,
                type => { made.Add(new Page()); return made.Last(); }, new MockUserSettings(), null, null, null, null);

            navigation.NavigateTo(Pages.DeviceList);
            navigation.NavigateTo(Pages.CompletedTests);
            navigation.NavigateTo(Pages.DeviceNoTest, new DeviceId(DeviceType.RS300, "300417"));
            // Going back from the device page is expected to show the most recently made page.
            navigation.Back();
            Assert.Same(made.Last(), navigation.CurrentNavigationPage.View);

            // With no device given, CurrentDeviceView is expected to reopen the device page left
            // by Back and keep history to go back to.
            navigation.NavigateTo(Pages.CurrentDeviceView);
            Assert.Equal(Pages.DeviceNoTest, navigation.CurrentNavigationPage.Page);
            Assert.True(navigation.CanGoBack());

            navigation.NavigateTo(Pages.Login);
            // The page made one before the newest is expected to have had OnDeactivate called
            // exactly once.
            Assert.Equal(1, made[made.Count - 2].Deactivated);
        }

        /// <summary>
        /// Minimal navigable view that counts OnDeactivate calls and ignores the OnActivate
        /// parameter.
        /// </summary>
        private sealed class Page : ViewModelBase, INavigable
        {
            public int Deactivated { get; private set; }

            public void OnActivate(object param)
            {
            }

            public void OnDeactivate(object param) => Deactivated++;

            public string NavigableName => "Page";
        }
    }
}
