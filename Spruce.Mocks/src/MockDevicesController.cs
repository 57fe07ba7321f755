using System;
using System.Collections.Generic;
using GarvoNix.Model.Device;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.DataLayer;

namespace Spruce.Mocks

{
    /// <summary>
    /// Имитирующий подключение и отключение устройств 
    /// </summary>
    public partial class MockDevicesController : IDevicesController
    {
        private readonly IDictionary<DeviceId, IDevice> _devices;

        /// <summary>
        /// Событие возникающее при добавлении устройства
        /// </summary>
        public event EventHandler<DeviceEventArgs> DeviceAdded;

        /// <summary>
        /// Событие возникающее при удалении устройства
        /// </summary>
        public event EventHandler<DeviceEventArgs> DeviceRemoved;

        /// <summary>
        /// Подключенное в данный момент устройство
        /// </summary>
        public MockActiveDevice ActiveDevice { get; set; }

        /// <summary>
        /// Возвращает текущее подключенное в данный момент устройство
        /// </summary>
        /// <param name="deviceId">Id устройства</param>
        /// <returns></returns>
        public IActiveDeviceController GetActiveDevice(DeviceId deviceId)
        {
            return ActiveDevice;
        }

        public void ReplaceUnkownDevice(DeviceId unknown, DeviceId connectedDeviceId)
        {
        }

        /// <summary>
        /// Создает экземпляр класса для подсоединения и работы с устройством
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public IDevice EnsureConnected(DeviceId device)
        {
            if (device == null) throw new ArgumentNullException("device");
            if (_devices.TryGetValue(device, out var dev))
            {
                return dev;
            }
            throw new ArgumentException(string.Format("Unknown device {0}", device), "device");
        }

        /// <summary>
        /// Отключает устройство без удаления из списка активных соединений
        /// </summary>
        /// <param name="device"></param>
        public void Disconnect(DeviceId device)
        {
        }

        /// <summary>
        /// Открывает пассивное подключение
        /// </summary>
        /// <returns></returns>
        public IPassiveDeviceController OpenPassiveDevice(string comPort, SerialPortParameters prm)=> new MockPassiveDevice();

        /// <summary>
        /// Событие запуск обновления списка девайсов
        /// </summary>
        public event EventHandler DeviceListRefresh;

        private void MakeDevice(DeviceId deviceId, int cnt)
        {
            IDevice md = new MockActiveDevice(deviceId, new DeviceIndicators((cnt & 3) >> 1 == 0, (cnt & 1) == 0),
                                             (cnt % 5) * 20 + 5,
                                             (cnt % 5) * 12 + 2,
                                             (cnt & 1) == 0,
                                             string.Format ("AB{0:D5}", cnt),true,0);
            _devices.Add(deviceId, deviceId.Type.IsRS2() ? md : new MockDevice(deviceId, new DeviceIndicators((cnt & 3) >> 1 == 0, (cnt & 1) == 0),
                                             (cnt % 5) * 20 + 5,
                                             (cnt % 5) * 12 + 2,
                                             (cnt & 1) == 0,
                                             string.Format("AB{0:D5}", cnt),true,0));
        }

        /// <summary>
        /// Создает все типы имитируемых mock-устройств
        /// </summary>
        public MockDevicesController()
        {
            var cnt = 0;
            _devices = new Dictionary<DeviceId, IDevice>();
            MakeDevice(DeviceId.OldBelnoDorStub, ++cnt);
            MakeDevice(new DeviceId(DeviceType.RS2,"RST-51234"), ++cnt);
            MakeDevice(new DeviceId(DeviceType.RS2, "RSL-41973"), ++cnt);
            MakeDevice(new DeviceId(DeviceType.RS2, "RSE-51234"), ++cnt);
            MakeDevice(new DeviceId(DeviceType.RS2, "RSA-12345"), ++cnt);
        }

        /// <summary>
        /// Возвращает список id устройств
        /// (Используется просто для списка)
        /// </summary>
        /// <returns></returns>
        public IEnumerable<DeviceId> ListDevices()
        {
            return _devices.Keys;
        }

        /// <summary>
        /// Подключает и работает с устройством
        /// </summary>
        /// <param name="activeDevice"></param>
        /// <returns></returns>
        public IActiveDeviceController OpenActiveDevice(IDevice activeDevice)
        {
            return activeDevice as IActiveDeviceController;
        }
    }
}
