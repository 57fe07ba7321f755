using System;
using System.Collections.Generic;

namespace Spruce.BusinessLayer.Interfaces
{
    /// <summary>
    /// Moves between the program's pages, named in Pages, keeping the way back.
    /// </summary>
    public interface INavigationService
    {
        event EventHandler<NavigationEventArgs> OnNavigationStackChanged;

        /// <summary>
        /// Shows a page's view model in the main window.
        /// </summary>
        Action<object> ShowViewModelAction { get; set; }

        Stack<NavigationRecord> NavigationStack { get; }

        NavigationRecord CurrentNavigationPage { get; }

        void NavigateTo(string key, object param = null, bool addCurrentToNavigationStack = true);

        void MoveToRecord(NavigationRecord record);

        void Back();

        bool CanGoBack();

        bool HasCurrentDeviceView();

        void ResetCurrentDeviceView();

        void UpdateCurrentViewParam(INavigable view, object param);

        void WarnOnNavigation(string warningMessage);

        void ResetWarnOnNavigation();
    }

    /// <summary>
    /// A page's view model, told when it is shown and left.
    /// </summary>
    public interface INavigable
    {
        void OnActivate(object param);

        void OnDeactivate(object param);

        string NavigableName { get; }
    }

    /// <summary>
    /// A visited page: its name, what it was opened with and its view model.
    /// </summary>
    public class NavigationRecord
    {
        public NavigationRecord(string page, object param, INavigable view)
        {
            Page = page;
            Param = param;
            View = view;
        }

        public string Page { get; }

        public object Param { get; }

        public INavigable View { get; }

        public override string ToString()
        {
            return Page + " " + Param;
        }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(NavigationRecord currentPage)
        {
            CurrentPage = currentPage;
        }

        public NavigationRecord CurrentPage { get; }
    }
}
