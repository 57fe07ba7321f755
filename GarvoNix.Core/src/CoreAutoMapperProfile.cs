/*
 * Sets up AutoMapper maps between the core TestDetails model, the edit view models for each device
 * kind, the BelnoDor JSON transfer types and the stored TestResultEntity row. View-model maps put
 * DeviceId into Id, swap the display country "United States" for the stored "USA", and convert
 * photos, durations and times. The storage maps are hand-written converters: reading parses the
 * row's JSON columns into BelnoDor types and maps them onto a new TestDetails, and writing does
 * the reverse. Both converters call the static Mapper for the simpler BelnoDor maps declared here,
 * so that Mapper must be configured with this profile before they run.
 */
using AutoMapper;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Model.Profile;
using Spruce.DataLayer;
using Spruce.DataLayer.Model;
using System;
using System.Text;
using GarvoNix.Core.ViewModel;
using GarvoNix.Core.ViewModel.Utils;
using Newtonsoft.Json;
using GarvoNix.Core.Storage;

namespace GarvoNix.Core
{
	public class CoreAutoMapperProfile : Profile
	{
		public CoreAutoMapperProfile()
		{
			// PhotosSources is built only when PhotosBase64 is not null; otherwise it is null.
			CreateMap<TestDetails, EditTestDetailsViewModel>()
				.ForMember(vm => vm.Photos, opt => opt.Ignore())
				.ForMember(vm => vm.Id, opt => opt.MapFrom(x => x.DeviceId))
				.ForMember(vm => vm.PhotosSources, opt => opt.MapFrom(testDetails => testDetails.PhotosBase64 != null ? 
						BitmapConvertUtils.ConvertPhotos(testDetails.PhotosBase64) : null));

			// A stored TestDuration of 0 shows as an empty (null) field. The reverse map turns
			// null back into 0, so 0 survives the round trip.
			CreateMap<TestDetails, RS2EditTestSpecificViewModel>()
				.ForMember(vm => vm.Country, opt => opt.MapFrom(x => ConvertCountryToVM(x.Country)))
				.ForMember(vm => vm.Id, opt => opt.MapFrom(x => x.DeviceId))
				.ForMember(vm => vm.TestDuration, opt => opt.MapFrom(x => x.TestDuration == 0 ? (int?)null : x.TestDuration))
				.ForMember(vm => vm.Start, opt => opt.MapFrom(x => TimeUtils.UtcTimeToDisplayTime(x.Start)))
				.ForMember(vm => vm.End, opt => opt.MapFrom(x => TimeUtils.UtcTimeToDisplayTime(x.End)));

			// Other members are copied by matching names; only the country and Id need rules.
			CreateMap<TestDetails, RS300EditTestSpecificViewModel>()
				.ForMember(vm => vm.Country, opt => opt.MapFrom(x => ConvertCountryToVM(x.Country)))
				.ForMember(vm => vm.Id, opt => opt.MapFrom(x => x.DeviceId));

			CreateMap<TestDetails, RS800EditTestSpecificViewModel>()
				.ForMember(vm => vm.Country, opt => opt.MapFrom(x => ConvertCountryToVM(x.Country)))
				.ForMember(vm => vm.Id, opt => opt.MapFrom(x => x.DeviceId));

			CreateMap<TestDetails, SN1027EditTestSpecificViewModel>()
				.ForMember(vm => vm.Country, opt => opt.MapFrom(x => ConvertCountryToVM(x.Country)))
				.ForMember(vm => vm.Id, opt => opt.MapFrom(x => x.DeviceId));

			CreateMap<TestDetails, QCViewModel>();

			// Rebuilds PhotosBase64 from the edited PhotosSources, the reverse of the conversion
			// in the first map.
			CreateMap<EditTestDetailsViewModel, TestDetails>()
				.ForMember(x => x.DeviceId, opt => opt.MapFrom(x => x.Id))
				.ForMember(x => x.PhotosBase64, opt =>
				{
					opt.MapFrom(vm => BitmapConvertUtils.ConvertToBase64(vm.PhotosSources));
				});

			CreateMap<RS2EditTestSpecificViewModel, TestDetails>()
				.ForMember(x => x.Country, opt => opt.MapFrom(vm => ConvertCountry(vm.Country)))
				.ForMember(x => x.DeviceId, opt => opt.MapFrom(x => x.Id))
				.ForMember(x => x.TestDuration, opt => opt.MapFrom(x => x.TestDuration ?? 0));

			// Start and End typed in the form are passed through
			// TimeUtils.UnkindTimeToUserTimezone before they reach the model.
			CreateMap<RS300EditTestSpecificViewModel, TestDetails>()
				.ForMember(x => x.Country, opt => opt.MapFrom(vm => ConvertCountry(vm.Country)))
				.ForMember(x => x.DeviceId, opt => opt.MapFrom(x => x.Id))
				.ForMember(x => x.Start, opt => opt.MapFrom(x => TimeUtils.UnkindTimeToUserTimezone(x.Start)))
				.ForMember(x => x.End, opt => opt.MapFrom(x => TimeUtils.UnkindTimeToUserTimezone(x.End)));

			CreateMap<RS800EditTestSpecificViewModel, TestDetails>()
				.ForMember(x => x.Country, opt => opt.MapFrom(vm => ConvertCountry(vm.Country)))
				.ForMember(x => x.DeviceId, opt => opt.MapFrom(x => x.Id))
				.ForMember(x => x.Start, opt => opt.MapFrom(x => TimeUtils.UnkindTimeToUserTimezone(x.Start)))
				.ForMember(x => x.End, opt => opt.MapFrom(x => TimeUtils.UnkindTimeToUserTimezone(x.End)));

			CreateMap<SN1027EditTestSpecificViewModel, TestDetails>()
				.ForMember(x => x.Country, opt => opt.MapFrom(vm => ConvertCountry(vm.Country)))
				.ForMember(x => x.DeviceId, opt => opt.MapFrom(x => x.Id))
				.ForMember(x => x.Start, opt => opt.MapFrom(x => TimeUtils.UnkindTimeToUserTimezone(x.Start)))
				.ForMember(x => x.End, opt => opt.MapFrom(x => TimeUtils.UnkindTimeToUserTimezone(x.End)));

			CreateMap<QCViewModel, TestDetails>();

			// Customer fields map both ways. The read converter below layers them onto TestDetails
			// after the test details.
			CreateMap<BelnoDorCustomerInfo, TestDetails>().ReverseMap();
			CreateMap<BelnoDorTestDetails, TestDetails>();
			// Stored photos become file paths built by LocalStorageConvert from the model, not
			// Base64 text.
			CreateMap<TestDetails, BelnoDorTestDetails>()
				.ForMember(rdTestDetails => rdTestDetails.PhotosFilePaths,
					opt => opt.MapFrom(testDetails => LocalStorageConvert.PhotoFileNamesFromBase64(testDetails)));

			CreateMap<DeviceReadings, BelnoDorTestResults>().ReverseMap();
			// ValidateMemberList(Destination) makes configuration validation demand a source for
			// every member of the target type.
			CreateMap<DeviceReadings, BelnoDorTestResults>().ValidateMemberList(MemberList.Destination);
			CreateMap<BelnoDorTestResults, DeviceReadingsBuilder>().ValidateMemberList(MemberList.Destination);
			// ConvertUsing builds the whole TestDetails by hand from the row's JSON columns and
			// plain fields.
			CreateMap<TestResultEntity, TestDetails>()
				.ForMember(x => x.DeviceId, opt => opt.Ignore())
				.ConvertUsing((entity, destination) =>
				{
					var td = new TestDetails();

					// Null JSON values are skipped, so properties missing from the text keep the
					// defaults of the new objects.
					var jSserializerSettings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };
					var rd = JsonConvert.DeserializeObject<BelnoDorTestDetails>(
						entity.TestDetailsJsonSerialized,
						jSserializerSettings
						);
					td = Mapper.Map(rd, td, typeof(BelnoDorTestDetails), typeof(TestDetails)) as TestDetails;
					// Customer fields are mapped second onto the same instance, so any member
					// present in both types takes the customer's value.
					td = Mapper.Map(rd.Customer, td, typeof(BelnoDorCustomerInfo), typeof(TestDetails)) as TestDetails;

					td.Uid = entity.TestUid;
					td.DeviceTestId = entity.DeviceTestId;
					td.ExtId = entity.ServerTestId;
					td.TestPurpose = rd.TestPurpose;
					td.TestType = rd.TestType;
					// DeviceId must be set here, before the results block reads td.DeviceId.Type.
					td.DeviceId = new DeviceId(rd.DeviceId.Type, rd.DeviceId.Serial);
					td.IsCompleted = entity.IsCompleted;
					td.IsSynchronized = entity.IsSynchronized;
					td.ExtId = entity.ServerTestId;

					// A row with no results JSON leaves Results unset. When results exist, the
					// hour rows are added one by one after the basic mapping.
					if (entity.TestResultsJsonSerialized != null)
					{
						var rs = JsonConvert.DeserializeObject<BelnoDorTestResults>(
							entity.TestResultsJsonSerialized, jSserializerSettings
						);

						var readingsBuilder = Mapper.Map<DeviceReadingsBuilder>(rs);
						if (rs.HourReadings != null)
						{
							foreach (var hourRow in rs.HourReadings)
							{
								readingsBuilder.AddReading(hourRow);
							}
						}

						td.Results = readingsBuilder.ToReadings();
						td.Results.DeviceType = td.DeviceId.Type;
					}

					// Raw bytes are decoded as Base64 for RS2 devices and as UTF-8 text otherwise,
					// matching how the write converter encodes them.
					td.RawResults = entity.TestResultsRaw != null ? (rd.DeviceId.Type.IsRS2() ? Convert.FromBase64String(entity.TestResultsRaw) : Encoding.UTF8.GetBytes(entity.TestResultsRaw)) : null;
					// Runs after the JSON-derived values and raw bytes are set; the site and
					// calibration fields below are assigned after this call.
					td.ResetChanges();

					td.Miscellaneous1 = entity.Miscellaneous1;
					td.Miscellaneous2 = entity.Miscellaneous2;
					td.Miscellaneous3 = entity.Miscellaneous3;
					td.Miscellaneous4 = entity.Miscellaneous4;
					td.MitigationSystemPresent = entity.MitigationSystemPresent;
					td.ClosedHouseCondition = entity.ClosedHouseCondition;
					// The stored number is read as Fahrenheit, the unit the write converter stores
					// after ToImperial. For example, 68 becomes 68 °F.
					td.SiteTemperature = entity.SiteTemperature.HasValue ?
						new TemperatureLevel(entity.SiteTemperature.Value, TemperatureUnit.F) : null;
					td.SiteRelativeHumidity = entity.SiteRelativeHumidity.HasValue ?
						new HumidityLevel(entity.SiteRelativeHumidity.Value, HumidityUnit.RelativeHumidityPercent) : null;
					td.LastCalibrationDate = entity.LastCalibrationDate;
					return td;
				});

			// Writes into the given destination when there is one, so an existing row is updated
			// rather than replaced.
			CreateMap<TestDetails, TestResultEntity>()
				.ForMember(x => x.DeviceId, opt => opt.Ignore())
				.ConvertUsing((test, destination) =>
				{
					var entity = destination ?? new TestResultEntity();

					var testDetails = Mapper.Map<BelnoDorTestDetails>(test);
					var customer = Mapper.Map<BelnoDorCustomerInfo>(test);

					// The customer is nested inside the details JSON. The read converter takes it
					// back out from rd.Customer.
					testDetails.Customer = customer;
					testDetails.TestPurpose = test.TestPurpose;

					var jsonSerializerSettings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };
					entity.TestDetailsJsonSerialized = JsonConvert.SerializeObject(testDetails, jsonSerializerSettings);

					var results = Mapper.Map<BelnoDorTestResults>(test.Results);
					// Null results give a null column, which the read converter treats as "no
					// results".
					entity.TestResultsJsonSerialized = results != null ?
						JsonConvert.SerializeObject(results, jsonSerializerSettings) : null;
					entity.TestResultsRaw = test.RawResults != null ? 
						(test.DeviceId.Type.IsRS2() ? Convert.ToBase64String(test.RawResults) : Encoding.UTF8.GetString(test.RawResults)) : null;
					entity.DeviceTestId = test.DeviceTestId;
					// Only the serial goes into DeviceId; the type is kept by name in
					// DeviceTypeName.
					entity.DeviceId = test.DeviceId.Serial;
					entity.DeviceTypeName = test.DeviceId.Type.ToString();
					// A null End or Start leaves the entity's existing date untouched; set values
					// are stored as UTC DateTime.
					if (test.End != null)
					{
						entity.EndDate = test.End.Value.UtcDateTime;
					}
					if (test.Start != null)
					{
						entity.StartDate = test.Start.Value.UtcDateTime;
					}
					entity.ServerTestId = test.ExtId;
					entity.IsCompleted = test.IsCompleted;
					entity.IsSynchronized = test.IsSynchronized;
					entity.TestUid = test.Uid;
					entity.Miscellaneous1 = test.Miscellaneous1;
					entity.Miscellaneous2 = test.Miscellaneous2;
					entity.Miscellaneous3 = test.Miscellaneous3;
					entity.Miscellaneous4 = test.Miscellaneous4;
					entity.MitigationSystemPresent = test.MitigationSystemPresent;
					entity.ClosedHouseCondition = test.ClosedHouseCondition;
					// Temperature is converted to imperial before storing, so the column always
					// holds Fahrenheit. Humidity is stored as its raw measure.
					entity.SiteTemperature = test.SiteTemperature?.ToImperial()?.Measure;
					entity.SiteRelativeHumidity = test.SiteRelativeHumidity?.Measure;
					entity.LastCalibrationDate = test.LastCalibrationDate;
					return entity;
				});
		}

		/// <summary>
		/// Uses an exact, case-sensitive match: "United States" becomes "USA", while "united
		/// states", null and all other values pass through unchanged.
		/// </summary>
		internal static string ConvertCountry(string vmCountry)
		{
			return vmCountry != null && vmCountry.Equals("United States") ? "USA" : vmCountry;
		}

		/// <summary>
		/// Inverse of ConvertCountry: only the exact text "USA" becomes "United States".
		/// </summary>
		internal static string ConvertCountryToVM(string tdCountry)
		{
			return tdCountry != null && tdCountry.Equals("USA") ? "United States" : tdCountry;
		}

		private static void SerializatorErrorHandler(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
		{
		}
	}

	/// <summary>
	/// The maps of MyProfileViewModel, whose signature is a WPF image. A profile that names it can be
	/// loaded only where PresentationCore is, so these maps are kept apart from CoreAutoMapperProfile,
	/// which the tests load under Mono; the program adds both profiles.
	/// </summary>
	public class MyProfileAutoMapperProfile : Profile
	{
		/// <summary>
		/// Reuses the country helpers of CoreAutoMapperProfile so operator profiles store countries
		/// the same way tests do.
		/// </summary>
		public MyProfileAutoMapperProfile()
		{
			// UnitOfMeasure becomes its integer value as the selected list index. For example, an
			// enum member with value 1 selects the second entry.
			CreateMap<OperatorProfile, MyProfileViewModel>()
				.ForMember(vm => vm.Country, opt => opt.MapFrom(x => CoreAutoMapperProfile.ConvertCountryToVM(x.Country)))
				.ForMember(vm => vm.SelectedUnitOfMeasureIndex, opt => opt.MapFrom(profile => (int)profile.UnitOfMeasure))
				.ForMember(vm => vm.SignaturePhotoBitmap, opt => opt.MapFrom(profile => BitmapConvertUtils.Base64StringToBitmapSource(profile.SignatureBase64)));

			// The selected index goes back to UnitOfMeasure, and the signature bitmap is
			// re-encoded as Base64 text.
			CreateMap<MyProfileViewModel, OperatorProfile>()
				.ForMember(x => x.Country, opt => opt.MapFrom(vm => CoreAutoMapperProfile.ConvertCountry(vm.Country)))
				.ForMember(profile => profile.UnitOfMeasure, opt => opt.MapFrom(vm => vm.SelectedUnitOfMeasureIndex))
				.ForMember(profile => profile.SignatureBase64, opt => 
					opt.MapFrom(vm => BitmapConvertUtils.BitampSourceImageToBase64String(vm.SignaturePhotoBitmap)));
		}
	}
}
