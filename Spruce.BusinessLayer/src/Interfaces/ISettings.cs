using System.Collections.Generic;
using System.Text;
using Spruce.BusinessLayer.Model.Profile;
using Spruce.BusinessLayer.Model.Session;
using Spruce.DataLayer;

namespace Spruce.BusinessLayer.Interfaces
{
    /// <summary>
    /// Settings of the program that are the same for every tester.
    /// </summary>
    public interface ICommonAppSettings
    {
        /// <summary>
        /// Minutes between automatic synchronizations.
        /// </summary>
        int SyncInterval { get; set; }

        bool LogDeviceData { get; set; }

        int MockDeviceConnectInterval { get; set; }

        int MockDeviceDisconnectInterval { get; set; }

        /// <summary>
        /// Names of the device types whose downloads come from recorded captures.
        /// </summary>
        IList<string> Mocks { get; set; }

        IDictionary<DeviceType, Encoding> DeviceOutputEncoding { get; set; }

        bool IsBelnoDorDeviceDetectionEnabled { get; set; }

        string Env { get; set; }
    }

    /// <summary>
    /// Settings of the signed-in tester.
    /// </summary>
    public interface IUserSettings
    {
        SessionToken SessionToken { get; set; }

        string ForgotPasswordUrl { get; set; }

        string SpruceCloudUrl { get; set; }

        bool QcFeaturesEnabled { get; set; }

        string HelpUrl { get; set; }

        bool RememberMe { get; set; }

        string Email { get; set; }

        string TesterFirstName { get; set; }

        string TesterLastName { get; set; }

        string CompanyName { get; set; }

        string TimeZoneId { get; set; }

        string TimeZoneAbbr { get; set; }

        UnitsOfMeasure UnitOfMeasarue { get; set; }

        bool LogLevelDebug { get; set; }

        OperatorProfile OperatorProfile { get; set; }
    }
}
