/*
 * Records every dialog message in Messages and answers confirm prompts with true. It also counts
 * Back calls and keeps the last navigation warning. Constructing it registers the given settings
 * in SimpleIoc and points the service locator there, so code reading IUserSettings through the
 * locator sees them. Members that move between pages either throw NotSupportedException or return
 * fixed values, so tests pass it where a page needs Back, warnings or dialogs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;
using INavigationService = Spruce.BusinessLayer.Interfaces.INavigationService;
using Spruce.BusinessLayer.Interfaces;

namespace GarvoNix.Tests.ViewModels
{
    /// <summary>
    /// What the pages of test details and reports are given besides the program's controllers: the
    /// dialogs and navigation (recorded, the tester always confirming), and the tester's settings
    /// that TimeUtils reads through the service locator, as the program registers them.
    /// </summary>
    public sealed class PageServices : IDialogService, INavigationService
    {
        public PageServices(IUserSettings userSettings)
        {
            // The earlier IUserSettings registration is removed before registering, so a test that
            // builds a new PageServices replaces the settings a previous test left in the shared
            // SimpleIoc.Default.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            SimpleIoc.Default.Unregister<IUserSettings>();
            SimpleIoc.Default.Register(() => userSettings);
        }

        /// <summary>
        /// Messages are kept in the order shown; tests read Last() for the newest.
        /// </summary>
        public List<string> Messages { get; } = new List<string>();

        public int BackCount { get; private set; }

        /// <summary>
        /// The warning shown on leaving the page, or null.
        /// </summary>
        public string Warning { get; private set; }

        public Task ShowError(string message, string title, string buttonText, Action afterHideCallback) => Show(message);

        public Task ShowError(Exception error, string title, string buttonText, Action afterHideCallback) => Show(error.ToString());

        public Task ShowMessage(string message, string title) => Show(message);

        public Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback) => Show(message);

        /// <summary>
        /// Answers true, as if the tester confirmed, so code waiting on the prompt goes on down its
        /// confirm path.
        /// </summary>
        public Task<bool> ShowMessage(string message, string title, string buttonConfirmText, string buttonCancelText, Action<bool> afterHideCallback)
        {
            Messages.Add(message);
            return Task.FromResult(true);
        }

        public Task ShowMessageBox(string message, string title) => Show(message);

        /// <summary>
        /// Shared by the other dialog methods; an exception is recorded by its ToString text.
        /// </summary>
        private Task Show(string message)
        {
            Messages.Add(message);
            return Task.FromResult(true);
        }

        public void Back() => BackCount++;

        public void WarnOnNavigation(string warningMessage) => Warning = warningMessage;

        public void ResetWarnOnNavigation() => Warning = null;

        public event EventHandler<NavigationEventArgs> OnNavigationStackChanged;

        public Action<object> ShowViewModelAction { get; set; }

        public Stack<NavigationRecord> NavigationStack { get; } = new Stack<NavigationRecord>();

        /// <summary>
        /// Reports no current page, and NavigateTo throws with the page key as message, so a test
        /// fails naming the page if the code under test tries to navigate through this object.
        /// </summary>
        public NavigationRecord CurrentNavigationPage => null;

        public void NavigateTo(string key, object param = null, bool addCurrentToNavigationStack = true) => throw new NotSupportedException(key);

        public void MoveToRecord(NavigationRecord record) => throw new NotSupportedException();

        /// <summary>
        /// Always allows going back.
        /// </summary>
        public bool CanGoBack() => true;

        public bool HasCurrentDeviceView() => false;

        public void ResetCurrentDeviceView()
        {
        }

        public void UpdateCurrentViewParam(INavigable view, object param)
        {
        }
    }
}
