/*
 * Holds one device row in the Devices table: its type, name and serial, plus the Id and timestamps
 * from SpruceEntity.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Spruce.DataLayer.Model
{
    [Table("Devices")]
    public class DeviceEntity : SpruceEntity
    {
        public DeviceType DeviceType { get; set; }

        [MaxLength(100)]
        public string DeviceName { get; set; }

        [MaxLength(100)]
        public string Serial { get; set; }
    }
}
