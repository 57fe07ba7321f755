namespace GarvoNix.Core
{
    /// <summary>
    /// The customer and the test site of a test, as the local storage keeps them inside
    /// BelnoDorTestDetails.
    /// </summary>
    public class BelnoDorCustomerInfo
    {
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
    }
}
