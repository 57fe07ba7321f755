using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.DataLayer;
using GarvoNix.Core.Properties;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The monitors the program knows of: the groups of passive monitors and the RS2-family
    /// monitors plugged in, added and removed as they come and go.
    /// </summary>
    public class DeviceListViewModel : ViewModelBase, INavigable
    {
        private readonly IDevicesController _devicesController;
        private readonly INavigationService _navigationService;
        private ICommand _openDeviceCommand;

        public DeviceListViewModel(IDevicesController devicesController, INavigationService navigationService)
        {
            _devicesController = devicesController;
            _navigationService = navigationService;
            Devices = new ObservableCollection<DeviceListItemViewModel>();

            _devicesController.DeviceAdded += OnDeviceAdded;
            _devicesController.DeviceRemoved += OnDeviceRemoved;
            _devicesController.DeviceListRefresh += OnDeviceListRefresh;
            FillDevices();
        }

        public ObservableCollection<DeviceListItemViewModel> Devices { get; }

        /// <summary>
        /// Opens a device's page; the parameter is the DeviceListItemViewModel or its DeviceId.
        /// </summary>
        public ICommand OpenDeviceCommand => _openDeviceCommand ?? (_openDeviceCommand = new RelayCommand(
            o => OpenDevice((o as DeviceListItemViewModel)?.Id ?? o as DeviceId),
            o => o is DeviceListItemViewModel || o is DeviceId));

        private void OpenDevice(DeviceId id)
        {
            if (id == null) return;

            if (id.Type.IsRS2())
            {
                _navigationService.NavigateTo(Pages.DeviceDetails, id);
            }
            else
            {
                _navigationService.NavigateTo(Pages.DeviceNoTest, id);
            }
        }

        private void OnDeviceAdded(object sender, DeviceEventArgs e)
        {
            Debug.WriteLine($"Device added: {e.Id}");
            if (Devices.All(d => !d.Id.Equals(e.Id)))
            {
                Devices.Add(new DeviceListItemViewModel(e.Id, OpenDeviceCommand));
            }
        }

        private void OnDeviceRemoved(object sender, DeviceEventArgs e)
        {
            Debug.WriteLine($"Device removed: {e.Id}");
            var item = Devices.FirstOrDefault(d => d.Id.Equals(e.Id));
            if (item != null)
            {
                Devices.Remove(item);
            }
        }

        private void OnDeviceListRefresh(object sender, EventArgs e)
        {
            FillDevices();
        }

        /// <summary>
        /// Reads the list again: a monitor that has been connected since shows its own model and
        /// serial instead of its port.
        /// </summary>
        private void FillDevices()
        {
            Devices.Clear();
            foreach (var id in _devicesController.ListDevices().ToList())
            {
                Devices.Add(new DeviceListItemViewModel(id, OpenDeviceCommand));
            }
        }

        #region Navigation

        public void OnActivate(object param)
        {
            FillDevices();
        }

        public void OnDeactivate(object param)
        {
        }

        public string NavigableName => Resources.DeviceList;

        #endregion
    }

    /// <summary>
    /// One monitor of the device list.
    /// </summary>
    public class DeviceListItemViewModel
    {
        public DeviceListItemViewModel(DeviceId id, ICommand openCommand)
        {
            Id = id;
            OpenCommand = openCommand;
        }

        public DeviceId Id { get; }

        public DeviceType Type => Id.Type;

        public string DisplayName => Id.Type.ToDisplayName();

        /// <summary>
        /// The monitor's serial; for one not connected yet, its port; empty for a passive group.
        /// </summary>
        public string Serial => Id.Serial;

        public bool IsActive => Id.IsActive;

        /// <summary>
        /// The list's OpenDeviceCommand, to be called with this item.
        /// </summary>
        public ICommand OpenCommand { get; }
    }
}
