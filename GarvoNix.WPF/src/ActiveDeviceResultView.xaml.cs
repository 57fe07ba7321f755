/*
 * Code-behind for a results control whose constructor loads the XAML and whose selection handler
 * reacts to selection changes.
 */
using System.Windows.Controls;
using GarvoNix.Core.ViewModel;

namespace GarvoNix.WPF.Views
{
    /// <summary>
    /// Interaction logic for ActiveDeviceResultView.xaml
    /// </summary>
    public partial class ActiveDeviceResultView : UserControl
    {
        public ActiveDeviceResultView()
        {
            InitializeComponent();

        }

        /// <summary>
        /// This handler is wired from XAML to a selector's SelectionChanged event. The as-cast
        /// yields null for any other data context, so the nested checks stop early without
        /// throwing, and they go on only when the named Data element exists and is selected.
        /// </summary>
        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ActiveDeviceResultViewModel viewModel = this.DataContext as ActiveDeviceResultViewModel;

            if (viewModel != null)
            {
                if (this.Data != null)
                {
                    if (this.Data.IsSelected)
                    {

                    }
                }

            }



        }
    }
}
