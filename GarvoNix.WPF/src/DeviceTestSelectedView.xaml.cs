/*
 * Code-behind for the DeviceTestSelectedView control; construction only loads its XAML markup and
 * connects any handlers declared there.
 */
using System.Windows.Controls;

namespace GarvoNix.WPF.Views
{
    /// <summary>
    /// Interaction logic for DeviceTestSelectedView.xaml
    /// </summary>
    public partial class DeviceTestSelectedView : UserControl
    {
        public DeviceTestSelectedView()
        {
            InitializeComponent();
        }
    }
}
