/*
 * Code-behind for the profile control; construction loads the XAML-declared layout and nothing
 * further.
 */
using System.Windows.Controls;

namespace GarvoNix.WPF.Views
{
    /// <summary>
    /// Interaction logic for MyProfileView.xaml
    /// </summary>
    public partial class MyProfileView : UserControl
    {
        public MyProfileView()
        {
            InitializeComponent();
        }



    }

}
