/*
 * Stands in for the website API in memory. Either login method sets a shared flag that IsLoggedIn
 * reports and LogOut clears, while report templates, the profile and time zones come back as fixed
 * data. Test details live in a dictionary keyed by an id the mock generates. UploadTestDetails, or
 * UpdateTestDetails with an ExtId, must run before DownloadTestDetails, SearchByDeviceAndTestId or
 * DownloadBundleTestDetails can find a test. Every access to that dictionary locks it, and most
 * other calls only write a Debug trace and return a fixed result.
 */
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.BusinessLayer.Model.Profile;
using Spruce.BusinessLayer.Model.Reports;
using Spruce.BusinessLayer.Model.Session;
using Spruce.BusinessLayer.WebsiteApi;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Spruce.Mocks
{
    public class MockWebsiteApi : IWebsiteApi
    {
        /// <summary>
        /// Set true by LogIn and LogInAsync and false by LogOut; IsLoggedIn returns it as is.
        /// </summary>
        Boolean isLogedIdn = false;
        // Tests sent to the mock, by the id it gave them.
        readonly Dictionary<string, TestDetails> _tests = new Dictionary<string, TestDetails>();
        public SessionToken LogIn(string username, string password)
        {
            Debug.WriteLine("LogIn: username: " + username);
            isLogedIdn = true;
            // Any username and password succeed. The username becomes UserId, which
            // GetMyProfileAsync later returns as Email, and the token string is the same on every
            // call.
            return new SessionToken {UserId = username, Token = "session-token-123"};
        }

        public bool LogOut(SessionToken token)
        {
            Debug.WriteLine($"{nameof(LogOut)}: {nameof(token)}: {token}");

            isLogedIdn = false;

            // Reports success whatever token is passed, including one that was never issued.
            return true;
        }

        public async Task<IEnumerable<ReportTemplate>> ReportTemplates(SessionToken token)
        {
            Debug.WriteLine($"{nameof(ReportTemplates)}: {nameof(token)}: {token}");

            return new List<ReportTemplate>
            {
                new ReportTemplate("Report Only", "Report%20Only"),
                new ReportTemplate("Cover And Letter", "Cover%20And%20Letter"),
                new ReportTemplate("Summary", "Summary"),
                new ReportTemplate("QC", "QC"),
            };
        }

        public async Task SendEmailReport(string extId, string templateId, IEnumerable<string> toEmails, IEnumerable<string> ccEmails)
        {
            Debug.WriteLine("SendEmailReport: extId: " + extId + ", templateId: " + templateId + ", toEmails: " + string.Join(", ", toEmails) + ", ccEmails: " + string.Join(", ", ccEmails));
        }

        public async Task<string> GetReportDownloadUrl(string extId, string templateId)
        {
            Debug.WriteLine("GetReportDownloadUrl:extId:" + extId + ", templateId: " + templateId);
            // The id and template are joined into the query by plain concatenation, with no
            // encoding applied here.
            return "http://reports.example/?test=" + extId + "&template=" + templateId;
        }

        public async Task<OperatorProfile> GetMyProfileAsync(SessionToken token)
        {
            return new OperatorProfile
            {
                CompanyName = "Radon Inspection Company",
                Address1 = "16 Radon Dr.",
                Address2 = "second line",
                City = "Radonville",
                Country = "US",
                County = "Sunnyvale",
                FirstName = "John",
                LastName = "Doe",
                Email = token.UserId,
                Phone = "(201) 555-55-55",
                Fax = "(201) 555-55-52",
                PostalCode = "43123",
                State = "NY",
                LicenseNumber1 = "ADC-223-324-18",
                StateCertification = "NY-0929-239-1",
            };
        }

        public async Task<bool> UpdateMyProfileAsync(SessionToken token, OperatorProfile profile)
        {
            Debug.WriteLine($"{nameof(UpdateMyProfileAsync)}: {nameof(token)}: {token}, {nameof(profile)}: {profile}");

            // The profile is only traced and not stored, so GetMyProfileAsync still returns its
            // fixed values afterwards.
            return true;
        }

        public async Task<SessionToken> LogInAsync(string username, string password)
        {
            Debug.WriteLine("LogIn: username: " + username);

            // The flag is set only after the delay, so IsLoggedIn stays false for those two
            // seconds.
            await Task.Delay(2000);     // wait 2 seconds to emulate network delay

            isLogedIdn = true;
            return new SessionToken { UserId = username, Token = "session-token-123" };
        }

        public bool IsLoggedIn()
        {
            return isLogedIdn;
        }

        public Task<string> UploadTestDetails(TestDetails testDetails)
        {
            // Format "N" gives 32 hex digits without hyphens. A fresh id per call means uploading
            // the same details twice stores two entries.
            var extId = Guid.NewGuid().ToString("N");
            lock (_tests)
            {
                _tests[extId] = testDetails;
            }
            return Task.FromResult(extId);
        }

        public Task UpdateTestDetails(TestDetails testDetails)
        {
            lock (_tests)
            {
                // The indexer adds or replaces, so an ExtId that matches no upload creates a new
                // entry instead of failing; a null ExtId throws ArgumentNullException.
                _tests[testDetails.ExtId] = testDetails;
            }
            return Task.CompletedTask;
        }

        public Task<TestDetails> DownloadTestDetails(string extTestId)
        {
            TestDetails details;
            lock (_tests)
            {
                // An unknown id leaves details null, so the task completes with null rather than
                // throwing.
                _tests.TryGetValue(extTestId, out details);
            }
            return Task.FromResult(details);
        }

        public Task<UploadResultsResponse> UploadTestResults(string TestDetailId, byte[] results, bool isCompleted, DateTime? end)
        {
            Debug.WriteLine($"{nameof(UploadTestResults)}: {TestDetailId}, {results?.Length} bytes, completed: {isCompleted}, end: {end}");
            // The result bytes are only traced; the response just echoes isCompleted.
            return Task.FromResult(new UploadResultsResponse { IsCompleted = isCompleted });
        }

        public async Task<bool> IsHealthy()
        {
            return true;
        }

        public Task<TestDetails> SearchByDeviceAndTestId(DeviceId deviceId, string deviceTestId)
        {
            // A null deviceId throws here before any lookup.
            return Task.FromResult(FindTest(deviceId.Serial, deviceTestId));
        }

        public async Task<IEnumerable<SpruceTimeZone>> SearchTimeZones()
        {
            return new List<SpruceTimeZone>
            {
                new SpruceTimeZone { Id = "America/New_York", DisplayName = "Eastern Time (US & Canada)", BaseUtcOffset = "-05:00:00", Abbr = "EST" },
                new SpruceTimeZone { Id = "America/Chicago", DisplayName = "Central Time (US & Canada)", BaseUtcOffset = "-06:00:00", Abbr = "CST" },
            };
        }

        public Task<IDictionary<string, TestDetails>> DownloadBundleTestDetails(string deviceSerial, List<string> deviceTestIds)
        {
            // Ids with no stored test are left out, so the result can hold fewer entries than
            // deviceTestIds, and a repeated id yields one key.
            IDictionary<string, TestDetails> results = new Dictionary<string, TestDetails>();
            foreach (var deviceTestId in deviceTestIds)
            {
                var details = FindTest(deviceSerial, deviceTestId);
                if (details != null)
                {
                    results[deviceTestId] = details;
                }
            }
            return Task.FromResult(results);
        }

        private TestDetails FindTest(string deviceSerial, string deviceTestId)
        {
            lock (_tests)
            {
                // Scans every stored test. A test with a null DeviceId compares its serial as
                // null, so it matches only a null deviceSerial. If several tests share the serial
                // and device test id, as after two uploads, the first one in dictionary
                // enumeration is returned.
                return _tests.Values.FirstOrDefault(t => t.DeviceId?.Serial == deviceSerial && t.DeviceTestId == deviceTestId);
            }
        }

        public async Task SendAgreementConfirmationNotfication()
        {
            // Sends nothing; the call only leaves a trace.
            Debug.WriteLine(nameof(SendAgreementConfirmationNotfication));
        }

        public Task<byte[]> DownloadChart(string extId)
        {
            throw new NotImplementedException();
        }

        public Task<byte[]> DownloadCsv(string extId)
        {
            throw new NotImplementedException();
        }
    }
}
