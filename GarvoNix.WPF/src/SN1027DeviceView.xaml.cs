/*
 * Code-behind for the SN1027 device control; the constructor only loads the layout declared in
 * XAML.
 */
using System.Windows.Controls;

namespace GarvoNix.WPF.Views
{
    /// <summary>
    /// Interaction logic for SN1027DeviceView.xaml
    /// </summary>
    public partial class SN1027DeviceView : UserControl
    {
        public SN1027DeviceView()
        {
            InitializeComponent();
        }
    }
}
