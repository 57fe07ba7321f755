/*
 * Code-behind for the ActiveDeviceView control; construction just loads the layout defined in its
 * XAML.
 */
using System.Windows.Controls;

namespace GarvoNix.WPF.Views
{
    /// <summary>
    /// Interaction logic for ActiveDeviceView.xaml
    /// </summary>
    public partial class ActiveDeviceView : UserControl
    {
        public ActiveDeviceView()
        {
            InitializeComponent();
        }
    }
}
