/*
 * Code-behind for the main window; the constructor only loads the layout declared in XAML, which
 * binds to MainWindowViewModel through the locator.
 */
using System.Windows;

namespace GarvoNix.WPF
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
