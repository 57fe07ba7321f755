/*
 * One breadcrumb entry. A click is passed to the parent view model, and the parent decides whether
 * to navigate.
 */
using Spruce.BusinessLayer.Interfaces;
using System.Windows.Input;

namespace GarvoNix.Core.ViewModel
{
    public class BreadCrumbVM
    {
        private BreadCrumbsViewModel _parent;

        public BreadCrumbVM(BreadCrumbsViewModel parent)
        {
            _parent = parent;
        }

        public string DisplayName { get; set; }
        public NavigationRecord NavigationRecord { get; set; }
        public bool IsNavigable{get;set;}

        public ICommand MouseClickCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand. The command ignores its
                // argument and passes this crumb to the parent.
                return new RelayCommand((object e) =>
                {
                    _parent.MouseClick(this);
                });
            }
        }
    }
}
