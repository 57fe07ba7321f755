/*
 * Code-behind for the device info header control; its constructor only loads the XAML-defined
 * layout.
 */
using System.Windows.Controls;

namespace GarvoNix.WPF.Views
{
    /// <summary>
    /// Interaction logic for DeviceInfoHeader.xaml
    /// </summary>
    public partial class DeviceInfoHeader : UserControl
    {
        public DeviceInfoHeader()
        {
            InitializeComponent();
        }
    }
}
