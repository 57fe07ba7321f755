/*
 * Translates between the web API's transfer objects and the business model in both directions, for
 * operator profiles and for test records. Each method builds a new target object, or fills a
 * supplied profile DTO, one field at a time. On the way in, nested contact, address, license and
 * company objects are flattened into flat model properties. On the way out, a nested object is
 * rebuilt only when at least one of its fields is non-null. Enum-like values travel as strings:
 * units of measure by enum name, device types by fixed labels and test type as "QC Test" or
 * "Test". Measurements leave as plain decimals in fixed or per-test units and are wrapped again in
 * the same units on return.
 */
using System;
using Spruce.BusinessLayer.Model.Profile;
using System.ComponentModel;
using System.Collections.Generic;

namespace Spruce.BusinessLayer.WebsiteApi
{
    /// <summary>
    /// Provides methods to convert DTO objects to a corresponding ones defined
    /// in the model.
    /// Conversion from model to DTO object is not simple reverse operation because
    /// in some cases DTO object may store more information then the corresponding
    /// model objects, in such cases the proper DTO object should be passed to
    /// conversion method. In another cases when reuse of DTO object is not important
    /// completely simple reverse conversion is provided, see method
    /// convertOperatorProfileToProfileDto.
    /// </summary>
    public static class DtoToBusinessObjectMapper
    {
        /// <summary>
        /// Convert DTO object to model OperatorProfile object.
        /// </summary>
        public static OperatorProfile convertDtoToOperatorProfile(ProfileDto profile)
        {
            OperatorProfile operatorProfile = new OperatorProfile();
            operatorProfile.FirstName = profile.firstName;
            operatorProfile.LastName = profile.lastName;
            operatorProfile.Email = profile.email;
            operatorProfile.SignatureBase64 = profile.signatureBase64;
            // Nested parts may be absent. A null contactInfo leaves every contact and address
            // field at its default. A null address inside a present contactInfo leaves only the
            // address fields unset, so fax and phone are still copied.
            if (profile.contactInfo != null)
            {
                operatorProfile.Fax = profile.contactInfo.fax;
                operatorProfile.Phone = profile.contactInfo.phone;
                if (profile.contactInfo.address != null)
                {
                    operatorProfile.State = profile.contactInfo.address.state;
                    operatorProfile.PostalCode = profile.contactInfo.address.postalCode;
                    operatorProfile.Country = profile.contactInfo.address.country;
                    operatorProfile.County = profile.contactInfo.address.county;
                    operatorProfile.City = profile.contactInfo.address.city;
                    operatorProfile.Address1 = profile.contactInfo.address.address1;
                    operatorProfile.Address2 = profile.contactInfo.address.address2;
                }
            }
            // The license and company blocks follow the same rule: when the block is null, its
            // model fields keep their defaults.
            if (profile.licenseInfo != null)
            {
                operatorProfile.LicenseNumber1 = profile.licenseInfo.license1;
                operatorProfile.LicenseNumber2 = profile.licenseInfo.license2;
                operatorProfile.LicenseNumber3 = profile.licenseInfo.license3;
                operatorProfile.LicenseNumber4 = profile.licenseInfo.license4;
                operatorProfile.LicenseNumber5 = profile.licenseInfo.license5;
                operatorProfile.StateCertification = profile.licenseInfo.stateCertification;
            }
            if (profile.company != null)
            {
                operatorProfile.CompanyId = profile.company.id;
                operatorProfile.CompanyName = profile.company.name;
            }
            // Only the exact, case-sensitive text "Metric" selects metric. Null, "metric",
            // "Imperial" or any other string yields Imperial.
            operatorProfile.UnitOfMeasure = (profile.unitOfMeasure != null && profile.unitOfMeasure.Equals(
                UnitsOfMeasure.Metric.ToString())) ? UnitsOfMeasure.Metric : UnitsOfMeasure.Imperial;
            operatorProfile.TimeZoneId = profile.timeZoneId;
            // Called after every assignment, so the change state it resets already includes the
            // values just loaded.
            operatorProfile.ResetChanges();
            return operatorProfile;
        }

        /// <summary>
        /// Convert OperatorProfile model object to corresponding DTO object.
        /// An existing DTO object to modify, if null the object will be created.
        /// </summary>
        public static ProfileDto convertOperatorProfileToProfileDto(
            OperatorProfile operatorProfile, ProfileDto profile = null)
        {
            // When an existing DTO is passed, fields this method never writes stay as they were:
            // id, email, company, roles and enabled.
            if (profile == null)
            {
                profile = new ProfileDto();
            }
            profile.firstName = operatorProfile.FirstName;
            profile.lastName = operatorProfile.LastName;
            // The signature is written only when the model reports it changed. Otherwise null is
            // written, which replaces any signature already held by a passed-in DTO.
            profile.signatureBase64 = operatorProfile.SignatureBase64HasBeenChanged ? 
                operatorProfile.SignatureBase64 : null;
            // A new ContactInfo is built only when at least one contact or address field is set.
            // When all are null, the DTO's existing contactInfo is left untouched, which is null
            // for a new DTO. Example: with only Phone set, the result has a contactInfo with that
            // phone, a null fax and a null address.
            if (operatorProfile.Fax != null || operatorProfile.Phone != null ||
                operatorProfile.Country != null || operatorProfile.County != null ||
                operatorProfile.City != null || operatorProfile.State != null ||
                operatorProfile.PostalCode != null || operatorProfile.Address1 != null ||
                operatorProfile.Address2 != null)
            {
                profile.contactInfo = new ContactInfo();
                profile.contactInfo.fax = operatorProfile.Fax;
                profile.contactInfo.phone = operatorProfile.Phone;

                // The inner test repeats the address fields without fax and phone, so an address
                // object exists only when one of its own fields is non-null.
                if (operatorProfile.Country != null || operatorProfile.County != null ||
                    operatorProfile.City != null || operatorProfile.State != null ||
                    operatorProfile.PostalCode != null || operatorProfile.Address1 != null ||
                    operatorProfile.Address2 != null)
                {
                    profile.contactInfo.address = new Address();
                    profile.contactInfo.address.country = operatorProfile.Country;
                    profile.contactInfo.address.county = operatorProfile.County;
                    profile.contactInfo.address.city = operatorProfile.City;
                    profile.contactInfo.address.address1 = operatorProfile.Address1;
                    profile.contactInfo.address.address2 = operatorProfile.Address2;
                    profile.contactInfo.address.state = operatorProfile.State;
                    profile.contactInfo.address.postalCode = operatorProfile.PostalCode;
                }
            }
            // Licenses use the same rule. Any one of the five numbers or the state certification
            // being non-null creates a fresh LicenseInfo holding all six. When all are null,
            // licenseInfo is left as it was.
            if (operatorProfile.LicenseNumber1 != null || operatorProfile.LicenseNumber2 != null ||
                operatorProfile.LicenseNumber3 != null || operatorProfile.LicenseNumber4 != null ||
                operatorProfile.LicenseNumber5 != null || operatorProfile.StateCertification != null)
            {
                profile.licenseInfo = new LicenseInfo();
                profile.licenseInfo.license1 = operatorProfile.LicenseNumber1;
                profile.licenseInfo.license2 = operatorProfile.LicenseNumber2;
                profile.licenseInfo.license3 = operatorProfile.LicenseNumber3;
                profile.licenseInfo.license4 = operatorProfile.LicenseNumber4;
                profile.licenseInfo.license5 = operatorProfile.LicenseNumber5;
                profile.licenseInfo.stateCertification = operatorProfile.StateCertification;
            }
            // Written as the enum name, which convertDtoToOperatorProfile reads back, mapping only
            // "Metric" to metric.
            profile.unitOfMeasure = operatorProfile.UnitOfMeasure.ToString();
            profile.timeZoneId = operatorProfile.TimeZoneId;
            return profile;
        }

        
        /// <summary>
        /// Convert TestDetails model object to corresponding DTO object.
        /// </summary>
        public static TestDetailsDto convertTestDetailsToTestDetailsDto(TestDetails testDetails)
        {
            TestDetailsDto testDetailsDto = new TestDetailsDto();
            testDetailsDto.id = testDetails.ExtId;
            testDetailsDto.contactName = testDetails.CustomerName;
            testDetailsDto.contactEmail = testDetails.Email;
            testDetailsDto.isCompleted = testDetails.IsCompleted;
            testDetailsDto.instrumentLocation = testDetails.InstrumentLocation;
            testDetailsDto.testPurpose = testDetails.TestPurpose;
            // UtcDateTime converts the stored offset value to UTC, so the DTO carries UTC times
            // whatever offset was stored; a null Start stays null.
            testDetailsDto.start = testDetails.Start?.UtcDateTime;
            // Sent as text. The reverse mapper parses it back and falls back to 0 when parsing
            // fails.
            testDetailsDto.delay = testDetails.Delay.ToString();
            // The end time and duration are sent only for tests that have an end. For running
            // tests both stay at the DTO's defaults.
            if (testDetails.End != null)
            {
                testDetailsDto.end = testDetails.End?.UtcDateTime;
                testDetailsDto.duration = testDetails.TestDuration;
            }
            testDetailsDto.notes = testDetails.Notes;
            testDetailsDto.closeHouseCondition = testDetails.ClosedHouseCondition;
            testDetailsDto.miscellaneous1 = testDetails.Miscellaneous1;
            testDetailsDto.miscellaneous2 = testDetails.Miscellaneous2;
            testDetailsDto.miscellaneous3 = testDetails.Miscellaneous3;
            testDetailsDto.miscellaneous4 = testDetails.Miscellaneous4;

            if (testDetails.LastCalibrationDate != null)
            {
                // The ticks of the stored value are reused unchanged and only the kind is set to
                // Utc; no conversion between zones happens here.
                testDetailsDto.lastCalibration = new DateTime(
                    testDetails.LastCalibrationDate.Value.Ticks, DateTimeKind.Utc);
            }
            // Site temperature is always converted to imperial units before it is sent, whatever
            // the test's own units. The reverse mapper rebuilds it with imperial units, so the
            // pair round-trips. Humidity is sent as its raw Measure without conversion.
            testDetailsDto.siteTemperature = testDetails.SiteTemperature == null ? (decimal?)null : (decimal)
                TemperatureUnitsOfMeasureConverters.ToUnitOfMeasure(
                    testDetails.SiteTemperature, UnitsOfMeasure.Imperial).Measure;
            testDetailsDto.siteRelativeHumidity = testDetails.SiteRelativeHumidity == null ? (decimal?)null : (decimal)
                testDetails.SiteRelativeHumidity.Measure;
            testDetailsDto.mitigationSystemPresent = testDetails.MitigationSystemPresent;
            // The DTO has two photo slots, so only the first two entries are sent and any further
            // photos are dropped. A null or empty list sends no photos.
            if (testDetails.PhotosBase64 != null && testDetails.PhotosBase64.Count > 0)
            {
                testDetailsDto.photo1Base64 = testDetails.PhotosBase64[0];
                if (testDetails.PhotosBase64.Count > 1)
                {
                    testDetailsDto.photo2Base64 = testDetails.PhotosBase64[1];
                }
            }
            if (testDetails.DeviceId != null)
            {
                // The three alpha models get fixed labels with the Greek letter, and every other
                // type goes out as its enum name. On the way back only these three labels are
                // recognised.
                switch (testDetails.DeviceId.Type)
                {
                    case Spruce.DataLayer.DeviceType.ALPHA310:
                        {
                            testDetailsDto.deviceType = "α310";
                            break;
                        }
                    case Spruce.DataLayer.DeviceType.ALPHA516:
                        {
                            testDetailsDto.deviceType = "α516";
                            break;
                        }
                    case Spruce.DataLayer.DeviceType.ALPHA830:
                        {
                            testDetailsDto.deviceType = "α830";
                            break;
                        }
                    default:
                        {
                            testDetailsDto.deviceType = testDetails.DeviceId.Type.ToString();
                            break;
                        }
                }
                testDetailsDto.serialNumber = testDetails.DeviceId.Serial;
            }
            testDetailsDto.deviceTestId = testDetails.DeviceTestId;

            // The reverse mapper compares against "QC Test" exactly, so these two strings map back
            // to QC and DeviceTest.
            bool isQc = testDetails.TestType == TestType.QC;
            testDetailsDto.testType = isQc ? "QC Test" : "Test";
            // The qc block exists only for QC tests. Each average is converted into QCMeasureUnits
            // so the numbers agree with the unitOfMeasure string written alongside them; humidity
            // is passed through, and a null average stays null. The device type text comes from
            // the enum's TypeConverter, which yields the member name that Enum.TryParse reads
            // back.
            testDetailsDto.qc = !isQc ? null : new Qc
            {
                deviceType = TypeDescriptor.GetConverter(testDetails.QCDeviceType)
                  .ConvertToString(testDetails.QCDeviceType),
                deviceModel = testDetails.QCDeviceModel,
                serialNumber = testDetails.QCSerialNumber,
                unitOfMeasure = testDetails.QCMeasureUnits.ToString(),
                averageRadon = testDetails.QCAverageRadon == null ? (decimal?)null : 
                    (decimal)RadonUnitsOfMeasureConverters.ToUnitOfMeasure(
                        testDetails.QCAverageRadon, testDetails.QCMeasureUnits).Measure,
                averageHumidity = testDetails.QCAverageHumidity == null ? (decimal?)null :
                    (decimal)testDetails.QCAverageHumidity.Measure,
                averagePressure = testDetails.QCAveragePressure == null ? (decimal?)null : 
                    (decimal)PressureUtitsOfMeasureConverters.ToUnitOfMeasure(
                        testDetails.QCAveragePressure, testDetails.QCMeasureUnits).Measure,
                averageTemperature = testDetails.QCAverageTemperature == null ? (decimal?)null : 
                    (decimal)TemperatureUnitsOfMeasureConverters.ToUnitOfMeasure(
                        testDetails.QCAverageTemperature, testDetails.QCMeasureUnits).Measure
            };
            // Contact info is built as in the profile mapping: only when a contact or address
            // field is set, and with an address object only when one address field is set.
            if (testDetails.Phone != null || testDetails.Fax != null || testDetails.Country != null || testDetails.County != null || 
                testDetails.City != null || testDetails.State != null || testDetails.PostalCode != null || testDetails.Address1 != null ||
                testDetails.Address2 != null)
            {
                testDetailsDto.contactInfo = new ContactInfo();
                testDetailsDto.contactInfo.phone = testDetails.Phone;
                testDetailsDto.contactInfo.fax = testDetails.Fax;
                if (testDetails.Country != null || testDetails.County != null || testDetails.City != null ||
                    testDetails.State != null || testDetails.PostalCode != null || testDetails.Address1 != null ||
                    testDetails.Address2 != null)
                {
                    testDetailsDto.contactInfo.address = new Address();
                    testDetailsDto.contactInfo.address.country = testDetails.Country;
                    testDetailsDto.contactInfo.address.county = testDetails.County;
                    testDetailsDto.contactInfo.address.city = testDetails.City;
                    testDetailsDto.contactInfo.address.state = testDetails.State;
                    testDetailsDto.contactInfo.address.address1 = testDetails.Address1;
                    testDetailsDto.contactInfo.address.address2 = testDetails.Address2;
                    testDetailsDto.contactInfo.address.postalCode = testDetails.PostalCode;
                }
            }
            testDetailsDto.endTesterId = testDetails.EndTesterId;
            testDetailsDto.enderCertificationNumber = testDetails.EnderCertificationNumber;
            testDetailsDto.permanentVents = testDetails.PermanentVents;
            testDetailsDto.mitigationSystemPresentEnum = testDetails.MitigationSystemPresentEnum;
            testDetailsDto.severeWeatherConditions = testDetails.SevereWeatherConditions;
            testDetailsDto.tagNumber = testDetails.TagNumber;
            return testDetailsDto;
        }

        
        /// <summary>
        /// Convert TestDetailsDto model object to corresponding TestDetails object.
        /// </summary>
        public static TestDetails convertTestDetailsDtoToTestDetails(TestDetailsDto testDetailsDto)
        {
            TestDetails testDetails = new TestDetails();
            testDetails.ExtId = testDetailsDto.id;
            // testType must not be null, because calling Equals on it throws
            // NullReferenceException. The comparison is exact, so only "QC Test" gives QC, and
            // every other value, including "Test" or "qc test", gives DeviceTest.
            testDetails.TestType = testDetailsDto.testType.Equals("QC Test", StringComparison.InvariantCulture) ?
                TestType.QC : TestType.DeviceTest;
            testDetails.DeviceTestId = testDetailsDto.deviceTestId;
            testDetails.CustomerName = testDetailsDto.contactName;
            testDetails.Email = testDetailsDto.contactEmail;
            testDetails.IsCompleted = testDetailsDto.isCompleted;
            testDetails.InstrumentLocation = testDetailsDto.instrumentLocation;
            testDetails.TestPurpose = testDetailsDto.testPurpose;
            testDetails.Start = testDetailsDto.start;
            testDetails.End = testDetailsDto.end;
            // On failure TryParse sets the out value to 0, so a null, empty or non-numeric delay
            // becomes 0; its return value is not needed.
            int delay = 0;
            int.TryParse(testDetailsDto.delay,out delay);
            testDetails.Delay = delay;
            testDetails.Notes = testDetailsDto.notes;
            testDetails.ClosedHouseCondition = testDetailsDto.closeHouseCondition;
            testDetails.Miscellaneous1 = testDetailsDto.miscellaneous1;
            testDetails.Miscellaneous2 = testDetailsDto.miscellaneous2;
            testDetails.Miscellaneous3 = testDetailsDto.miscellaneous3;
            testDetails.Miscellaneous4 = testDetailsDto.miscellaneous4;
            // Photos are kept in order, and the second is read only when the first exists. A DTO
            // that has only photo2Base64 therefore yields no photo list, and ServerPhotoCount
            // below becomes 0.
            if (testDetailsDto.photo1Base64 != null)
            {
                testDetails.PhotosBase64 = new List<string>();
                testDetails.PhotosBase64.Add(testDetailsDto.photo1Base64);
                if (testDetailsDto.photo2Base64 != null)
                {
                    testDetails.PhotosBase64.Add(testDetailsDto.photo2Base64);
                }
            }

            // QC fields are filled only when the type string said QC and a qc block is present.
            // Otherwise they keep their defaults, even if a qc block was sent with a non-QC test.
            if (testDetails.TestType == TestType.QC && testDetailsDto.qc != null)
            {
                var qcDto = testDetailsDto.qc;
                // This initial value only satisfies the out parameter, since TryParse always
                // overwrites it. On failure QCDeviceType is not assigned at all. Parsing is
                // case-sensitive and also accepts numeric strings.
                var qcDeviceType = Spruce.DataLayer.QCDeviceType.AlphaTrack;
                if (Enum.TryParse(qcDto.deviceType, out qcDeviceType))
                {
                    testDetails.QCDeviceType = qcDeviceType;
                }
                testDetails.QCDeviceModel = qcDto.deviceModel;
                testDetails.QCSerialNumber = qcDto.serialNumber;
                // The unit test here runs the opposite way to the profile rule: only an exact
                // "Imperial" gives imperial and anything else gives metric. A null unitOfMeasure
                // throws at this call.
                testDetails.QCMeasureUnits = qcDto.unitOfMeasure.Equals(
                    UnitsOfMeasure.Imperial.ToString()) ? UnitsOfMeasure.Imperial : UnitsOfMeasure.Metric;
                var units = testDetails.QCMeasureUnits;
                // Each average is wrapped with the parsed units, matching the forward mapper,
                // which converted the averages into those units. Humidity always uses
                // relative-humidity percent.
                testDetails.QCAverageRadon = qcDto.averageRadon == null ? null : 
                    new RadonLevel(decimal.ToDouble(qcDto.averageRadon.Value), units);
                testDetails.QCAverageHumidity = qcDto.averageHumidity == null ? null : 
                    new HumidityLevel(decimal.ToDouble(qcDto.averageHumidity.Value), HumidityUnit.RelativeHumidityPercent);
                testDetails.QCAveragePressure = qcDto.averagePressure == null ? null : 
                    new PressureLevel(decimal.ToDouble(qcDto.averagePressure.Value), units);
                testDetails.QCAverageTemperature = qcDto.averageTemperature == null ? null : 
                    new TemperatureLevel(decimal.ToDouble(qcDto.averageTemperature.Value), units);
            }
            if (testDetailsDto.contactInfo != null)
            {
                testDetails.Fax = testDetailsDto.contactInfo.fax;
                testDetails.Phone = testDetailsDto.contactInfo.phone;
                Address address = testDetailsDto.contactInfo.address;
                if (address != null)
                {
                    testDetails.Address1 = address.address1;
                    testDetails.Address2 = address.address2;
                    testDetails.Country = address.country;
                    testDetails.County = address.county;
                    testDetails.City = address.city;
                    testDetails.PostalCode = address.postalCode;
                    testDetails.State = address.state;
                }
            }
            // Converted to UTC; with no calibration date in the DTO, the model value stays unset.
            if (testDetailsDto.lastCalibration != null)
            {
                testDetails.LastCalibrationDate = testDetailsDto.lastCalibration?.UtcDateTime;
            }

            // A blank or missing device type leaves DeviceId unset. Only the three alpha labels
            // map to their own types; any other non-blank text becomes RS2, including enum names
            // the forward mapper writes for other types.
            if (!string.IsNullOrWhiteSpace(testDetailsDto.deviceType))
            {
                Spruce.DataLayer.DeviceType deviceType;
                switch (testDetailsDto.deviceType)
                {
                    case "α310":
                        {
                            deviceType = Spruce.DataLayer.DeviceType.ALPHA310;
                            break;
                        }
                    case "α516":
                        {
                            deviceType = Spruce.DataLayer.DeviceType.ALPHA516;
                            break;
                        }
                    case "α830":
                        {
                            deviceType = Spruce.DataLayer.DeviceType.ALPHA830;
                            break;
                        }
                    default:
                        {
                            deviceType = Spruce.DataLayer.DeviceType.RS2;
                            break;
                        }
                }
                // The serial number is passed as received and may be null.
                testDetails.DeviceId = new DeviceId(deviceType, testDetailsDto.serialNumber);
            }
            // Read as imperial, matching the forward mapper, which always converts site
            // temperature to imperial.
            testDetails.SiteTemperature = testDetailsDto.siteTemperature == null ? null :
                new TemperatureLevel(decimal.ToDouble(testDetailsDto.siteTemperature.Value), UnitsOfMeasure.Imperial);
            testDetails.SiteRelativeHumidity = testDetailsDto.siteRelativeHumidity == null ? null :
                new HumidityLevel(decimal.ToDouble(testDetailsDto.siteRelativeHumidity.Value), HumidityUnit.RelativeHumidityPercent);
            testDetails.MitigationSystemPresent = testDetailsDto.mitigationSystemPresent;
            // Counts the photos carried in this DTO, so it is 0, 1 or 2.
            testDetails.ServerPhotoCount = testDetails.PhotosBase64?.Count ?? 0;
            // The tester block and its company are optional; when either is missing, the matching
            // names become null instead of throwing.
            testDetails.TesterFirstName = testDetailsDto.tester?.firstName;
            testDetails.TesterLastName = testDetailsDto.tester?.lastName;
            testDetails.CompanyName = testDetailsDto.tester?.company?.name;
            testDetails.EndTesterId = testDetailsDto.endTesterId;
            testDetails.EnderCertificationNumber = testDetailsDto.enderCertificationNumber;
            testDetails.PermanentVents = testDetailsDto.permanentVents;
            testDetails.MitigationSystemPresentEnum = testDetailsDto.mitigationSystemPresentEnum;
            testDetails.SevereWeatherConditions = testDetailsDto.severeWeatherConditions;
            testDetails.TagNumber = testDetailsDto.tagNumber;

            return testDetails;
        }
    }


}
