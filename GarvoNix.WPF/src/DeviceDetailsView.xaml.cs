/*
 * Code-behind for the device details control; construction loads the XAML markup and does nothing
 * else.
 */
using System.Windows.Controls;

namespace GarvoNix.WPF.Views
{
    /// <summary>
    /// Interaction logic for DeviceDetailsView.xaml
    /// </summary>
    public partial class DeviceDetailsView : UserControl
    {
        public DeviceDetailsView()
        {
            InitializeComponent();
        }
    }
}
