/*
 * Runs WebsiteApi against the web service of the shared WebServiceFixture, covering sign-in,
 * profile updates, the test-details round trip, and result upload with its reports. Every test
 * after the first signs in through SignedIn on a fresh Api whose settings start without a session
 * token, so no test relies on another's login. Details are uploaded first to get the ext id that
 * search, update, download, result upload, report links and mail then take.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GarvoNix.Tests.Support;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Model.Exceptions;
using Spruce.DataLayer;
using Spruce.Mocks;
using Xunit;
using Api = Spruce.BusinessLayer.WebsiteApi.WebsiteApi;

namespace GarvoNix.Tests.BusinessLayer
{
    /// <summary>
    /// xUnit gives every class in this collection the same fixture instance and does not run their
    /// tests alongside each other.
    /// </summary>
    [Collection("WebService")]
    public class WebsiteApiTests
    {
        private readonly WebServiceFixture _service;

        public WebsiteApiTests(WebServiceFixture service)
        {
            _service = service;
        }

        private async Task<Api> SignedIn()
        {
            // A null session token makes the Api start signed out, so the LogInAsync below is what
            // sets the session.
            var api = new Api(_service.Configuration, new MockUserSettings { SessionToken = null }, new MockLogger());
            await api.LogInAsync(WebServiceFixture.Email, WebServiceFixture.Password);
            return api;
        }

        [Fact]
        public async Task SignInGivesTheTestersTokenAndAWrongPasswordIsRefused()
        {
            var api = new Api(_service.Configuration, new MockUserSettings { SessionToken = null }, new MockLogger());
            // A refused password throws instead of returning a token, and the Api must stay signed
            // out afterwards.
            await Assert.ThrowsAsync<AutorizationException>(() => api.LogInAsync(WebServiceFixture.Email, "wrong"));
            Assert.False(api.IsLoggedIn());

            var token = await api.LogInAsync(WebServiceFixture.Email, WebServiceFixture.Password);

            Assert.True(api.IsLoggedIn());
            // These are the values that the fixture's service returns for its test account.
            Assert.Equal("5d8f2a61c3e4b7a9d0f1e2c3", token.UserId);
            Assert.Equal("https://example.com/eula", token.AgreementUrl);
            Assert.True(await api.IsHealthy());
        }

        [Fact]
        public async Task ProfileIsUpdatedAndItsSignatureRemoved()
        {
            var api = await SignedIn();
            var profile = await api.GetMyProfileAsync(null);
            profile.Phone = "555-0100";
            profile.SignatureBase64 = "c2lnbmF0dXJl";
            Assert.True(await api.UpdateMyProfileAsync(null, profile));

            var updated = await api.GetMyProfileAsync(null);
            Assert.Equal("555-0100", updated.Phone);
            Assert.Equal("c2lnbmF0dXJl", updated.SignatureBase64);
            // A profile that was just downloaded reports its signature as unchanged, even though
            // it carries one.
            Assert.False(updated.SignatureBase64HasBeenChanged);

            // Sending null as the signature removes it on the service rather than keeping the old
            // one.
            updated.SignatureBase64 = null;
            await api.UpdateMyProfileAsync(null, updated);
            Assert.Null((await api.GetMyProfileAsync(null)).SignatureBase64);
        }

        [Fact]
        public async Task TestDetailsAreUploadedFoundUpdatedAndDownloaded()
        {
            var api = await SignedIn();
            var device = new DeviceId(DeviceType.ALPHA516, "7301");
            var details = new TestDetails { DeviceId = device, DeviceTestId = "12-1700000000", CustomerName = "A. Homeowner" };
            // Details that hold only a device id are refused with BusinessAssertionException.
            await Assert.ThrowsAsync<BusinessAssertionException>(() => api.UploadTestDetails(new TestDetails { DeviceId = device }));

            // The upload returns the ext id. Storing it on details makes the UpdateTestDetails
            // call below target the same record.
            details.ExtId = await api.UploadTestDetails(details);
            var found = await api.SearchByDeviceAndTestId(device, "12-1700000000");
            Assert.Equal(details.ExtId, found.ExtId);
            Assert.Equal(device, found.DeviceId);
            // "12-1" is a prefix of the uploaded id, so this shows that search matches the whole
            // test id and reports no match as null rather than throwing.
            Assert.Null(await api.SearchByDeviceAndTestId(device, "12-1"));

            details.CustomerName = "B. Homeowner";
            await api.UpdateTestDetails(details);
            var downloaded = await api.DownloadTestDetails(details.ExtId);
            Assert.Equal("B. Homeowner", downloaded.CustomerName);
            // The tester's first name was never set on details; the service fills it in for the
            // signed-in account.
            Assert.Equal("Pat", downloaded.TesterFirstName);
        }

        [Fact]
        public async Task ResultsAreUploadedAndTheReportIsLinkedAndMailed()
        {
            var api = await SignedIn();
            var extId = await api.UploadTestDetails(new TestDetails { DeviceId = new DeviceId(DeviceType.RS300, "300417"), DeviceTestId = "0057" });
            // Two hour lines, each ending in CRLF; DownloadCsv must return these exact bytes.
            var results = Encoding.ASCII.GetBytes("1 2.5\r\n2 2.7\r\n");

            var end = new DateTime(2026, 3, 5, 14, 30, 0, DateTimeKind.Utc);
            var culture = Thread.CurrentThread.CurrentCulture;
            // en-GB reads dates day first. If the upload formatted End by culture, 5 March 2026
            // written as 05/03/2026 would read as 3 May under en-US, and the End assert below
            // would catch it. The culture is restored right after the call.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            var response = await api.UploadTestResults(extId, results, true, end);
            Thread.CurrentThread.CurrentCulture = culture;

            Assert.True(response.IsCompleted);
            // End comes back as an offset, and its UTC instant must equal the one that was
            // uploaded.
            Assert.Equal(end, (await api.DownloadTestDetails(extId)).End.Value.UtcDateTime);
            Assert.Equal(results, await api.DownloadCsv(extId));
            // The report link is requested per ext id and template id, and it has to carry the ext
            // id.
            Assert.Contains(extId, await api.GetReportDownloadUrl(extId, "Summary"));
            Assert.Contains("Summary", (await api.ReportTemplates(null)).Select(t => t.Id));
            await api.SendEmailReport(extId, "Summary", new[] { "owner@example.com" }, new[] { "agent@example.com" });
            // An unknown ext id surfaces as WebSiteApiException, which carries the HTTP status.
            var error = await Assert.ThrowsAsync<WebSiteApiException>(() => api.SendEmailReport("unknown", "Summary", new[] { "a@example.com" }, new string[0]));
            Assert.Equal(404, error.StatusCode);
        }
    }
}
