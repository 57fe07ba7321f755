using Spruce.BusinessLayer.Interfaces;

namespace GarvoNix.Core.Messages
{
    /// <summary>
    /// Sent when the tester's profile has changed the user settings.
    /// </summary>
    public class ProfileChanged
    {
        public IUserSettings UserSettings { get; set; }
    }
}
