namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The details of an RS300 test. The monitor's serial and test id come from its printout.
    /// </summary>
    public class RS300EditTestSpecificViewModel : EditTestDetailsPropertiesViewModelBase
    {
    }
}
