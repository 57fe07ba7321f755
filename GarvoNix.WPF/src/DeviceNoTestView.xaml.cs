/*
 * Code-behind for the DeviceNoTestView control; the constructor loads the XAML-declared layout and
 * adds no other logic.
 */
using System.Windows.Controls;

namespace GarvoNix.WPF.Views
{
    /// <summary>
    /// Interaction logic for DeviceNoTestView.xaml
    /// </summary>
    public partial class DeviceNoTestView : UserControl
    {
        public DeviceNoTestView()
        {
            InitializeComponent();
        }
    }
}
