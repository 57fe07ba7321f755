/*
 * Code-behind for the login control; the constructor only loads the XAML layout, and all sign-in
 * behaviour comes from markup and bindings.
 */
using System.Windows.Controls;

namespace GarvoNix.WPF.Views
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : UserControl
    {
        public LoginView()
        {
            InitializeComponent();
        }
    }
}
