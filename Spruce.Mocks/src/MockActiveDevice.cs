using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.DataLayer;

namespace Spruce.Mocks
{
    /// <summary>
    /// Имитирующий подключенное устройство RD-измерителя
    /// </summary>
    public partial class MockActiveDevice: IActiveDeviceController, IDevice
    {
        private IDevice _deviceInfo;
        private bool _isConnected;
        private byte[] _data;
        /// <summary>
        /// Конструирует имитирующий подключенное устройство RD-измерителя
        /// </summary>
        public MockActiveDevice()
        {
            var mockFilename = @".\rs2.mock";
            RS2MockDefinition mockDef;
            if (System.IO.File.Exists(mockFilename))
            {
                var content = System.IO.File.ReadAllText(mockFilename);
                mockDef = JsonConvert.DeserializeObject<RS2MockDefinition>(content);
                mockDef.DeviceInfo.Id = new DeviceId(DeviceType.RS2,"Mock_" + mockDef.DeviceInfo.Id.Serial);
            }
            else
            {
                mockDef = RS2MockDefinition.CreateSample();
                try
                {
                    System.IO.File.WriteAllText(mockFilename, JsonConvert.SerializeObject(mockDef));
                }
                catch (Exception)
                {

                }
            }
            var d = mockDef.DeviceInfo;
            _deviceInfo = new MockDevice(d.Id, d.Indicators, d.BatteryLevel, d.HoursRecorded, d.TestInProgress, d.TestId,d.Handshaked,d.QCCounter) {DeviceUtcDateTime = d.DeviceUtcDateTime,DeviceTimeZone = d.DeviceTimeZone};
                
            _isConnected = mockDef.IsConnected;
            _data = mockDef.ResultData;
            CompletedTests = new List<TestDetails>();
        }

        /// <summary>
        /// Конструирует имитирующий подключенное устройство RD-измерителя
        /// </summary>
        /// <param name="completedTestDetailses">Список результатов измерений</param>
        public MockActiveDevice(List<TestDetails> completedTestDetailses)
            :this()
        {
            CompletedTests = completedTestDetailses;
        }

        /// <summary>
        /// Конструирует имитирующий подключенное устройство RD-измерителя
        /// </summary>
        /// <param name="id">Id устройства</param>
        /// <param name="indicators">Значение цветных индикаторов</param>
        /// <param name="batteryLevel">Уровень зарязда батареи</param>
        /// <param name="hoursRecorded">Кол-во часов записи</param>
        /// <param name="testInProgress">В текущий момент выполняется запись</param>
        /// <param name="testId">Id последнего выполненного теста</param>
        public MockActiveDevice(DeviceId id, DeviceIndicators indicators, int batteryLevel, int hoursRecorded,
                                bool testInProgress, string testId,bool handshaked, int  qcCounter)
        {
            _deviceInfo = new MockDevice(id, indicators, batteryLevel, hoursRecorded, testInProgress, testId,
                                         handshaked,qcCounter);
            CompletedTests = new List<TestDetails>();
        }

        /// <summary>
        /// Конструирует имитирующий подключенное устройство RD-измерителя
        /// </summary>
        /// <param name="deviceInfo">Спецификация устройства, с которым работаем</param>
        /// <param name="isConnected">Состояние устройства (подключено/отключено)</param>
        /// <param name="resultData">Данные измерения</param>
        public MockActiveDevice(IDevice deviceInfo, bool isConnected, byte[] resultData)
        {
            
            _deviceInfo = new MockDevice(deviceInfo.Id, deviceInfo.Indicators, deviceInfo.BatteryLevel, deviceInfo.HoursRecorded, deviceInfo.TestInProgress, deviceInfo.TestId,true,deviceInfo.QCCounter);
            _isConnected = isConnected;
            _data = resultData;
            CompletedTests = new List<TestDetails>();
        }

        /// <summary>
        /// Состояние устройства (подключено/отключено)
        /// </summary>
        public bool IsConnected
        {
            get { return _isConnected; }
            set { _isConnected = value; }
        }

        /// <summary>
        /// Id устройства
        /// </summary>
        public DeviceId Id
        {
            get { return _deviceInfo.Id; }
        }

        /// <summary>
        /// Значение цветных индикаторов
        /// </summary>
        public DeviceIndicators Indicators
        {
            get { return _deviceInfo.Indicators; }
        }

        /// <summary>
        /// Уровень зарязда батареи
        /// </summary>
        public int BatteryLevel
        {
            get { return _deviceInfo.BatteryLevel; }
        }

        /// <summary>
        /// Кол-во часов записи
        /// </summary>
        public int HoursRecorded
        {
            get { return _deviceInfo.HoursRecorded; }
        }

        /// <summary>
        /// В текущий момент выполняется запись
        /// </summary>
        public bool TestInProgress
        {
            get { return _deviceInfo.TestInProgress; }
        }

        /// <summary>
        /// Id последнего выполненного теста
        /// </summary>
        public string TestId
        {
            get { return _deviceInfo.TestId; }
        }

        /// <summary>
        /// Дата последнего выполненного теста (у BelnoDor ему соответствует /dt. - оно же - /RunDatetimeUTC)
        /// </summary>
        public ulong TestTimestamp { get; }

        /// <summary>
        /// Системное время устройства в формате UTC
        /// </summary>
        public DateTimeOffset DeviceUtcDateTime
        {
            get { return _deviceInfo.DeviceUtcDateTime; }
        }

        /// <summary>
        /// Системное время устройства в формате TimeZone
        /// </summary>
        public String DeviceTimeZone
        {
            get { return _deviceInfo.DeviceTimeZone; }
        }

        /// <summary>
        /// Является ли сейчас модель rs2 такой, с которой можно работать
        /// </summary>
        public bool CanConnect
        {
            get { return true; }
        }

        /// <summary>
        /// Заряжается ли сейчас батарея
        /// </summary>
        public bool IsBatteryCharing { get; }

        /// <summary>
        /// Совпадают ли версии ПО в ПК и rs2. 
        /// true - событие Handshake случилось 
        /// </summary>
        public bool Handshaked
        {
            get { return true; } 
        }

        /// <summary>
        /// Значение QC-счетчика устройства
        /// </summary>
        public int QCCounter
        {
            get { return _deviceInfo.QCCounter; }
        }

        /// <summary>
        /// Устанавливает соединение с устройством
        /// </summary>
        /// <returns>Возвращает true, если соединение установлено</returns>
        public async Task<bool> Connect()
        {
            _isConnected = true;
            return _isConnected;
        }

        /// <summary>
        /// Скачивает данные последнего измерения в предоставленный поток
        /// </summary>
        /// <param name="outStream">Поток для записи данных измерения</param>
        public async Task DownloadRawData(CancellationToken ct, MemoryStream outStream, TimeSpan initTimeout, TimeSpan readTimeout,
            Action<int> progressAction = null)
        {
            const int blockSize = 100;
            var task = new Task(() =>
            {
                if (_data == null || _data.Length == 0)
                    return;
                int outSize = 0;
                var block = _data.Take(blockSize).ToArray();
                while (block.Length > 0)
                {
                    
                    outStream.Write(block, 0, block.Length);
                    outSize += block.Length;
                    progressAction?.Invoke(100 * outSize / _data.Length);
                    Thread.Sleep(300);
                    block = _data.Skip(outSize).Take(blockSize).ToArray();

                }
            });
            task.Start();
            await task;
        }

        /// <summary>
        /// Обработчик
        /// </summary>
        public event EventHandler OnCompletedTestChanged;

        /// <summary>
        /// Возвращает список последних выполненных измерений
        /// </summary>
        /// <returns></returns>
        public Task<IList<TestDetails>> GetCompletedTest(CancellationToken ct, Action<DownloadDataProgress> progressCallback)
        {
            return Task.FromResult<IList<TestDetails>>( CompletedTests)  ;
        }

        /// <summary>
        /// Список результатов измерений
        /// </summary>
        public IList<TestDetails> CompletedTests { get; private set; }

        /// <summary>
        /// Текущий активный тест
        /// </summary>
        public TestDetails ActiveTest { get; set; }

        /// <summary>
        /// Событие на изменение активного теста
        /// </summary>
        public event EventHandler<ActiveTestEventArgs> OnActiveTestChanged;

        /// <summary>
        /// Событие на изменение состояния соединения с устройством
        /// </summary>
        public event EventHandler<ConnectionStatusEventArgs> OnConnectionStatusChanged;

        /// <summary>
        /// Возвращает информацию об устройстве
        /// </summary>
        /// <returns></returns>
        public IDevice GetDeviceInfo()
        {
            return _deviceInfo;
        }

        /// <summary>
        /// Начинает запись теста
        /// </summary>
        /// <param name="Delay">Задержка начала теста</param>
        /// <param name="Duration">Длительность теста</param>
        /// <returns></returns>
        public Task<string> Start(int Delay, int Duration)
        {
            if (_deviceInfo is MockDevice)
            {
                ((MockDevice) _deviceInfo).HoursRecorded = 0;
                ((MockDevice) _deviceInfo).TestInProgress = true;
                int testId;
                if (Int32.TryParse(_deviceInfo.TestId, out testId))
                {
                    testId++;
                }
                ((MockDevice)_deviceInfo).TestId = String.Format("{0:D5}", testId);
            }

            return Task.FromResult(_deviceInfo.TestId);
        }

        /// <summary>
        /// Сбрасывает QC-счетчик
        /// </summary>
        public async Task ResetQC()
        {
            if (_deviceInfo is MockDevice)
            {
                ((MockDevice)_deviceInfo).QCCounter = 0;
            }
        }

        /// <summary>
        /// Возвращает список выполненных тестов в формат yyyyMMDDHHHMMSS в том числе и 0`ные тесты
        /// </summary>
        /// <returns></returns>
        public Task<IEnumerable<string>> GetTestList()
        {
            IEnumerable<string> list = new List<string>();
            return Task.FromResult(list);
        }

        /// <summary>
        /// Синхронизирует время RD-детектора со временем платформы
        /// </summary>
        /// <param name="dateTime">Время, которое требуется установить для RD-детектора</param>
        public async Task SetClock(DateTimeOffset dateTime)
        {
            if (_deviceInfo is MockDevice)
            {
                ((MockDevice)_deviceInfo).DeviceUtcDateTime  = dateTime;
            }

        }

        /// <summary>
        /// Удаляет тест с устройства
        /// </summary>
        /// <returns></returns>
        public Task DeleteTest(string deviceTestId)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Делает тест активным
        /// </summary>
        /// <returns></returns>
        public Task<bool> CreateActiveTest(TestDetails details)
        {
            details.Uid = details.DeviceTestId;
            ActiveTest =  details;
            details.End = details.Start?.AddHours(details.TestDuration);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Останавливает запись теста
        /// </summary>
        /// <returns></returns>
        public async Task Stop()
        {
            if (_deviceInfo is MockDevice)
            {
                ((MockDevice)_deviceInfo).HoursRecorded = 0;
                ((MockDevice)_deviceInfo).TestInProgress = false;
            }
            if (CompletedTests == null)
                CompletedTests = new List<TestDetails>();
            CompletedTests.Add(ActiveTest);
            ActiveTest = null;


        }

        /// <summary>
        /// Начинает запись теста
        /// </summary>
        /// <param name="testDetails"> информация о тесте</param>
        /// <param name="delay">Задержка начала теста</param>
        /// <param name="duration">Длительность теста</param>
        /// <returns></returns>
        public async Task<string> Start(TestDetails testDetails,int delay, int duration)
        {
            var testId = await Start(delay,duration);
            testDetails.DeviceTestId = testId;
            await CreateActiveTest(testDetails);
            return testId;
        }
    }
}
