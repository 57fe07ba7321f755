using System;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.DataLayer;

namespace Spruce.Mocks
{
    public class RS2MockDefinition
    {
        public static RS2MockDefinition CreateSample()
        {
            return new RS2MockDefinition
            {
                DeviceInfo = MockDeviceDefinition.CreateSample(),
                IsConnected = false,
                ResultData = MockUtils.GetResultsMock(DeviceType.RS2),
            };
        }
        public MockDeviceDefinition DeviceInfo { get; set; }
        public bool IsConnected { get; set; }
        public byte[] ResultData { get; set; }
    }

    public class MockDeviceDefinition: IDevice
    {
        public static MockDeviceDefinition CreateSample()
        {
            var r = new Random(DateTime.Now.Millisecond);

            return new MockDeviceDefinition()
            {
                BatteryLevel = r.Next(10, 100),
                DeviceUtcDateTime = DateTimeOffset.Now,
                DeviceTimeZone = TimeZoneInfo.Local.Id,
                HoursRecorded = 0,
                Id = new DeviceId(DeviceType.RS2, "Mock" + r.Next(1000, 100000)),
                TestId = "000" + r.Next(1, 999),
                TestInProgress = false,
                Indicators = new DeviceIndicators(false, false),
                IsBatteryCharing = false


            };
        }
        /// <summary>
        /// Уровень зарязда батареи
        /// </summary>
        public int BatteryLevel { get; set; }

        /// <summary>
        /// Дата последнего выполненного теста (у BelnoDor ему соответствует /dt. - оно же - /RunDatetimeUTC)
        /// </summary>
        public UInt64 TestTimestamp { get; }

        /// <summary>
        /// Системное время устройства в формате UTC
        /// </summary>
        public DateTimeOffset DeviceUtcDateTime { get; set; }
        
        /// <summary>
        /// Системное время устройства в формате TimeZone
        /// </summary>
        public string DeviceTimeZone { get; set; }
        
        /// <summary>
        /// Кол-во часов записи
        /// </summary>
        public int HoursRecorded { get; set; }

        /// <summary>
        /// Id устройства
        /// </summary>
        public DeviceId Id { get; set; }
        
        /// <summary>
        /// Значение цветных индикаторов
        /// </summary>
        public DeviceIndicators Indicators { get; set; }

        /// <summary>
        /// Id последнего выполненного теста
        /// </summary>
        public string TestId { get; set; }

        /// <summary>
        /// В текущий момент выполняется запись
        /// </summary>
        public bool TestInProgress { get; set; }


        public bool IsBatteryCharing { get; set; }

        /// <summary>
        /// Совпадают ли версии ПО в ПК и rs2. 
        /// true - событие Handshake случилось 
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool Handshaked { get; set; } = true;

        /// <summary>
        /// Значение QC-счетчика устройства
        /// </summary>
        public int QCCounter { get; set; } = 0;
    }
}
