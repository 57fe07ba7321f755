/*
 * Code-behind for the device settings control; its only logic is the constructor, which loads the
 * XAML layout and wires up named elements.
 */
using System.Windows.Controls;

namespace GarvoNix.WPF.Views
{
    /// <summary>
    /// Interaction logic for DeviceSettingsView.xaml
    /// </summary>
    public partial class DeviceSettingsView : UserControl
    {
        public DeviceSettingsView()
        {            
            InitializeComponent();
        }


    }
}
