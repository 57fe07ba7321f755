using CommonServiceLocator;
using GarvoNix.Core.Properties;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The main window: the current page's view model, shown by the navigation service through
    /// ShowViewModel, with the navigation and breadcrumb panels beside it.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        private object _currentViewModel;
        private NavigationViewModel _navigation;

        public MainWindowViewModel(BreadCrumbsViewModel breadCrumbs)
        {
            BreadCrumbs = breadCrumbs;
        }

        public string Title => Resources.ApplicationTitle;

        /// <summary>
        /// The view model of the page shown now; its data template picks the page's view.
        /// </summary>
        public object CurrentViewModel
        {
            get { return _currentViewModel; }
            private set
            {
                if (Equals(value, _currentViewModel)) return;
                _currentViewModel = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(ArePanelsVisible));
            }
        }

        /// <summary>
        /// The navigation panel. It is made on first use: making it opens the first page, which
        /// must find the window ready to show it.
        /// </summary>
        public NavigationViewModel Navigation => _navigation ?? (_navigation = ServiceLocator.Current.GetInstance<NavigationViewModel>());

        public BreadCrumbsViewModel BreadCrumbs { get; }

        /// <summary>
        /// The navigation and breadcrumb panels are hidden while the tester signs in.
        /// </summary>
        public bool ArePanelsVisible => !(CurrentViewModel is LoginViewModel || CurrentViewModel is UserAgreementViewModel);

        public void ShowViewModel(object viewModel)
        {
            CurrentViewModel = viewModel;
        }
    }
}
