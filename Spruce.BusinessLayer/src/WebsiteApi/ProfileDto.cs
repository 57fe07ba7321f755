/*
 * Defines the profile payload exchanged with the web API and the nested contact, address, license
 * and company objects it carries. Each class compares by value: two instances are equal only when
 * they have the same runtime type and every field matches, with nested objects compared through
 * their own Equals. Hash codes combine the same fields by a repeated multiply-by-397 and XOR, so
 * equal objects get equal hashes. The role and companyId properties are computed from roles and
 * company and ignore assignment.
 */
using System.Collections.Generic;
using System.Linq;
using Spruce.BusinessLayer.Extensions;

namespace Spruce.BusinessLayer.WebsiteApi
{
  public class Address
  {
    public string address1 { get; set; }
    public string address2 { get; set; }
    public string city { get; set; }
    public string state { get; set; }
    public string postalCode { get; set; }
    public string country { get; set; }
    public string county { get; set; }

    /// <summary>
    /// Each field is compared with string.Equals, which is ordinal and case-sensitive and treats
    /// two nulls as equal. The public override has already ruled out a null argument or one of a
    /// different type.
    /// </summary>
    protected bool Equals(Address other)
    {
      return 
        string.Equals(address1, other.address1) && 
        string.Equals(address2, other.address2) && 
        string.Equals(city, other.city) && 
        string.Equals(state, other.state) && 
        string.Equals(postalCode, other.postalCode) && 
        string.Equals(country, other.country) && 
        string.Equals(county, other.county);
    }

    /// <summary>
    /// Null gives false and the same reference gives true. The runtime types must match exactly, so
    /// an instance of a subclass never equals a base instance.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((Address)obj);
    }

    /// <summary>
    /// Null fields contribute 0, and unchecked lets the multiplications wrap instead of throwing
    /// when overflow checking is enabled. Example: with only city set, the result is hash(city)
    /// multiplied by 397 four times, wrapped to 32 bits. All fields are settable, so changing one
    /// after the object is stored as a dictionary key or set member changes its hash.
    /// </summary>
    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = (address1 != null ? address1.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (address2 != null ? address2.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (city != null ? city.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (state != null ? state.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (postalCode != null ? postalCode.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (country != null ? country.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (county != null ? county.GetHashCode() : 0);
        return hashCode;
      }
    }
  }


  public class ContactInfo
  {
    public string fax { get; set; }
    public string phone { get; set; }
    public Address address { get; set; }

    /// <summary>
    /// address is compared with the static object.Equals, which handles null on either side and
    /// otherwise calls Address.Equals.
    /// </summary>
    protected bool Equals(ContactInfo other)
    {
      return 
        string.Equals(fax, other.fax) && 
        string.Equals(phone, other.phone) && 
        Equals(address, other.address);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((ContactInfo)obj);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = (fax != null ? fax.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (phone != null ? phone.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (address != null ? address.GetHashCode() : 0);
        return hashCode;
      }
    }
  }

  public class LicenseInfo
  {
    public string stateCertification { get; set; }
    public string license1 { get; set; }
    public string license2 { get; set; }
    public string license3 { get; set; }
    public string license4 { get; set; }
    public string license5 { get; set; }

    /// <summary>
    /// All six strings must match ordinally, with null equal only to null.
    /// </summary>
    protected bool Equals(LicenseInfo other)
    {
      return
        string.Equals(stateCertification, other.stateCertification) &&
        string.Equals(license1, other.license1) && 
        string.Equals(license2, other.license2) && 
        string.Equals(license3, other.license3) && 
        string.Equals(license4, other.license4) && 
        string.Equals(license5, other.license5);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((LicenseInfo)obj);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = (stateCertification != null ? stateCertification.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (license1 != null ? license1.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (license2 != null ? license2.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (license3 != null ? license3.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (license4 != null ? license4.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (license5 != null ? license5.GetHashCode() : 0);
        return hashCode;
      }
    }
  }

  public class Company
  {
    public string id { get; set; }
    public string name { get; set; }
    public string customerNumber { get; set; }
    public bool enabled { get; set; }
    public ContactInfo contactInfo { get; set; }
    public string subscription { get; set; }
    public bool rentalCustomer { get; set; }
    public int rentalUnits { get; set; }
    public int purchasedUnits { get; set; }

    /// <summary>
    /// Strings, flags and counts are compared field by field, and contactInfo is compared by value
    /// through ContactInfo.Equals.
    /// </summary>
    protected bool Equals(Company other)
    {
      return 
        string.Equals(id, other.id) && 
        string.Equals(name, other.name) &&
        string.Equals(customerNumber, other.customerNumber) && 
        enabled == other.enabled &&
        Equals(contactInfo, other.contactInfo) && 
        string.Equals(subscription, other.subscription) &&
        rentalCustomer == other.rentalCustomer && 
        rentalUnits == other.rentalUnits && 
        purchasedUnits == other.purchasedUnits;
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((Company)obj);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = (id != null ? id.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (name != null ? name.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (customerNumber != null ? customerNumber.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ enabled.GetHashCode();
        hashCode = (hashCode * 397) ^ (contactInfo != null ? contactInfo.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (subscription != null ? subscription.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ rentalCustomer.GetHashCode();
        // The int counts are mixed in directly as their own values.
        hashCode = (hashCode * 397) ^ rentalUnits;
        hashCode = (hashCode * 397) ^ purchasedUnits;
        return hashCode;
      }
    }
  }

	public class ProfileDto
	{
		public string signatureBase64 { get; set; }
    public ContactInfo contactInfo { get; set; }
    public LicenseInfo licenseInfo { get; set; }
    public Company company { get; set; }
    public string id { get; set; }
    public string firstName { get; set; }
    public string lastName { get; set; }
    public bool enabled { get; set; }
    public List<string> roles { get; set; }
    public string unitOfMeasure { get; set; }
    public string email { get; set; }
    /// <summary>
    /// Derived from the first entry of roles, or null when roles is null or empty. The empty setter
    /// accepts an assigned value and discards it.
    /// </summary>
    public string role
    {
      get
      {
        return roles?.FirstOrDefault();
      }
      set { }
    }

    /// <summary>
    /// Mirrors company?.id. Assigning companyId neither creates nor changes company.
    /// </summary>
    public string companyId
    {
      get
      {
        return company?.id;
      }
      set { }
    }

    public string timeZoneId { get; set; }

    /// <summary>
    /// roles is compared through the SequenceEqualNullSafe extension. The derived role and
    /// companyId are left out because they follow from roles and company.
    /// </summary>
    protected bool Equals(ProfileDto other)
    {
      return
        string.Equals(signatureBase64, other.signatureBase64) &&
        Equals(contactInfo, other.contactInfo) &&
        Equals(licenseInfo, other.licenseInfo) &&
        Equals(company, other.company) &&
        string.Equals(id, other.id) &&
        string.Equals(firstName, other.firstName) &&
        string.Equals(lastName, other.lastName) &&
        enabled == other.enabled &&
        roles.SequenceEqualNullSafe(other.roles) && 
        string.Equals(unitOfMeasure, other.unitOfMeasure) &&
        string.Equals(email, other.email) &&
        string.Equals(timeZoneId, other.timeZoneId);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((ProfileDto)obj);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = (signatureBase64 != null ? signatureBase64.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (contactInfo != null ? contactInfo.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (licenseInfo != null ? licenseInfo.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (company != null ? company.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (id != null ? id.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (firstName != null ? firstName.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (lastName != null ? lastName.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ enabled.GetHashCode();
        // The roles are folded in order with the same multiply-and-XOR step, so the same roles in
        // another order usually hash differently; a null role counts as 0.
        hashCode = (hashCode * 397) ^ (roles != null ? roles.Aggregate(0, (h, r) => (h * 397) ^ (r?.GetHashCode() ?? 0)) : 0);
        hashCode = (hashCode * 397) ^ (unitOfMeasure != null ? unitOfMeasure.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (email != null ? email.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ (timeZoneId != null ? timeZoneId.GetHashCode() : 0);
        return hashCode;
      }
    }
  }
}
