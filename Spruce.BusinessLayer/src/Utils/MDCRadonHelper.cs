/*
 * Turns a radon reading into what a report shows when the reading falls below a device's minimum
 * detectable level. A per-device threshold table feeds two paths: one returns a display string,
 * the other returns a RadonLevel. Both paths return wAVE_Plus readings unchanged. Both use 0.5
 * pCi/L for devices missing from the table. For readings under the threshold, they return the
 * threshold in the caller's units instead.
 */
using System.Collections.Generic;
using Spruce.DataLayer;

namespace Spruce.BusinessLayer.Utils
{
	public static class MDCRadonHelper
	{
		/// <summary>
		/// Thresholds are stored in pCi/L and are compared against the reading after ToImperial
		/// converts it.
		/// </summary>
		private static readonly Dictionary<DeviceType, RadonLevel> EdgeLevelDictionary = new Dictionary<DeviceType, RadonLevel>
		{
			[DeviceType.Wave]  = new RadonLevel(0.5, RadonUnit.PicoCuriesPerLiter),
            [DeviceType.RS2]   = new RadonLevel(0.3, RadonUnit.PicoCuriesPerLiter),
            [DeviceType.eRad]  = new RadonLevel(0.4, RadonUnit.PicoCuriesPerLiter),
            [DeviceType.Corentium3] = new RadonLevel(0.3, RadonUnit.PicoCuriesPerLiter),
            [DeviceType.Corentium6] = new RadonLevel(0.2, RadonUnit.PicoCuriesPerLiter),
		};

		/// <summary>
		/// Example: a Corentium6 reading of 0.1 pCi/L is under its 0.2 threshold, so the result is
		/// "&lt; " plus 0.2 shown in the requested units. A reading of 0.3 returns the reading's
		/// own display string.
		/// </summary>
		public static string GetMinimumDetectableValue(double value, UnitsOfMeasure uom, DeviceType deviceType)
		{
			var radonLevel = new RadonLevel(value, uom);
			var displayRadonValue = RadonUnitsOfMeasureConverters.ToDisplayString(radonLevel);
			if (deviceType == DeviceType.wAVE_Plus)
			{
				return displayRadonValue;
			}
            
            var inImperialUnits = RadonUnitsOfMeasureConverters.ToImperial(radonLevel);
			var edgeLevel = new RadonLevel(0.5, RadonUnit.PicoCuriesPerLiter);
			if (EdgeLevelDictionary.ContainsKey(deviceType))
			{
				edgeLevel = EdgeLevelDictionary[deviceType];
			}
			if (inImperialUnits.Measure < edgeLevel.Measure)
			{
				return "< " + RadonUnitsOfMeasureConverters.ToDisplayString(RadonUnitsOfMeasureConverters.ToUnitOfMeasure(edgeLevel, uom));
			}
			return displayRadonValue;
		}

        /// <summary>
        /// Returns MDC formatted output for radon level (for pdf report)
        /// </summary>
        /// <param name="value">radon level value</param>
        /// <param name="deviceType">device type</param>
        /// <returns>MDC or measured value string</returns>
		public static RadonLevel GetMinimumDetectableRadonLevel(double value, UnitsOfMeasure uom, DeviceType deviceType)
		{
			var radonLevel = new RadonLevel(value, uom);
			return GetMinimumDetectableRadonLevel(radonLevel, deviceType);
		}

		public static RadonLevel GetMinimumDetectableRadonLevel(RadonLevel avgRadonLevel, DeviceType deviceType)
		{
			// The units are read before the wAVE_Plus early return, so a substituted threshold
			// comes back in the same units as the input.
			var mesureUnits = RadonUnitsOfMeasureConverters.GetUnitOfMeasure(avgRadonLevel);
			if (deviceType == DeviceType.wAVE_Plus)
			{
				return avgRadonLevel;
			}

			var inImperialUnits = RadonUnitsOfMeasureConverters.ToImperial(avgRadonLevel);
			var edgeLevel = new RadonLevel(0.5, RadonUnit.PicoCuriesPerLiter);
			if (EdgeLevelDictionary.ContainsKey(deviceType))
			{
				edgeLevel = EdgeLevelDictionary[deviceType];
			}
			if (inImperialUnits.Measure < edgeLevel.Measure)
			{
				return RadonUnitsOfMeasureConverters.ToUnitOfMeasure(edgeLevel, mesureUnits);
			}
			return avgRadonLevel;
		}
	}
}
