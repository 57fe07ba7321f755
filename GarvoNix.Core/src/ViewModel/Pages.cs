/*
 * Names the navigation pages as string keys and marks which of them are top level. Because nameof
 * is used, each constant's value is its own name, so DeviceList equals "DeviceList".
 */
using System.Collections.Generic;

namespace GarvoNix.Core.ViewModel
{
    public class Pages
    {
        public const string DeviceDetails = nameof(DeviceDetails);
        public const string DeviceNoTest = nameof(DeviceNoTest);
        public const string DeviceTestSelected = nameof(DeviceTestSelected);
        public const string DownloadData = nameof(DownloadData);
        public const string DeviceSettings = nameof(DeviceSettings);
        public const string DeviceInfo = nameof(DeviceInfo);
        public const string EditTestDetails = nameof(EditTestDetails);
        public const string CompletedTests = nameof(CompletedTests);
        public const string DeviceList = nameof(DeviceList);
        public const string Login = nameof(Login);
        public const string LoginUserAgreement = nameof(LoginUserAgreement);
        public const string TestResults = nameof(TestResults);
        public const string Help = nameof(Help);
        public const string MyProfile = nameof(MyProfile);
        public const string AppSettings = nameof(AppSettings);
        public const string SendReport = nameof(SendReport);
        public const string ActiveDeviceDownload = nameof(ActiveDeviceDownload);
        public const string ActiveDeviceResults = nameof(ActiveDeviceResults);
        public const string CurrentDeviceView = nameof(CurrentDeviceView);

        /// <summary>
        /// Login, DeviceList and LoginUserAgreement are the only top-level pages.
        /// </summary>
        private static readonly ISet<string> TopLevelPages = new HashSet<string>()
        {
            Login, DeviceList,LoginUserAgreement
        };

        /// <summary>
        /// HashSet&lt;string&gt; uses ordinal, case-sensitive comparison, so "devicelist" is not a
        /// match. A null page returns false.
        /// </summary>
        public static bool IsTopLevelPage(string page) => TopLevelPages.Contains(page);
    }
}
