/*
 * Keeps a breadcrumb trail in step with the navigation service. Every NavigationStackChanged event
 * clears the crumbs and rebuilds them: one clickable crumb for each stack record, then the current
 * page as a final crumb that cannot be clicked. Clicking a clickable crumb asks the service to
 * move back to that crumb's record.
 */
using Spruce.BusinessLayer.Interfaces;
using System;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Ioc;

namespace GarvoNix.Core.ViewModel

{
    public class BreadCrumbsViewModel : ViewModelBase
    {
        public ObservableCollection<BreadCrumbVM> Crumbs { get; private set; }

        private INavigationService _service;

        [PreferredConstructor]
        public BreadCrumbsViewModel(INavigationService service)
        {
            // Sample crumbs for the designer. The null-coalescing step further down keeps them
            // instead of replacing them.
            if (IsInDesignModeStatic)
            {
                Crumbs = new ObservableCollection<BreadCrumbVM>();
                Crumbs.Add(new BreadCrumbVM(this) { DisplayName = "Main view >>", IsNavigable = true });
                Crumbs.Add(new BreadCrumbVM(this) { DisplayName = "Second view", IsNavigable = false });

            }

            _service = service;
            _service.OnNavigationStackChanged += ServiceOnOnNavigationStackChanged;
            Crumbs = Crumbs ?? new ObservableCollection<BreadCrumbVM>();

        }

        private void ServiceOnOnNavigationStackChanged(object sender, NavigationEventArgs e)
        {

            FillCrumbsFromNavigationService();
        }

        private void FillCrumbsFromNavigationService()
        {
            Crumbs.Clear();
            foreach (var record in _service.NavigationStack)
            {
                // Inserting at index 0 reverses the enumeration order. If NavigationStack yields X
                // and then Y, the crumbs read "Y >>", "X >>", followed by the current page.
                Crumbs.Insert(0, new BreadCrumbVM(this) { DisplayName = GetDisplayName(record) + " >>", NavigationRecord = record, IsNavigable = true });

            }
            Crumbs.Add(new BreadCrumbVM(this) { DisplayName = GetDisplayName(_service.CurrentNavigationPage), NavigationRecord = null, IsNavigable = false });
            OnPropertyChanged(nameof(Crumbs));
        }

        private string GetDisplayName(NavigationRecord record)
        {
            // If the record has no view, its page key string is shown instead.
            return record.View != null ? record.View.NavigableName : record.Page;
        }

        public void MouseClick(BreadCrumbVM crumb)
        {
            // The final crumb, for the current page, has IsNavigable false and no record, so
            // clicking it does nothing.
            if (crumb.IsNavigable)
            {
                _service.MoveToRecord(crumb.NavigationRecord);
            }
            Console.WriteLine("DisplayName");
        }
    }
}
