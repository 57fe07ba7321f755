/*
 * Supplies fixed user settings for tests: a preset session token and URLs, with every other
 * setting a plain settable property left at its default. Reads and writes of the session token are
 * traced to debug output.
 */
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.BusinessLayer.Model.Session;
using System.Diagnostics;

namespace Spruce.Mocks
{
	/// <summary>
	/// Mock class for IUserSettings.
	/// </summary>
	public class MockUserSettings: IUserSettings
	{
		private SessionToken _sessionToken;

		public MockUserSettings()
		{
			// The constructor fills only the token, the forgot-password and help URLs and the QC
			// flag. SpruceCloudUrl, the names, the time zone and the units stay null or default
			// until a test sets them.
			_sessionToken = new SessionToken();
			_sessionToken.UserId = "operator@company.example";
			_sessionToken.Token = "xyz-123";

			ForgotPasswordUrl = "http://dev-server.example/login";
			QcFeaturesEnabled = true;
			HelpUrl = "http://help.example";
		}
		/// <summary>
		/// The current session token that the user is working with
		/// </summary>
		public SessionToken SessionToken
		{
			get
			{
				// Debug.WriteLine is compiled only in debug builds, so release builds get a plain
				// getter. The token is printed through its ToString.
				Debug.WriteLine($"{nameof(SessionToken)}: get token: {_sessionToken}");
				return _sessionToken;
			}
			set
			{
				// Logs both the old and the new token before replacing it, so a trace shows each
				// change of session.
				Debug.WriteLine($"{nameof(SessionToken)}: new token: {value}, old token: {_sessionToken}");
				_sessionToken = value;
			}
		}

		/// Url where the user should visit to request new password when he has forgotten the old one
		public string ForgotPasswordUrl { get; set; }

		/// Url where the results should be sent to
		public string SpruceCloudUrl { get; set; }

		/// Whether the QC module in the desktop app is enabled
		public bool QcFeaturesEnabled { get; set; }

		/// Url where the user should visit to get help and find up-to-date information regarding the app
		public string HelpUrl { get; set; }

		/// Whether the user has check the remember me checkbox on login
		public bool RememberMe { get; set; }

		/// Email of the current user
		public string Email { get; set; }

		/// First name of the current user
		public string TesterFirstName { get; set; }

		/// Last name of the current user
		public string TesterLastName { get; set; }

		/// Name of the company the user is currently working with
		public string CompanyName { get; set; }

		/// Name of the timezone the current user is working with
		public string TimeZoneId { get; set; }

		/// Abbreviation of the timezone the current user is working with
		public string TimeZoneAbbr { get; set; }

		/// Name of the units of measure the user is currently working with
		public UnitsOfMeasure UnitOfMeasarue { get; set; }

		/// Whether debug logging level is used.
		public bool LogLevelDebug { get; set; }

		/// one retrieved from the Organizations module
		public Spruce.BusinessLayer.Model.Profile.OperatorProfile OperatorProfile { get; set; }


	}
}
