/*
 * Code-behind for the ActiveDeviceDownloadDataView control; its constructor loads the XAML markup,
 * connecting named elements and any declared event handlers.
 */
using System.Windows.Controls;

namespace GarvoNix.WPF.Views
{
    /// <summary>
    /// Interaction logic for ActiveDeviceDownloadDataView.xaml
    /// </summary>
    public partial class ActiveDeviceDownloadDataView : UserControl
    {
        public ActiveDeviceDownloadDataView()
        {
            InitializeComponent();
        }
    }


}
