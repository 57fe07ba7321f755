/*
 * Two-state login and device connection statuses, plus a filter choosing open, archived or all
 * tests.
 */
namespace GarvoNix.Core.ViewModel
{
    public enum LoginStatusEnum
    {
        LoggedIn,
        LoggedOut
    }

    public enum DeviceStatusEnum
    {
        Connected,
        Disconnected,
    }

    public enum OpenTestType
    {
        Open,
        Archived,
        All
    }
}
