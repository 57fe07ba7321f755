/*
 * Drives the report page of a test that already has a web-service id (ExtId). On activation it
 * fills the recipients and loads the templates. Choosing a template then lets the user fetch a
 * download link or e-mail the report. The chart and CSV can be downloaded and written to a file
 * picked by the user. Every network action goes through Run, which sets IsBusy for its duration
 * and routes any exception to the shared exception dialog. CanUseReport reads IsBusy and ExtId, so
 * all report commands are gated while work is running or when the test has no ExtId.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using Spruce.BusinessLayer.Model.Reports;
using GarvoNix.Core.Properties;
using GarvoNix.Core.Validation;
using GarvoNix.Core.ViewModel.Utils;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The report of a test uploaded to the web service (opened with its TestDetails): the tester
    /// picks a report template, gets the report's link, e-mails the report to recipients and
    /// copies, and saves the test's chart and CSV where they choose.
    /// </summary>
    public class ReportViewModel : ViewModelBase, INavigable
    {
        /// <summary>
        /// Addresses may be separated by any of these characters. A run of them, as in "one; two",
        /// splits into empty pieces that SplitEmails drops, giving two entries.
        /// </summary>
        private static readonly char[] EmailSeparators = { ',', ';', ' ' };

        private readonly IWebsiteApi _websiteApi;
        private readonly IUserSettings _userSettings;
        private readonly IDialogService _dialogService;
        private readonly IFileSelector _fileSelector;
        private readonly INavigationService _navigationService;

        private TestDetails _details;
        private IEnumerable<ReportTemplate> _templates;
        private ReportTemplate _selectedTemplate;
        private string _reportLink;
        private string _recipients;
        private string _copyRecipients;
        private bool _isBusy;
        private ICommand _getReportLinkCommand;
        private ICommand _openReportCommand;
        private ICommand _sendEmailCommand;
        private ICommand _saveChartCommand;
        private ICommand _saveCsvCommand;
        private ICommand _backCommand;

        /// <summary>
        /// The services are only stored here. Nothing is loaded until OnActivate runs.
        /// </summary>
        public ReportViewModel(IWebsiteApi websiteApi, IUserSettings userSettings, IDialogService dialogService,
            IFileSelector fileSelector, INavigationService navigationService)
        {
            _websiteApi = websiteApi;
            _userSettings = userSettings;
            _dialogService = dialogService;
            _fileSelector = fileSelector;
            _navigationService = navigationService;
        }

        /// <summary>
        /// Also raises change for DeviceTestId and CustomerName, because both are read through
        /// Details and have no fields of their own.
        /// </summary>
        public TestDetails Details
        {
            get { return _details; }
            private set
            {
                _details = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(DeviceTestId));
                OnPropertyChanged(nameof(CustomerName));
            }
        }

        public string DeviceTestId => Details?.DeviceTestId;

        public string CustomerName => Details?.CustomerName;

        /// <summary>
        /// The report templates the web service offers.
        /// </summary>
        public IEnumerable<ReportTemplate> Templates
        {
            get { return _templates; }
            private set
            {
                _templates = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Selecting a different template clears ReportLink, so a link fetched for the old template
        /// is not kept.
        /// </summary>
        public ReportTemplate SelectedTemplate
        {
            get { return _selectedTemplate; }
            set
            {
                if (value == _selectedTemplate) return;
                _selectedTemplate = value;
                ReportLink = null;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Where the report of the chosen template can be downloaded.
        /// </summary>
        public string ReportLink
        {
            get { return _reportLink; }
            // Private: set only by GetReportLinkCommand, or cleared on template change and
            // activation. OpenReportCommand is enabled only while it is non-empty.
            private set
            {
                if (value == _reportLink) return;
                _reportLink = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The e-mail addresses the report is sent to, separated by commas, semicolons or spaces.
        /// </summary>
        public string Recipients
        {
            get { return _recipients; }
            set
            {
                if (value == _recipients) return;
                _recipients = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The e-mail addresses that get a copy.
        /// </summary>
        public string CopyRecipients
        {
            get { return _copyRecipients; }
            set
            {
                if (value == _copyRecipients) return;
                _copyRecipients = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set only by Run. It is true while any download, link request, e-mail or template load is
        /// in progress.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            private set
            {
                if (value == _isBusy) return;
                _isBusy = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Needs a test with ExtId, no work in progress and a chosen template. The URL the service
        /// returns for that pair is stored in ReportLink.
        /// </summary>
        public ICommand GetReportLinkCommand => _getReportLinkCommand ?? (_getReportLinkCommand = AsyncCommand.Create(
            async t => await Run(async () => ReportLink = await _websiteApi.GetReportDownloadUrl(Details.ExtId, SelectedTemplate.Id)),
            o => CanUseReport && SelectedTemplate != null));

        /// <summary>
        /// Opens the report's link in the browser.
        /// </summary>
        public ICommand OpenReportCommand => _openReportCommand ?? (_openReportCommand = new RelayCommand(
            o => Process.Start(ReportLink), o => !string.IsNullOrEmpty(ReportLink)));

        /// <summary>
        /// The non-blank check only enables the command. SendEmail splits and validates the text
        /// again, because a string made only of separators passes here yet yields no address.
        /// </summary>
        public ICommand SendEmailCommand => _sendEmailCommand ?? (_sendEmailCommand = AsyncCommand.Create(
            async t => await SendEmail(), o => CanUseReport && SelectedTemplate != null && !string.IsNullOrWhiteSpace(Recipients)));

        /// <summary>
        /// The chart download task starts when the command runs, and SaveFile awaits it before
        /// asking where to save. For DeviceTestId "AB00001" the suggested name is
        /// "AB00001-chart.png".
        /// </summary>
        public ICommand SaveChartCommand => _saveChartCommand ?? (_saveChartCommand = AsyncCommand.Create(
            async t => await Run(() => SaveFile(_websiteApi.DownloadChart(Details.ExtId), DeviceTestId + "-chart.png",
                "Images (*.png)|*.png|All files (*.*)|*.*")),
            o => CanUseReport));

        /// <summary>
        /// Same flow as the chart, with the CSV bytes and a name such as "AB00001.csv".
        /// </summary>
        public ICommand SaveCsvCommand => _saveCsvCommand ?? (_saveCsvCommand = AsyncCommand.Create(
            async t => await Run(() => SaveFile(_websiteApi.DownloadCsv(Details.ExtId), DeviceTestId + ".csv",
                "CSV files (*.csv)|*.csv|All files (*.*)|*.*")),
            o => CanUseReport));

        /// <summary>
        /// Always enabled; it just goes back through the navigation service.
        /// </summary>
        public ICommand BackCommand => _backCommand ?? (_backCommand = new RelayCommand(o => _navigationService.Back()));

        /// <summary>
        /// Shared guard for the report commands. It is false while Run is working, or when Details
        /// is null or has no ExtId.
        /// </summary>
        private bool CanUseReport => !IsBusy && !string.IsNullOrEmpty(Details?.ExtId);

        /// <summary>
        /// E-mails the report of the chosen template to the recipients, with copies.
        /// </summary>
        public async Task SendEmail()
        {
            // Both lists come from the free-text fields. A null or empty field gives an empty
            // list.
            var to = SplitEmails(Recipients);
            var cc = SplitEmails(CopyRecipients);
            // Every To and Cc entry is checked, and all failures are collected so they can be
            // listed together.
            var invalid = to.Concat(cc).Where(e => !ValidationUtils.IsValidEmail(e)).ToList();
            // Nothing is sent when there is no To address or when any entry is invalid. With no To
            // address and no invalid entries, the message lists no addresses.
            if (to.Count == 0 || invalid.Count > 0)
            {
                await _dialogService.ShowMessage("Invalid email: " + string.Join(", ", invalid), Resources.Warning);
                return;
            }

            // Sending happens inside Run, so IsBusy blocks the other commands and a failure shows
            // the exception dialog instead of escaping. The confirmation names every To and Cc
            // address.
            await Run(async () =>
            {
                await _websiteApi.SendEmailReport(Details.ExtId, SelectedTemplate.Id, to, cc);
                await _dialogService.ShowMessage("The report has been sent to " + string.Join(", ", to.Concat(cc)) + ".",
                    Resources.Information);
            });
        }

        /// <summary>
        /// Null is treated as empty, so the result is never null. Empty pieces between separators
        /// are removed.
        /// </summary>
        private static List<string> SplitEmails(string emails)
        {
            return (emails ?? string.Empty).Split(EmailSeparators, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// The bytes are awaited before the save dialog opens. A failed download therefore throws
        /// into Run and no dialog appears.
        /// </summary>
        private async Task SaveFile(Task<byte[]> download, string fileName, string filter)
        {
            var content = await download;
            var path = _fileSelector.SelectFileToSave(fileName, filter);
            // A null path means the user cancelled; the downloaded bytes are discarded and nothing
            // is written.
            if (path == null) return;

            // WriteAllBytes creates the file or replaces an existing one at that path.
            File.WriteAllBytes(path, content);
        }

        /// <summary>
        /// Wraps any async work: IsBusy is true during it, any exception is shown and optionally
        /// reported, and the finally block clears IsBusy on success or failure.
        /// </summary>
        private async Task Run(Func<Task> work)
        {
            IsBusy = true;
            try
            {
                await work();
            }
            catch (Exception ex)
            {
                // The helper decides whether to show a dialog and whether the user wants a report.
                // Sending happens only when it returns true.
                bool isReportNeed = await ExceptionHandlerHelper.ShowExceptionDialogIfNeed(this, _dialogService, ex);
                if (isReportNeed) ExceptionHandlerHelper.SendReportAboutException(this, ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        #region Navigation

        /// <summary>
        /// Details must be set first, because Recipients is pre-filled from the test's e-mail. A
        /// param that is not TestDetails leaves Details null, which disables the report commands.
        /// async void: LoadTemplates catches its own errors inside Run.
        /// </summary>
        public async void OnActivate(object param)
        {
            Details = param as TestDetails;
            // Clears any link left from the previous test shown on this page.
            ReportLink = null;
            Recipients = Details?.Email;
            // The copy line starts with the user's own e-mail from settings.
            CopyRecipients = _userSettings.Email;
            await LoadTemplates();
        }

        /// <summary>
        /// Reads the report templates and chooses the first.
        /// </summary>
        public async Task LoadTemplates()
        {
            // Runs through Run, so the page is busy while templates load and a failed request
            // shows the exception dialog.
            await Run(async () =>
            {
                // ToList keeps a single fetched copy, so Templates and FirstOrDefault below do not
                // enumerate the service result twice.
                Templates = (await _websiteApi.ReportTemplates(_userSettings.SessionToken)).ToList();
                // An empty list gives null here, which keeps the link and e-mail commands
                // disabled.
                SelectedTemplate = Templates.FirstOrDefault();
            });
        }

        /// <summary>
        /// Nothing is reset on leaving; the next OnActivate overwrites the test, link and
        /// recipients.
        /// </summary>
        public void OnDeactivate(object param)
        {
        }

        /// <summary>
        /// The page title comes from the Reports resource.
        /// </summary>
        public string NavigableName => Resources.Reports;

        #endregion
    }
}
