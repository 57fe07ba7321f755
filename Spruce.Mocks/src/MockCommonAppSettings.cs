using System.Collections.Generic;
using System.Text;
using GalaSoft.MvvmLight.Ioc;
using Spruce.BusinessLayer.Interfaces;
using Spruce.DataLayer;

namespace Spruce.Mocks
{
    /// <summary>
    /// Версия класса настроек для работы с mock-объектами
    /// </summary>
    public class MockCommonAppSettings: ICommonAppSettings
    {
        /// <summary>
        /// Возвращает/задает значение интервала синхронизации
        /// </summary>
        public int SyncInterval { get; set; } = 60;

        /// <summary>
        /// Возвращает/задает признак записи данных устройства в журнал
        /// </summary>
        public bool LogDeviceData { get; set; } = false;
        
        /// <summary>
        /// Возвращает/задает интервал соеденения с устройством
        /// </summary>
        public int MockDeviceConnectInterval { get; set; } = 1;

        /// <summary>
        /// Возвращает/задает интервал разрыва сединения с устройством
        /// </summary>
        public int MockDeviceDisconnectInterval { get; set; } = 5;

        /// <summary>
        /// Возвращает или устанавливает перечень mock-устройств, работающих в подделочном режиме. 
        /// </summary>
        public IList<string> Mocks { get; set; }

        /// <summary>
        /// Возвращает/задает созданный на старте по умолчанию mock объект
        /// </summary>
        [PreferredConstructor]
        public MockCommonAppSettings()
        {
            Mocks = new string[] {};
            DeviceOutputEncoding = new Dictionary<DeviceType, System.Text.Encoding>()
            {
                { DeviceType.RS2, Encoding.UTF8},
                { DeviceType.SN1027,Encoding.Unicode},
                { DeviceType.RS800,Encoding.UTF8},
                { DeviceType.RS300,Encoding.UTF8}
            };
        }

        /// <summary>
        /// Возвращает/задает созданный по списку mock объект
        /// </summary>
        public MockCommonAppSettings(params string[] mockReadingDeviceList):this()
        {
            this.Mocks = mockReadingDeviceList;
        }

        /// <summary>
        /// Возвращает или устанавливает кодировки, используемые для парсинга данных с устройств серии. 
        /// </summary>
        public IDictionary<DeviceType, Encoding> DeviceOutputEncoding { get; set; }

        /// <summary>
        /// показаывает включен ли режим "пассивный rs2" и "inspector"
        /// </summary>
        public bool IsBelnoDorDeviceDetectionEnabled { get; set; }

        /// <summary>
        /// всё, что нужно для генерации таргетного сервера
        /// </summary>
        public string Env { get; set; }
    }
}
