/*
 * Code-behind for the RS800 device control; the constructor only loads the layout declared in
 * XAML.
 */
using System.Windows.Controls;

namespace GarvoNix.WPF.Views
{
    /// <summary>
    /// Interaction logic for RS800DeviceView.xaml
    /// </summary>
    public partial class RS800DeviceView : UserControl
    {
        public RS800DeviceView()
        {
            InitializeComponent();
        }
    }
}
