using System;
using System.Collections.Generic;
using Spruce.DataLayer;

namespace Spruce.BusinessLayer
{
    /// <summary>
    /// Everything the program knows of one test: the customer and site, the monitor, the QC data
    /// and, once downloaded, the readings.
    /// </summary>
    public class TestDetails
    {
        public string Uid { get; set; }

        /// <summary>
        /// Id of the test on the web service.
        /// </summary>
        public string ExtId { get; set; }

        public DeviceId DeviceId { get; set; }

        /// <summary>
        /// Id of the test assigned by the monitor.
        /// </summary>
        public string DeviceTestId { get; set; }

        public TestId Id => new TestId { Uid = Uid, Device = DeviceId };

        public TestType TestType { get; set; }

        public string CustomerName { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string Fax { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string City { get; set; }

        public string County { get; set; }

        public string State { get; set; }

        public string Country { get; set; }

        public string PostalCode { get; set; }

        public string InstrumentLocation { get; set; }

        public string TestPurpose { get; set; }

        public string Notes { get; set; }

        public DateTimeOffset? Start { get; set; }

        public DateTimeOffset? End { get; set; }

        public int Delay { get; set; }

        public int TestDuration { get; set; }

        public bool IsCompleted { get; set; }

        public bool IsSynchronized { get; set; }

        public bool? ClosedHouseCondition { get; set; }

        public bool? MitigationSystemPresent { get; set; }

        public string MitigationSystemPresentEnum { get; set; }

        public string PermanentVents { get; set; }

        public string SevereWeatherConditions { get; set; }

        public string TagNumber { get; set; }

        public string EndTesterId { get; set; }

        public string EnderCertificationNumber { get; set; }

        public string Miscellaneous1 { get; set; }

        public string Miscellaneous2 { get; set; }

        public string Miscellaneous3 { get; set; }

        public string Miscellaneous4 { get; set; }

        public TemperatureLevel SiteTemperature { get; set; }

        public HumidityLevel SiteRelativeHumidity { get; set; }

        public DateTime? LastCalibrationDate { get; set; }

        public List<string> PhotosBase64 { get; set; }

        /// <summary>
        /// How many photos the web service holds for this test.
        /// </summary>
        public int ServerPhotoCount { get; set; }

        public string TesterFirstName { get; set; }

        public string TesterLastName { get; set; }

        public string CompanyName { get; set; }

        public QCDeviceType QCDeviceType { get; set; }

        public string QCDeviceModel { get; set; }

        public string QCSerialNumber { get; set; }

        public UnitsOfMeasure QCMeasureUnits { get; set; }

        public RadonLevel QCAverageRadon { get; set; }

        public HumidityLevel QCAverageHumidity { get; set; }

        public PressureLevel QCAveragePressure { get; set; }

        public TemperatureLevel QCAverageTemperature { get; set; }

        public DeviceReadings Results { get; set; }

        public byte[] RawResults { get; set; }

        public bool HasTestResults => Results != null;

        /// <summary>
        /// Marks the details as just read. No property of the details keeps a change mark, so
        /// there is nothing to clear.
        /// </summary>
        public void ResetChanges()
        {
        }
    }
}
