/*
 * Code-behind for the edit test details control; its constructor loads the XAML layout.
 */
using System.Windows.Controls;

namespace GarvoNix.WPF.Views
{
    /// <summary>
    /// Interaction logic for EditTestDetailsView.xaml
    /// </summary>
    public partial class EditTestDetailsView : UserControl
    {
        public EditTestDetailsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds nothing when the template is applied and defers entirely to the base UserControl
        /// behaviour.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

    }
}
