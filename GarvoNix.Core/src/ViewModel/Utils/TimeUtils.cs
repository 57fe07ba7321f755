/*
 * Converts times into the zone the user chose in settings. It falls back to the machine's local
 * zone when that setting is empty or names an IANA zone with no Windows mapping. A matching IANA
 * id is looked up case-insensitively in NodaTime's Windows mapping table.
 */
using System;
using System.Linq;
using CommonServiceLocator;
using NodaTime.TimeZones;
using Spruce.BusinessLayer.Interfaces;

namespace GarvoNix.Core.ViewModel.Utils
{
	public static class TimeUtils
	{
		public static DateTimeOffset UtcTimeToDisplayTime(DateTimeOffset original)
		{
			TimeZoneInfo timeZone = GetTimeZoneInfo();

			// The offset is taken for the original instant, so the daylight-saving offset in force
			// at that moment is used.
			return new DateTimeOffset(original.UtcDateTime).ToOffset(timeZone.GetUtcOffset(original));
		}

		private static TimeZoneInfo GetTimeZoneInfo()
		{
			var settings = ServiceLocator.Current.GetInstance<IUserSettings>();
			var timeZone = TimeZoneInfo.Local;
			if (!string.IsNullOrEmpty(settings.TimeZoneId))
			{
				timeZone = GetTimeZoneInfoForTzdbId(settings.TimeZoneId) ?? timeZone;
			}

			return timeZone;
		}

		public static DateTimeOffset? UtcTimeToDisplayTime(DateTimeOffset? original)
		{
			if (!original.HasValue)
			{
				return null;
			}

			return UtcTimeToDisplayTime(original.Value);
		}

		public static DateTimeOffset? UnkindTimeToUserTimezone(DateTime? dateTime)
		{
			if (!dateTime.HasValue)
			{
				return null;
			}

			TimeZoneInfo timeZone = GetTimeZoneInfo();

			// The wall-clock value is kept and only labelled with the user zone's offset; clearing
			// Kind lets the DateTimeOffset constructor accept any offset.
			DateTime unspecified = DateTime.SpecifyKind(dateTime.Value, DateTimeKind.Unspecified);

			return new DateTimeOffset(unspecified, timeZone.GetUtcOffset(dateTime.Value));
		}

		public static TimeZoneInfo GetTimeZoneInfoForTzdbId(string tzdbId)
		{
			var mapZones = TzdbDateTimeZoneSource.Default.WindowsMapping.MapZones;
			var mapTimeZone = mapZones.FirstOrDefault(x => x.TzdbIds.Any(z => z.Equals(tzdbId, StringComparison.OrdinalIgnoreCase)));

			return mapTimeZone == null ? null : TimeZoneInfo.FindSystemTimeZoneById(mapTimeZone.WindowsId);
		}
	}
}
