/*
 * Code-behind for the download data control; the constructor loads its XAML, and everything else
 * lives in markup and bindings.
 */
using System.Windows.Controls;

namespace GarvoNix.WPF.Views
{
    /// <summary>
    /// Interaction logic for DownloadDataView.xaml
    /// </summary>
    public partial class DownloadDataView : UserControl
    {
        public DownloadDataView()
        {
            InitializeComponent();
        }

    }

}
