/*
 * Declares the calls to the web service. A session token from LogInAsync is passed to the profile
 * and report-template calls. Test calls name a test either by the id the service gave it (extId)
 * or by monitor serial and the monitor's own test id. All calls are asynchronous except LogOut and
 * IsLoggedIn, which return plain booleans.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Spruce.BusinessLayer.Model.Profile;
using Spruce.BusinessLayer.Model.Reports;
using Spruce.BusinessLayer.Model.Session;
using Spruce.BusinessLayer.WebsiteApi;

namespace Spruce.BusinessLayer.Interfaces
{
    /// <summary>
    /// The company's web service: sign-in, the tester's profile, tests and their reports.
    /// </summary>
    public interface IWebsiteApi
    {
        Task<bool> IsHealthy();

        Task<SessionToken> LogInAsync(string username, string password);

        bool LogOut(SessionToken token);

        bool IsLoggedIn();

        Task SendAgreementConfirmationNotfication();

        Task<OperatorProfile> GetMyProfileAsync(SessionToken token);

        Task<bool> UpdateMyProfileAsync(SessionToken token, OperatorProfile profile);

        Task<IEnumerable<SpruceTimeZone>> SearchTimeZones();

        Task<IEnumerable<ReportTemplate>> ReportTemplates(SessionToken token);

        /// <summary>
        /// Sends new test details and returns the id the web service gave the test.
        /// </summary>
        Task<string> UploadTestDetails(TestDetails testDetails);

        Task UpdateTestDetails(TestDetails testDetails);

        Task<TestDetails> DownloadTestDetails(string extTestId);

        /// <summary>
        /// Fetches several tests of one monitor in one call and returns them in a dictionary keyed
        /// by string.
        /// </summary>
        Task<IDictionary<string, TestDetails>> DownloadBundleTestDetails(string deviceSerial, List<string> deviceTestIds);

        Task<TestDetails> SearchByDeviceAndTestId(DeviceId deviceId, string deviceTestId);

        /// <summary>
        /// Sends a test's raw result bytes; isCompleted says whether the test has finished, and end
        /// is nullable.
        /// </summary>
        Task<UploadResultsResponse> UploadTestResults(string extId, byte[] results, bool isCompleted, DateTime? end);

        /// <summary>
        /// Asks for a link to a report built from the given template, rather than the report
        /// itself.
        /// </summary>
        Task<string> GetReportDownloadUrl(string extId, string templateId);

        Task SendEmailReport(string extId, string templateId, IEnumerable<string> toEmails, IEnumerable<string> ccEmails);

        Task<byte[]> DownloadChart(string extId);

        Task<byte[]> DownloadCsv(string extId);
    }
}
