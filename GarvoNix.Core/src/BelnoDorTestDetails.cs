/*
 * Holds the descriptive details of one test (device, customer, timing, tester, notes and the
 * readings of the QC device) and gives it value equality. The protected Equals and GetHashCode
 * work as a pair: every field that GetHashCode mixes in is also compared by Equals, so two objects
 * that Equals treats as equal always get the same hash. Delay, PhotosFilePaths and TestDuration
 * are ignored by both methods. ServerPhotoCount is compared but not hashed, which still keeps the
 * pair consistent.
 */
using System;
using System.Collections.Generic;
using Spruce.BusinessLayer;
using Spruce.DataLayer;

namespace GarvoNix.Core
{
    public class BelnoDorTestDetails
    {

        public int Delay { get; set; } = 0;
        public DeviceId DeviceId { get; set; }
        /// <summary>
        /// Starts as a new instance, so Customer is only null if a caller sets it to null.
        /// </summary>
        public BelnoDorCustomerInfo Customer { get; set; } = new BelnoDorCustomerInfo();
     
        public DateTimeOffset? Start { get; set; }
        public DateTimeOffset? End { get; set; }
        public string Notes { get; set; }
        public string TestPurpose { get; set; }
        public TestType TestType { get; set; }
        public List<string> PhotosFilePaths{ get; set; }
        public int ServerPhotoCount { get; set; }
        public QCDeviceType QCDeviceType { get; set; }
        public string QCDeviceModel { get; set; }
        public string QCSerialNumber { get; set; }
        public RadonLevel QCAverageRadon { get; set; }
        public HumidityLevel QCAverageHumidity { get; set; }
        public PressureLevel QCAveragePressure { get; set; }
        public TemperatureLevel QCAverageTemperature { get; set; }
        public string TesterFirstName { get; set; }
        public string TesterLastName { get; set; }
        public string CompanyName { get; set; }
        public int? TestDuration { get; set; }
        public string MitigationSystemPresentEnum { get; set; }
        public string TagNumber { get; set; }
        public string PermanentVents { get; set; }
        public string SevereWeatherConditions { get; set; }
        public string EndTesterId { get; set; }
        public string EnderCertificationNumber { get; set; }

        /// <summary>
        /// Compares field by field and stops at the first mismatch. The DateTimeOffset? fields
        /// count as equal when both are null, or when they are the same instant even if their
        /// offsets differ. Strings are compared ordinally. The reference fields go through the
        /// static object.Equals, so two nulls count as equal.
        /// </summary>
        protected bool Equals(BelnoDorTestDetails other)
        {
            return Equals(DeviceId, other.DeviceId) && Start.Equals(other.Start) && End.Equals(other.End) && string.Equals(Notes, other.Notes) && Equals(Customer, other?.Customer) && TestType.Equals(other?.TestType) && string.Equals(TestPurpose, other.TestPurpose) && ServerPhotoCount == other.ServerPhotoCount && QCDeviceType == other.QCDeviceType && string.Equals(QCDeviceModel, other.QCDeviceModel) && string.Equals(QCSerialNumber, other.QCSerialNumber) && Equals(QCAverageRadon, other.QCAverageRadon) && Equals(QCAverageHumidity, other.QCAverageHumidity) && Equals(QCAveragePressure, other.QCAveragePressure) && Equals(QCAverageTemperature, other.QCAverageTemperature) && string.Equals(TesterFirstName, other.TesterFirstName) && string.Equals(TesterLastName, other.TesterLastName) && string.Equals(CompanyName, other.CompanyName) && string.Equals(TagNumber, other.TagNumber) && string.Equals(PermanentVents, other.PermanentVents) && string.Equals(SevereWeatherConditions, other.SevereWeatherConditions) && string.Equals(EndTesterId, other.EndTesterId) && string.Equals(MitigationSystemPresentEnum, other.MitigationSystemPresentEnum) && string.Equals(EnderCertificationNumber, other.EnderCertificationNumber);
        }

        public override int GetHashCode()
        {
            // Multiplying by 397 can overflow, and unchecked makes it wrap around instead of
            // throwing.
            unchecked
            {
                // Each step multiplies the running value by 397 and XORs in the next field, so
                // field order changes the result. A null field adds 0; for example, with DeviceId,
                // Start and End all null the value is still 0 after three steps.
                var hashCode = DeviceId?.GetHashCode() ?? 0;
                hashCode = (hashCode * 397) ^ Start.GetHashCode();
                // A null Nullable<DateTimeOffset> hashes to 0. A set one hashes by its UTC
                // instant, which matches how Equals compares it.
                hashCode = (hashCode * 397) ^ End.GetHashCode();
                hashCode = (hashCode * 397) ^ (Customer?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (Notes?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (TestPurpose?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ TestType.GetHashCode();
                hashCode = (hashCode * 397) ^ QCDeviceType.GetHashCode();
                hashCode = (hashCode * 397) ^ (QCDeviceModel?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (QCSerialNumber?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (QCAverageRadon?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (QCAverageHumidity?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (QCAveragePressure?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (QCAverageTemperature?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (TesterFirstName?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (TesterLastName?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (CompanyName?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (TagNumber != null ? TagNumber.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (PermanentVents != null ? PermanentVents.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (SevereWeatherConditions != null ? SevereWeatherConditions.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (EndTesterId != null ? EndTesterId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (MitigationSystemPresentEnum != null ? MitigationSystemPresentEnum.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (EnderCertificationNumber != null ? EnderCertificationNumber.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
