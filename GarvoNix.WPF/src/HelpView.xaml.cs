/*
 * Code-behind for a help control that hosts a web browser. Only the first navigation runs inside
 * the browser, and later ones are cancelled, with web and mail links opened by the system's
 * default handler.
 */
using System;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace GarvoNix.WPF.Views
{
    /// <summary>
    /// Interaction logic for HelpView.xaml
    /// </summary>
    public partial class HelpView : UserControl
    {
        public HelpView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Set on the first Navigating event and never reset, so only one navigation runs in place
        /// for each control instance.
        /// </summary>
        private bool hasNavigated;

        private void WebBrowser_OnNavigating(object sender, NavigatingCancelEventArgs e)
        {


            if (this.hasNavigated == false)
            {
                this.hasNavigated = true;
            }
            else
            {
                e.Cancel = true;

                // Links with any other scheme, or with a null Uri, are cancelled without further
                // action.
                if (e.Uri != null &&
                    (e.Uri.Scheme == Uri.UriSchemeHttp || e.Uri.Scheme == Uri.UriSchemeHttps || e.Uri.Scheme == Uri.UriSchemeMailto))
                {
                    ProcessStartInfo sInfo = new ProcessStartInfo(e.Uri.ToString());
                    Process.Start(sInfo);
                }
            }



        }
    }
}
