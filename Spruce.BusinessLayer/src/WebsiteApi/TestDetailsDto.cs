/*
 * Carries one test's full record: device identity, start and end times, contact and tester
 * details, site conditions, a nested Qc summary, two base64 photos and free-text fields, with
 * value equality across nearly all of them. Most members are auto-properties, but six (deviceType
 * through photo2Base64) are public fields, which Newtonsoft.Json's default settings serialize just
 * like properties. The typed Equals compares member by member, descending into qc, contactInfo and
 * tester through their own Equals, and GetHashCode folds a subset of the members Equals compares,
 * so equal instances hash alike.
 */
namespace Spruce.BusinessLayer.WebsiteApi
{
    using System;
    using Newtonsoft.Json;

    public class TestDetailsDto
    {
        public string id { get; set; }
        public DateTime? start { get; set; }
        public DateTime? end { get; set; }
        public string delay { get; set; }
        /// <summary>
        /// duration takes no part in Equals or GetHashCode, so two records that differ only here
        /// compare equal.
        /// </summary>
        public int? duration { get; set; }
        public ContactInfo contactInfo { get; set; }
        public string contactName { get; set; }
        public string contactEmail { get; set; }
        public string instrumentLocation { get; set; }
        /// <summary>
        /// Unlike start and end, this keeps an offset; equality compares the instant, so
        /// 10:00+02:00 equals 08:00+00:00.
        /// </summary>
        public DateTimeOffset? lastCalibration { get; set; }
        public string testPurpose { get; set; }
        public bool? closeHouseCondition { get; set; }
        public bool isCompleted { get; set; }
        public string miscellaneous1 { get; set; }
        public string miscellaneous2 { get; set; }
        public string miscellaneous3 { get; set; }
        public string miscellaneous4 { get; set; }
        public string notes { get; set; }
        /// <summary>
        /// Compared by value through Qc's own Equals override.
        /// </summary>
        public Qc qc { get; set; }
        public decimal? siteTemperature { get; set; }
        public decimal? siteRelativeHumidity { get; set; }
        public bool? mitigationSystemPresent { get; set; }
        public ProfileDto tester { get; set; }

        /// <summary>
        /// These six are fields rather than properties, so code that reflects over properties alone
        /// will not see them.
        /// </summary>
        public string deviceType;
        public string serialNumber;
        public string deviceTestId;
        public string testType;
        public string photo1Base64;
        public string photo2Base64;
        /// <summary>
        /// Held as text beside the bool? mitigationSystemPresent; the two take part in equality
        /// independently.
        /// </summary>
        public string mitigationSystemPresentEnum { get; set; }
        public string tagNumber { get; set; }
        public string permanentVents { get; set; }
        public string severeWeatherConditions { get; set; }
        public string endTesterId { get; set; }
        public string enderCertificationNumber { get; set; }

        protected bool Equals(TestDetailsDto other)
        {
            // Nested objects go through static object.Equals, which treats two nulls as equal and
            // otherwise calls the left object's Equals; DateTime equality compares ticks only and
            // ignores Kind, so a UTC and a local value with the same clock reading match.
            return string.Equals(deviceType, other.deviceType) && string.Equals(serialNumber, other.serialNumber) && string.Equals(deviceTestId, other.deviceTestId) && string.Equals(testType, other.testType) && string.Equals(photo1Base64, other.photo1Base64) && string.Equals(photo2Base64, other.photo2Base64) && string.Equals(id, other.id) && start.Equals(other.start) && end.Equals(other.end) && string.Equals(delay, other.delay) && Equals(contactInfo, other.contactInfo) && string.Equals(contactName, other.contactName) && string.Equals(contactEmail, other.contactEmail) && string.Equals(instrumentLocation, other.instrumentLocation) && lastCalibration.Equals(other.lastCalibration) && string.Equals(testPurpose, other.testPurpose) && closeHouseCondition == other.closeHouseCondition && isCompleted == other.isCompleted && string.Equals(miscellaneous1, other.miscellaneous1) && string.Equals(miscellaneous2, other.miscellaneous2) && string.Equals(miscellaneous3, other.miscellaneous3) && string.Equals(miscellaneous4, other.miscellaneous4) && string.Equals(notes, other.notes) && Equals(qc, other.qc) && siteTemperature == other.siteTemperature && siteRelativeHumidity == other.siteRelativeHumidity && mitigationSystemPresent == other.mitigationSystemPresent && Equals(tester, other.tester) && string.Equals(mitigationSystemPresentEnum, other.mitigationSystemPresentEnum) && string.Equals(severeWeatherConditions, other.severeWeatherConditions) && string.Equals(tagNumber, other.tagNumber) && string.Equals(endTesterId, other.endTesterId) && string.Equals(permanentVents, other.permanentVents) && string.Equals(enderCertificationNumber, other.enderCertificationNumber);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requiring the exact runtime type keeps a subclass instance from ever equalling a
            // TestDetailsDto.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((TestDetailsDto) obj);
        }

        public override int GetHashCode()
        {
            // Same 397-multiply-and-XOR fold as Qc, wrapping on overflow; null references and null
            // nullables contribute 0, and both base64 photo strings are hashed in full, so the
            // cost grows with image size.
            unchecked
            {
                var hashCode = (deviceType != null ? deviceType.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (serialNumber != null ? serialNumber.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (deviceTestId != null ? deviceTestId.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (testType != null ? testType.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (photo1Base64 != null ? photo1Base64.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (photo2Base64 != null ? photo2Base64.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (id != null ? id.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ start.GetHashCode();
                hashCode = (hashCode*397) ^ end.GetHashCode();
                hashCode = (hashCode*397) ^ (delay != null ? delay.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (contactInfo != null ? contactInfo.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (contactName != null ? contactName.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (contactEmail != null ? contactEmail.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (instrumentLocation != null ? instrumentLocation.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ lastCalibration.GetHashCode();
                hashCode = (hashCode*397) ^ (testPurpose != null ? testPurpose.GetHashCode() : 0);
                // A null and a false both contribute 0 here and true contributes 1, while Equals
                // still tells null from false.
                hashCode = (hashCode*397) ^ closeHouseCondition.GetHashCode();
                hashCode = (hashCode*397) ^ isCompleted.GetHashCode();
                hashCode = (hashCode*397) ^ (miscellaneous1 != null ? miscellaneous1.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (miscellaneous2 != null ? miscellaneous2.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (miscellaneous3 != null ? miscellaneous3.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (miscellaneous4 != null ? miscellaneous4.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (notes != null ? notes.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (qc != null ? qc.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ siteTemperature.GetHashCode();
                hashCode = (hashCode*397) ^ siteRelativeHumidity.GetHashCode();
                hashCode = (hashCode*397) ^ mitigationSystemPresent.GetHashCode();
                hashCode = (hashCode*397) ^ (mitigationSystemPresentEnum != null ? mitigationSystemPresentEnum.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (severeWeatherConditions != null ? severeWeatherConditions.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (tagNumber != null ? tagNumber.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (endTesterId != null ? endTesterId.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (enderCertificationNumber != null ? enderCertificationNumber.GetHashCode() : 0);
                // permanentVents is left out of the fold, so records differing only there share a
                // hash yet compare unequal, which stays consistent with Equals.
                hashCode = (hashCode*397) ^ (tester != null ? tester.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
