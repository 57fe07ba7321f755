using System;
using System.IO;
using System.Linq;
using System.Text;
using GarvoNix.Core;
using GarvoNix.WPF;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Model.Session;
using Spruce.BusinessLayer.Model.Settings;
using Spruce.DataLayer;
using Xunit;

namespace GarvoNix.Tests.WPF
{
    /// <summary>
    /// AppSettingsStorage between the program's settings (GarvoNix.WPF.Properties.Settings) and the
    /// configurations the program runs with. The test run's config file has no section for these
    /// settings, so they hold the defaults the program's App.config also lists. Under Mono the user
    /// settings are saved to a user.config below XDG_DATA_HOME, pointed at a folder of this class.
    /// </summary>
    public class AppSettingsStorageTests : IDisposable
    {
        private static readonly string UserConfigFolder = Path.Combine(Path.GetTempPath(), "GarvoNix-settings-" + Guid.NewGuid().ToString("N"));

        static AppSettingsStorageTests()
        {
            // Mono fixes the user.config path when the settings are first read, so the variable
            // is changed only for that read and the rest of the run keeps its own.
            var dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", UserConfigFolder);
            AppSettingsStorage.Load(new UserSettings());
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        }

        public void Dispose()
        {
            if (Directory.Exists(UserConfigFolder))
            {
                Directory.Delete(UserConfigFolder, true);
            }
        }

        [Fact]
        public void LoadFillsTheThreeConfigurations()
        {
            var webApi = new WebApiConfiguration();
            var common = new CommonAppSettings();
            var user = new UserSettings();

            AppSettingsStorage.Load(webApi);
            AppSettingsStorage.Load(common);
            AppSettingsStorage.Load(user);

            Assert.Equal("http://127.0.0.1:5080/api/v1/Account", new Uri(new Uri(webApi.BaseUrl), webApi.ApiVersion + webApi.Acount).ToString());
            Assert.Equal(new[] { "/Tester", "/TestDetails" }, new[] { webApi.TesterManagement, webApi.TestDetailsManagement });
            Assert.Empty(common.Mocks);
            Assert.Equal(10, common.SyncInterval);
            Assert.True(common.IsBelnoDorDeviceDetectionEnabled);
            // the DeviceEncoding setting's "RS300;utf-8" replaces RS300's UTF-16 default
            Assert.Equal(Encoding.UTF8, common.DeviceOutputEncoding[DeviceType.RS300]);
            Assert.Equal(Encoding.UTF8, common.DeviceOutputEncoding[DeviceType.SN1027]);
            Assert.Equal("http://help.example", user.HelpUrl);
            Assert.Equal("http://dev-server.example/login", user.ForgotPasswordUrl);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SaveKeepsTheIdentityOnlyWhenRememberMe(bool rememberMe)
        {
            var email = Guid.NewGuid().ToString("N") + "@example.com";
            var saved = new UserSettings
            {
                RememberMe = rememberMe,
                SessionToken = new SessionToken { Token = "token-" + email },
                Email = email,
                TesterFirstName = "Jane",
                TesterLastName = "Doe",
                CompanyName = "Radon Inspection Company",
                TimeZoneId = "Eastern Standard Time",
                TimeZoneAbbr = "EST",
                UnitOfMeasarue = UnitsOfMeasure.Metric,
                QcFeaturesEnabled = true,
                LogLevelDebug = true
            };

            AppSettingsStorage.Save(saved);
            var loaded = new UserSettings();
            AppSettingsStorage.Load(loaded);

            var kept = new[] { saved.SessionToken.Token, email, "Jane", "Doe", saved.CompanyName, saved.TimeZoneId, "EST" };
            var identity = new[] { loaded.SessionToken.Token, loaded.Email, loaded.TesterFirstName, loaded.TesterLastName, loaded.CompanyName, loaded.TimeZoneId, loaded.TimeZoneAbbr };
            Assert.Equal(rememberMe ? kept : Enumerable.Repeat(string.Empty, kept.Length), identity);
            Assert.Equal(rememberMe, loaded.RememberMe);
            Assert.Equal(UnitsOfMeasure.Metric, loaded.UnitOfMeasarue);
            Assert.True(loaded.QcFeaturesEnabled && loaded.LogLevelDebug);
            // and the user settings file on disk holds the e-mail only when it is remembered
            var written = Directory.GetFiles(UserConfigFolder, "user.config", SearchOption.AllDirectories).Select(File.ReadAllText);
            Assert.Equal(rememberMe, written.Any(text => text.Contains(email)));
        }
    }
}
