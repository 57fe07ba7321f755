/*
 * Turns a raw device dump into a DeviceType. The bytes are read as UTF-8, and empty output or
 * output holding the no-data message throws NoDataException. Otherwise the word after "BelnoDor"
 * at the start of any line is mapped to a model, with RS2 as the fallback.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Spruce.DataLayer;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Exceptions;

namespace Spruce.Parser
{
    public class BelnoDorDeviceTypeResolver
    {
        public DeviceType Resolve(byte[] data)
        {
            var content = Encoding.UTF8.GetString(data);
            
            Debug.Write(content);

            if (string.IsNullOrWhiteSpace(content) || content.Contains(NO_DATA) || 
                string.Equals(content, NO_DATA, StringComparison.OrdinalIgnoreCase))
            {
                throw new NoDataException();
            }

            Match match = modelParser.Match(content);

            if (match.Success)
            {
                // For "BelnoDor RS800-I", group 1 is "RS800-I", which maps to RS800.
                string modelStr = match.Groups[1].Value;
                return ConvertModelToDeviceType(modelStr);
            }
            else
            {
                throw new BusinessLayerException("Cannot recognize model type of the device");
            }
        }

        private DeviceType ConvertModelToDeviceType(string model)
        {
            // The substring checks run in order, so the first listed model found in the
            // upper-cased word wins.
            model = model.ToUpper();

            if (model.Contains("RS300"))
                return DeviceType.RS300;

            if (model.Contains("RS800"))
                return DeviceType.RS800;

            if (model.Contains("ALPHA310"))
                return DeviceType.ALPHA310;

            if (model.Contains("ALPHA516"))
                return DeviceType.ALPHA516;

            if (model.Contains("ALPHA830"))
                return DeviceType.ALPHA830;

            return DeviceType.RS2;
        }

        /// <summary>
        /// Multiline lets ^ match at the start of each line, so the model line need not come first.
        /// </summary>
        private readonly Regex modelParser = new Regex("^BelnoDor\\s(\\S+)", 
            RegexOptions.Compiled | RegexOptions.IgnoreCase | 
            RegexOptions.CultureInvariant | RegexOptions.Multiline);

        private static readonly string NO_DATA = "No data to print.";
    }
}
