using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Spruce.DataLayer.Model
{
    [Table("TestResults")]
    public class TestResultEntity : SpruceEntity        
    {
        /// <summary>
        /// User UUID from server
        /// </summary>
        [MaxLength(100)]
        public string UserUid { get; set; } 

        /// <summary>
        /// Type of the test
        /// </summary>
        [MaxLength(100)]
        public string TestUid { get; set; }
        
        /// <summary>
        /// Id of the test from server
        /// </summary>
        [MaxLength(100)]
        public string ServerTestId { get; set; }

        /// <summary>
        /// True if the test has been completed
        /// </summary>
        public bool IsCompleted { get; set; }

        /// <summary>
        /// True if the test has been sent to the server
        /// </summary>
        public bool IsSynchronized { get; set; }

        /// <summary>
        /// Type of the device used
        /// </summary>
        [MaxLength(50)]
        public string DeviceTypeName { get; set; }

        /// <summary>
        /// Device id
        /// </summary>
        [MaxLength(50)]
        public string DeviceId { get; set; }

        /// <summary>
        /// Test start date
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Test end date
        /// </summary>
        public DateTime? EndDate { get; set; }
        
        /// <summary>
        /// Id of the test assigned by the device
        /// </summary>
        public string DeviceTestId { get; set; }

        [Column("TestDetails")]
        public string TestDetailsJsonSerialized { get; set; }

        [Column("TestResults")]
        public string TestResultsJsonSerialized { get; set; }

        [Column("RawResults")]
        public string TestResultsRaw { get; set; }

        [MaxLength(100)]
        public string Miscellaneous1 { get; set; }

        [MaxLength(100)]
        public string Miscellaneous2{ get; set; }

        [MaxLength(100)]
        public string Miscellaneous3{ get; set; }

        [MaxLength(100)]
        public string Miscellaneous4{ get; set; }

        [Column("MigrationSystemPresent")]
        public bool? MitigationSystemPresent { get; set; }

        public bool? ClosedHouseCondition { get; set; }

        public double? SiteTemperature { get; set; }
        public double? SiteRelativeHumidity { get; set; }
        public DateTime? LastCalibrationDate { get; set; }
    }
}
