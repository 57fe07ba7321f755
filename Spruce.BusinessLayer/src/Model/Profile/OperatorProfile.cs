/*
 * Holds the tester's profile as plain properties, except the signature, which tracks edits.
 * Assigning SignatureBase64 a different value, null included, sets SignatureBase64HasBeenChanged.
 * ResetChanges clears the flag, so the flag covers only the edits made since the last reset.
 */
namespace Spruce.BusinessLayer.Model.Profile
{
    /// <summary>
    /// The signed-in tester's profile. It remembers whether the signature has been changed since
    /// the profile was read, so that an update sends or deletes it only then.
    /// </summary>
    public class OperatorProfile
    {
        private string _signatureBase64;

        public string FirstName { get; set; }

        public string LastName { get; set; }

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

        public string LicenseNumber1 { get; set; }

        public string LicenseNumber2 { get; set; }

        public string LicenseNumber3 { get; set; }

        public string LicenseNumber4 { get; set; }

        public string LicenseNumber5 { get; set; }

        public string StateCertification { get; set; }

        public string CompanyId { get; set; }

        public string CompanyName { get; set; }

        public UnitsOfMeasure UnitOfMeasure { get; set; }

        public string TimeZoneId { get; set; }

        public string SignatureBase64
        {
            get { return _signatureBase64; }
            set
            {
                // Strings compare by value, so assigning an equal string does not count as a
                // change.
                if (value == _signatureBase64) return;
                _signatureBase64 = value;
                SignatureBase64HasBeenChanged = true;
            }
        }

        /// <summary>
        /// Starts false. Because the field starts null, the first assignment of any non-null value
        /// sets it.
        /// </summary>
        public bool SignatureBase64HasBeenChanged { get; private set; }

        /// <summary>
        /// Without this call, filling in a new object counts as a signature change.
        /// </summary>
        public void ResetChanges()
        {
            SignatureBase64HasBeenChanged = false;
        }
    }
}
