/*
 * Copies values between the persisted settings in Settings.Default and the in-memory configuration
 * objects that the rest of the program uses. Three Load overloads, chosen by argument type, fill
 * the web API configuration, the common application settings and the user settings; each only
 * reads, so they can run in any order. Save writes the user settings back and persists them,
 * clearing session and identity fields unless RememberMe is set. Bad entries in the common
 * settings surface as exceptions to the caller.
 */
namespace GarvoNix.WPF
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Text;

    using Spruce.BusinessLayer;
    using Spruce.BusinessLayer.Interfaces;
    using Spruce.BusinessLayer.Model.Session;
    using Spruce.BusinessLayer.Model.Settings;
    using Spruce.DataLayer;

    using GarvoNix.WPF.Properties;

    public static class AppSettingsStorage
    {
        /// <summary>
        /// Load app settings from user config file
        /// </summary>
        public static void Load(ICommonAppSettings conf)
        {
            // http://stackoverflow.com/questions/4311953/reading-an-array-of-strings-from-app-config - Fox mono behaviour
            string[] mocks = Settings.Default.MOCKMODE?
                .Split(new[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries);
            // MOCKMODE is one delimited string rather than a list: a comma, semicolon or pipe
            // separates entries and empty entries are dropped, so "a,,b|c" gives three entries. A
            // null setting leaves mocks null, and the ?? turns that into an empty array, so Mocks
            // is never null.
            conf.Mocks = mocks ?? new string[0];

            conf.SyncInterval = Settings.Default.SyncInterval;
            conf.LogDeviceData = Settings.Default.LogDeviceOutput;

            // setup device output encoding
            StringCollection encodingRecords = Settings.Default.DeviceEncoding;
            // These are the defaults for every listed device type: RS300 alone uses
            // Encoding.Unicode (UTF-16 little-endian), the rest UTF-8. Records from DeviceEncoding
            // below overwrite entries, and a type not mentioned there keeps its default.
            var workingDict = new Dictionary<DeviceType, Encoding>
                                  {
                                      { DeviceType.ALPHA310, Encoding.UTF8 },
                                      { DeviceType.RS2, Encoding.UTF8 },
                                      { DeviceType.ALPHA516, Encoding.UTF8 },
                                      { DeviceType.ALPHA830, Encoding.UTF8 },
                                      { DeviceType.RS300, Encoding.Unicode },
                                      { DeviceType.RS800, Encoding.UTF8 },
                                      { DeviceType.SN1027, Encoding.UTF8 }
                                  };
            foreach (string record in encodingRecords)
            {
                // Each record is a type name, optionally followed by an encoding name. For
                // example, "RS300;utf-8" maps RS300 to UTF-8, replacing its UTF-16 default. A
                // third field is ignored, and since the indexer assigns rather than adds, the last
                // record for a repeated type wins.
                var splitString = record.Split(new[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries);
                // An unknown or differently cased type name throws ArgumentOutOfRangeException,
                // and an unknown encoding name makes Encoding.GetEncoding throw, so one bad record
                // aborts the whole Load.
                DeviceType key = ResolveDeviceTypeName(splitString[0]);
                Encoding value = (splitString.Length == 1) ? Encoding.UTF8 : Encoding.GetEncoding(splitString[1]);
                workingDict[key] = value;
            }

            conf.DeviceOutputEncoding = workingDict;
            conf.MockDeviceConnectInterval = Settings.Default.MockDeviceConnectInterval;
            conf.MockDeviceDisconnectInterval = Settings.Default.MockDeviceDisconnectInterval;
            conf.IsBelnoDorDeviceDetectionEnabled = Settings.Default.IsBelnoDorDeviceDetectionEnabled;
            conf.Env = Settings.Default.Env;
        }

        /// <summary>
        /// Match DeviceType name string to enum value
        /// </summary>
        /// <param name="deviceTypeString"></param>
        /// <returns></returns>
        private static DeviceType ResolveDeviceTypeName(string deviceTypeString)
        {
            // Compares each member name by exact, case-sensitive equality, so "rs300" does not
            // match RS300; the unmatched name is passed to the exception as its parameter name.
            foreach (object enumValue in Enum.GetValues(typeof(DeviceType)))
            {
                if (enumValue.ToString().Equals(deviceTypeString))
                {
                    return (DeviceType)enumValue;
                }
            }

            throw new ArgumentOutOfRangeException(deviceTypeString);
        }

        /// <summary>
        /// Fill config with user settings data
        /// </summary>
        /// <param name="conf"></param>
        public static void Load(WebApiConfiguration conf)
        {
            conf.BaseUrl = Settings.Default.BaseWebApiUrl;
            conf.Acount = Settings.Default.Account;
            conf.ApiVersion = Settings.Default.ApiVersion;
            conf.TesterManagement = Settings.Default.TesterManagement;
            conf.TestDetailsManagement = Settings.Default.TestDetailedManagement;
        }

        /// <summary>
        /// Fill user settings with app setting data
        /// </summary>
        /// <param name="userSettigns"></param>
        public static void Load(IUserSettings userSettigns)
        {
            userSettigns.QcFeaturesEnabled = Settings.Default.QFE;
            userSettigns.RememberMe = Settings.Default.RememberMe;
            // Only the token string is persisted, so a fresh SessionToken is built around it;
            // after a Save with RememberMe off it holds an empty string.
            userSettigns.SessionToken = new SessionToken { Token = Settings.Default.Token };
            userSettigns.Email = Settings.Default.Email;
            userSettigns.HelpUrl = Settings.Default.HelpUrl;
            userSettigns.TesterFirstName = Settings.Default.TesterFirstName;
            userSettigns.TesterLastName = Settings.Default.TesterLastName;
            userSettigns.CompanyName = Settings.Default.CompanyName;
            userSettigns.ForgotPasswordUrl = Settings.Default.ForgotPasswordUrl;
            userSettigns.SpruceCloudUrl = Settings.Default.BelnodorCloudUrl;
            userSettigns.TimeZoneId = Settings.Default.TimeZondId;
            userSettigns.TimeZoneAbbr = Settings.Default.TimeZoneAbbr;
            userSettigns.LogLevelDebug = Settings.Default.LogLevelDebug;
            UnitsOfMeasure um;
            // Parsing ignores case, and a missing or unrecognized value falls back to Imperial.
            // Enum.TryParse also accepts numeric strings, so "7" parses even when no member has
            // that value.
            if (!Enum.TryParse(Settings.Default.UnitOfMeasure, true, out um))
            {
                um = UnitsOfMeasure.Imperial;                               // default Imperial
            }

            userSettigns.UnitOfMeasarue = um;
        }

        public static void Save(IUserSettings userSettigns)
        {
            Settings.Default.QFE = userSettigns.QcFeaturesEnabled;
            Settings.Default.RememberMe = userSettigns.RememberMe;
            // With RememberMe off, the token, identity and time zone fields are stored as empty
            // strings, while QFE, RememberMe, unit of measure and debug logging are always kept.
            // The help, forgot-password and cloud URLs are read by Load but never written here.
            Settings.Default.Token = userSettigns.RememberMe ? userSettigns.SessionToken.Token : string.Empty;
            Settings.Default.Email = userSettigns.RememberMe ? userSettigns.Email : string.Empty;
            Settings.Default.TesterFirstName = userSettigns.RememberMe ? userSettigns.TesterFirstName : string.Empty;
            Settings.Default.TesterLastName = userSettigns.RememberMe ? userSettigns.TesterLastName : string.Empty;
            Settings.Default.CompanyName = userSettigns.RememberMe ? userSettigns.CompanyName : string.Empty;
            Settings.Default.TimeZondId = userSettigns.RememberMe ? userSettigns.TimeZoneId : string.Empty;
            Settings.Default.TimeZoneAbbr = userSettigns.RememberMe ? userSettigns.TimeZoneAbbr : string.Empty;
            // Stored as the member name, so the TryParse in Load reads it back unchanged.
            Settings.Default.UnitOfMeasure = userSettigns.UnitOfMeasarue.ToString();
            Settings.Default.LogLevelDebug = userSettigns.LogLevelDebug;
            // Writes the user config file; without this call the assignments above last only for
            // this process.
            Settings.Default.Save();
        }
    }
}
