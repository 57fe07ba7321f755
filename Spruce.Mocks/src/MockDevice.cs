using System;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;

namespace Spruce.Mocks
{
    /// <summary>
    /// Имитирует RD-устройство
    /// </summary>
    internal class MockDevice : IDevice
    {
        private DateTimeOffset _deviceDateTime = DateTimeOffset.Now.AddMinutes(-1 * GetRandom(0, 2));

        /// <summary>
        /// Системное время устройства
        /// </summary>
        public string DeviceTimeZone { get; set; } = TimeZoneInfo.Local.Id;

        /// <summary>
        /// Значение QC-счетчика устройства
        /// </summary>
        public int QCCounter { get; set; } = 0;

        /// <summary>
        /// Создает экземпляр класса
        /// </summary>
        /// <param name="id">Id устройства</param>
        /// <param name="indicators">Значения индикаторов устройства</param>
        /// <param name="batteryLevel">Уровень зарязда бтаареи</param>
        /// <param name="hoursRecorded">кол-во часов записи</param>
        /// <param name="testInProgress">Идет запись</param>
        /// <param name="testId">Id теста</param>
        /// <param name="handshaked">Инициализация взаимного признания wpf и rs2</param>
        /// <param name="qcCounter">Счетчик нажатий на кнопку "T"</param>
        public MockDevice(DeviceId id, DeviceIndicators indicators, int batteryLevel, int hoursRecorded,
                          bool testInProgress, string testId,bool handshaked,int qcCounter )
        {
            Id = id;
            Indicators = indicators;
            BatteryLevel = batteryLevel;
            HoursRecorded = hoursRecorded;
            TestInProgress = testInProgress;
            TestId = testId;
            Handshaked = handshaked;
            QCCounter = qcCounter;
        }

        /// <summary>
        /// Id устройства
        /// </summary>
        public DeviceId Id { get; }

        /// <summary>
        /// Значения индикаторов устройства
        /// </summary>
        public DeviceIndicators Indicators { get; }

        /// <summary>
        /// Уровень зарязда бтаареи
        /// </summary>
        public int BatteryLevel { get; }

        /// <summary>
        /// кол-во часов записи
        /// </summary>
        public int HoursRecorded { get; set; }

        /// <summary>
        /// Идет запись
        /// </summary>
        public bool TestInProgress { get; set; }

        /// <summary>
        /// Id теста
        /// </summary>
        public string TestId { get; set; }

        /// <summary>
        /// Дата последнего выполненного теста (у BelnoDor ему соответствует /dt. - оно же - /RunDatetimeUTC)
        /// </summary>
        public ulong TestTimestamp { get; }

        /// <summary>
        /// Системное время устройства
        /// </summary>
        public DateTimeOffset DeviceUtcDateTime
        {
            get { return _deviceDateTime; }
            set { _deviceDateTime = value; }
        }

        /// <summary>
        /// Заряжается ли сейчас батарея
        /// </summary>
        public bool IsBatteryCharing { get; }

        /// <summary>
        /// Инициализация взаимного признания wpf и rs2 
        /// </summary>
        public bool Handshaked { get; private set; }

        private static int GetRandom(int min, int max)
        {
            return new Random(System.DateTime.Now.Millisecond).Next(min, max);
        }
    }
}
