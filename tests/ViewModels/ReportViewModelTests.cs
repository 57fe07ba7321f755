/*
 * Emails a test report through the web service fixture. The test logs in, uploads test details to
 * get their ExtId, then loads the templates and the recipient fields of ReportViewModel. It
 * expects an invalid address to be reported in a dialog and a valid send to reach the fixture's
 * log with the chosen layout, the recipients and the copy.
 */
using System.Linq;
using System.Threading.Tasks;
using GarvoNix.Core;
using GarvoNix.Core.ViewModel;
using GarvoNix.Tests.Support;
using Spruce.BusinessLayer;
using Spruce.DataLayer;
using Spruce.Mocks;
using Xunit;
using Api = Spruce.BusinessLayer.WebsiteApi.WebsiteApi;

namespace GarvoNix.Tests.ViewModels
{
    [Collection("WebService")]
    public class ReportViewModelTests
    {
        private readonly WebServiceFixture _service;

        public ReportViewModelTests(WebServiceFixture service)
        {
            _service = service;
        }

        [Fact]
        public async Task ReportIsEmailedToTheRecipientsWithCopies()
        {
            var settings = new UserSettings { Email = WebServiceFixture.Email };
            var api = new Api(_service.Configuration, settings, new MockLogger());
            // The token goes into the settings object the api was built with, before the upload
            // and the page need it.
            settings.SessionToken = await api.LogInAsync(WebServiceFixture.Email, WebServiceFixture.Password);
            var test = new TestDetails { DeviceId = new DeviceId(DeviceType.RS300, "3456"), DeviceTestId = "17", CustomerName = "Jo Smith", Email = "jo@example.com" };
            test.ExtId = await api.UploadTestDetails(test);
            var services = new PageServices(settings);
            // The same PageServices object fills two of the page's constructor parameters.
            var page = new ReportViewModel(api, settings, services, null, services);

            // Activating with the test fills Recipients from its Email and CopyRecipients from the
            // tester's e-mail.
            page.OnActivate(test);
            await page.LoadTemplates();
            Assert.Equal(new[] { "Standard", "Detailed", "Summary" }, page.Templates.Select(t => t.Name));
            Assert.Equal("jo@example.com", page.Recipients);
            Assert.Equal(WebServiceFixture.Email, page.CopyRecipients);

            // The second address has no @, so the expected message names it; the list is split on
            // semicolons here.
            page.Recipients = "jo@example.com; bob.example.com";
            await page.SendEmail();
            Assert.Contains("Invalid email: bob.example.com", services.Messages.Last());

            // Picking the last template, "Summary", and comma-separated recipients should log that
            // layout and the recipients joined by ", ".
            page.SelectedTemplate = page.Templates.Last();
            page.Recipients = "jo@example.com, al@example.com";
            await page.SendEmail();

            Assert.True(_service.Logged(line => line.Contains("Report of test " + test.ExtId + ", layout Summary, sent to jo@example.com, al@example.com, copy to " + WebServiceFixture.Email)));
        }
    }
}
