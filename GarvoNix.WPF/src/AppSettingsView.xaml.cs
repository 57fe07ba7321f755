/*
 * Code-behind for the app settings control, whose constructor just builds the layout declared in
 * XAML.
 */
using System.Windows.Controls;

namespace GarvoNix.WPF.Views
{
    /// <summary>
    /// Interaction logic for AppSettingsView.xaml
    /// </summary>
    public partial class AppSettingsView : UserControl
    {
        public AppSettingsView()
        {
            InitializeComponent();
        }
    }
}
