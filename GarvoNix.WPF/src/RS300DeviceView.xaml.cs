/*
 * Code-behind for the RS300 device control; its constructor loads the XAML-declared layout, and
 * the class adds no logic of its own.
 */
using System.Windows.Controls;

namespace GarvoNix.WPF.Views
{
    /// <summary>
    /// Interaction logic for RS300DeviceView.xaml
    /// </summary>
    public partial class RS300DeviceView : UserControl
    {
        public RS300DeviceView()
        {
            InitializeComponent();
        }
    }
}
