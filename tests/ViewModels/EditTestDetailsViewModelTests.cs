/*
 * Checks the test details editor: field validation and its revalidation as fields change, and a
 * new RS300 passive test saved, refused while incomplete, and reopened with its details, location
 * and QC values. Each save goes through local storage, and PageServices records warnings and back
 * navigations in place of the real page services.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GarvoNix.Core.ViewModel;
using GarvoNix.Tests.Storage;
using Spruce.BusinessLayer;
using Spruce.DataLayer;
using Spruce.Mocks;
using Xunit;

namespace GarvoNix.Tests.ViewModels
{
    public class EditTestDetailsViewModelTests
    {
        /// <summary>
        /// Joins every error message for the field with "|", giving an empty string when the field
        /// has none.
        /// </summary>
        private static string Errors(EditTestDetailsPropertiesViewModelBase details, string field) =>
            string.Join("|", details.GetErrors(field).Cast<string>());

        [Fact]
        public void ValidatorFindsEmptyCustomerBadEmailAndPhoneStartAfterEndAndTooLongField()
        {
            // A 51-character city is over the length limit; the ten-letter one set later passes.
            var details = new RS300EditTestSpecificViewModel
            {
                Id = DeviceId.OldRS300Stub,
                CustomerName = " ",
                Address1 = "16 Radon Dr.",
                Email = "jo.example.com",
                Phone = "call me",
                Start = new DateTime(2024, 3, 3, 9, 0, 0),
                End = new DateTime(2024, 3, 1, 9, 0, 0),
                City = new string('x', 51)
            };

            Assert.False(details.Validate().IsValid);
            Assert.Equal("This field should not be empty", Errors(details, "CustomerName"));
            Assert.Equal("Invalid email", Errors(details, "Email"));
            Assert.Equal("Invalid phone number", Errors(details, "Phone"));
            Assert.Equal("Start date must be prior to end date", Errors(details, "Start"));
            Assert.Equal("Start date must be prior to end date", Errors(details, "End"));
            Assert.Equal("This field is too long", Errors(details, "City"));
            // A field with valid input reports no errors.
            Assert.Equal("", Errors(details, "Address1"));

            // once validated, each field is checked again as it changes; the rule of two fields
            // clears on both
            details.CustomerName = "Jo Smith";
            // Moving End after Start clears the two-field error on Start as well as on End.
            details.End = new DateTime(2024, 3, 5, 9, 0, 0);
            Assert.Equal("", Errors(details, "CustomerName"));
            Assert.Equal("", Errors(details, "Start"));
            // Errors remain on Email, Phone and City until they are fixed below.
            Assert.True(details.HasErrors);

            details.Email = "jo@example.com";
            details.Phone = "(201) 555-0123";
            details.City = "Radonville";
            Assert.True(details.Validate().IsValid);

            // an RS2 monitor sets its own times
            var active = new RS2EditTestSpecificViewModel
            {
                Id = new DeviceId(DeviceType.RS2, "1234"), CustomerName = "Jo", Address1 = "1 Main St", Email = "jo@example.com",
                Start = new DateTime(2024, 3, 3), End = new DateTime(2024, 3, 1)
            };
            // The RS2 editor accepts a start after the end, because the monitor sets the times
            // itself.
            Assert.True(active.Validate().IsValid);
        }

        [Fact]
        public async Task NewPassiveTestIsSavedAndReopenedWithItsDetails()
        {
            using (var local = new LocalStorage())
            {
                var settings = new MockUserSettings();
                // One PageServices object is passed in both service places and records warnings
                // and back navigations for the asserts.
                var services = new PageServices(settings);
                // what the navigation service opens for a new test of the RS300 group
                var page = EditTestDetailsViewModel.Create(services, local.Tests, null,
                    new TestDetails { DeviceId = DeviceId.OldRS300Stub, TestType = TestType.DeviceTest },
                    true, settings, services, null, null, null);
                Assert.IsType<EditPassiveDeviceTestDetailsViewModel>(page);
                var details = Assert.IsType<RS300EditTestSpecificViewModel>(page.TestSpecificViewModel);

                details.CustomerName = "Jo Smith";
                // Changing a field while required ones are still missing sets a warning.
                Assert.NotNull(services.Warning);
                await page.Save();
                // A save with missing details stays on the page and stores nothing.
                Assert.Equal(0, services.BackCount);
                Assert.Empty(local.Tests.OpenedTests(DeviceId.OldRS300Stub));

                details.Address1 = "16 Radon Dr.";
                details.Email = "jo@example.com";
                details.Country = "United States";
                details.State = "NY";
                details.Start = new DateTime(2024, 3, 1, 9, 0, 0);
                details.End = new DateTime(2024, 3, 3, 9, 30, 0);
                page.QC.IsQCTest = true;
                page.QC.QCAverageRadonValue = 4.2;
                // Once the details and QC values are complete, the save stores the test and goes
                // back one page.
                await page.Save();

                Assert.Equal(1, services.BackCount);
                Assert.Null(services.Warning);
                var saved = local.Tests.OpenedTests(DeviceId.OldRS300Stub).Single();
                // The country chosen as "United States" is stored as "USA" and shown as "United
                // States" again when reopened.
                Assert.Equal("USA", saved.Country);

                var reopened = EditTestDetailsViewModel.Create(services, local.Tests, null,
                    local.Tests.GetTestDetails(saved.Id), false, settings, services, null, null, null);
                var again = (RS300EditTestSpecificViewModel)reopened.TestSpecificViewModel;
                Assert.Equal(DeviceId.OldRS300Stub, reopened.Id);
                Assert.Equal("Jo Smith", again.CustomerName);
                Assert.Equal("16 Radon Dr.", again.Address1);
                Assert.Equal("jo@example.com", again.Email);
                Assert.Equal("United States", again.Country);
                Assert.Equal("NY", again.State);
                Assert.Equal(new DateTime(2024, 3, 1, 9, 0, 0), again.Start);
                Assert.Equal(new DateTime(2024, 3, 3, 9, 30, 0), again.End);
                Assert.True(reopened.QC.IsQCTest);
                // The QC average entered as a number comes back as a RadonLevel.
                Assert.Equal(new RadonLevel(4.2), reopened.QC.QCAverageRadon);
                // A test saved without photos reopens with no photo list at all.
                Assert.Null(reopened.Photos);
            }
        }
    }
}
