/*
 * Holds the signed-in tester's session, account, profile and display choices as plain properties,
 * except LogLevelDebug, which keeps no value in this object.
 */
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.BusinessLayer.Model.Profile;
using Spruce.BusinessLayer.Model.Session;

namespace GarvoNix.Core
{
    /// <summary>
    /// The settings of the signed-in tester; AppSettingsStorage fills them at start and saves them.
    /// </summary>
    public class UserSettings : IUserSettings
    {
        /// <summary>
        /// LoginController.LogOut replaces this with new SessionToken() rather than null, so
        /// readers still get an object after sign-out.
        /// </summary>
        public SessionToken SessionToken { get; set; }

        public string ForgotPasswordUrl { get; set; }

        public string SpruceCloudUrl { get; set; }

        public bool QcFeaturesEnabled { get; set; }

        public string HelpUrl { get; set; }

        public bool RememberMe { get; set; }

        public string Email { get; set; }

        public string TesterFirstName { get; set; }

        public string TesterLastName { get; set; }

        public string CompanyName { get; set; }

        public string TimeZoneId { get; set; }

        public string TimeZoneAbbr { get; set; }

        public UnitsOfMeasure UnitOfMeasarue { get; set; }

        /// <summary>
        /// Reads and writes the static Logger.Detailed, so the value is shared by the whole
        /// process, and every UserSettings instance sees the same flag.
        /// </summary>
        public bool LogLevelDebug { get => Logger.Detailed; set => Logger.Detailed = value; }

        public OperatorProfile OperatorProfile { get; set; }
    }
}
