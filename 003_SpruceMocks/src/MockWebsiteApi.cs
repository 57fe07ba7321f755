using Newtonsoft.Json;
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
        Boolean isLogedIdn = false;
        public SessionToken LogIn(string username, string password)
        {
            Debug.WriteLine("LogIn: username: " + username);
            return new SessionToken {UserId = username, Token = "session-token-123"};
        }

        public bool LogOut(SessionToken token)
        {
            Debug.WriteLine($"{nameof(LogOut)}: {nameof(token)}: {token}");

            isLogedIdn = false;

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

            return true;
        }

        public async Task<SessionToken> LogInAsync(string username, string password)
        {
            Debug.WriteLine("LogIn: username: " + username);

            await Task.Delay(2000);     // wait 2 seconds to emulate network delay

            isLogedIdn = true;
            return new SessionToken { UserId = username, Token = "session-token-123" };
        }

        public bool IsLoggedIn()
        {
            return isLogedIdn;
        }

        public Task<bool> UploadTestDetails(TestDetails testDetails)
        {
            throw new NotImplementedException();
        }

        Task<string> IWebsiteApi.UploadTestDetails(TestDetails testDetails)
        {
            throw new NotImplementedException();
        }

        public Task UpdateTestDetails(TestDetails testDetails)
        {
            throw new NotImplementedException();
        }

        public Task<TestDetails> DownloadTestDetails(string extTestId)
        {
            throw new NotImplementedException();
        }

        public Task<UploadResultsResponse> UploadTestResults(string TestDetailId, byte[] results, bool isCompleted, DateTime? end)
        {
            throw new NotImplementedException();
        }

        public async Task<bool> IsHealthy()
        {
            return true;
        }

        public Task<TestDetails> SearchByDeviceAndTestId(DeviceId deviceId, string deviceTestId)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<SpruceTimeZone>> SearchTimeZones()
        {
            throw new NotImplementedException();
        }

        public Task<IDictionary<string, TestDetails>> DownloadBundleTestDetails(string deviceSerial, List<string> deviceTestIds)
        {
            throw new NotImplementedException();
        }

        public Task SendAgreementConfirmationNotfication()
        {
            throw new NotImplementedException();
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
