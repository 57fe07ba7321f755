/*
 * Holds a device's identity and its averaged radon, temperature, humidity and pressure readings,
 * and gives instances value equality so copies with the same contents compare and hash alike.
 * Equals(object) screens out null, the same reference and a different runtime type before the
 * typed Equals compares all eight properties, and GetHashCode folds those same eight in the same
 * order.
 */
namespace Spruce.BusinessLayer.WebsiteApi
{
    public class Qc
    {
        public string serialNumber { get; set; }
        public string deviceType { get; set; }
        public string deviceModel { get; set; }
        public string unitOfMeasure { get; set; }
        public decimal? averageRadon { get; set; }
        public decimal? averageTemperature { get; set; }
        public decimal? averageHumidity { get; set; }
        public decimal? averagePressure { get; set; }

        protected bool Equals(Qc other)
        {
            // Strings compare ordinally and case-sensitively; lifted decimal == treats two nulls
            // as equal, a null and a value as unequal, and 2.50m as equal to 2.5m.
            return string.Equals(serialNumber, other.serialNumber) && string.Equals(deviceType, other.deviceType) && string.Equals(deviceModel, other.deviceModel) && string.Equals(unitOfMeasure, other.unitOfMeasure) && averageRadon == other.averageRadon && averageTemperature == other.averageTemperature && averageHumidity == other.averageHumidity && averagePressure == other.averagePressure;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requiring the exact runtime type means a subclass instance never equals a Qc, even
            // with identical properties.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Qc) obj);
        }

        public override int GetHashCode()
        {
            // Each step multiplies by 397 and XORs in the next member's hash, nulls giving 0;
            // unchecked lets the product wrap instead of throwing.
            unchecked
            {
                var hashCode = (serialNumber != null ? serialNumber.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (deviceType != null ? deviceType.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (deviceModel != null ? deviceModel.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (unitOfMeasure != null ? unitOfMeasure.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ averageRadon.GetHashCode();
                hashCode = (hashCode*397) ^ averageTemperature.GetHashCode();
                hashCode = (hashCode*397) ^ averageHumidity.GetHashCode();
                hashCode = (hashCode*397) ^ averagePressure.GetHashCode();
                return hashCode;
            }
        }
    }
}
