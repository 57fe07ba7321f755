/*
 * Gives the help page its address from the user settings.
 */
using Spruce.BusinessLayer.Interfaces;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The help page, shown from the help site.
    /// </summary>
    public class HelpViewModel : ViewModelBase, INavigable
    {
        private readonly IUserSettings _userSettings;

        public HelpViewModel(IUserSettings userSettings)
        {
            _userSettings = userSettings;
        }

        public string HelpUrl => _userSettings.HelpUrl;

        public void OnActivate(object param)
        {
            // Raised on each activation so the page reads HelpUrl again, picking up any change in
            // the settings since the last visit.
            OnPropertyChanged(nameof(HelpUrl));
        }

        public void OnDeactivate(object param)
        {
        }

        public string NavigableName => "Help";
    }
}
