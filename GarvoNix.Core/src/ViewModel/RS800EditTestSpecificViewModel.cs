namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The details of an RS800 test, with the delay its printout reports.
    /// </summary>
    public class RS800EditTestSpecificViewModel : EditTestDetailsPropertiesViewModelBase
    {
        private int _delay;

        /// <summary>
        /// Hours before the monitor started counting; the test lasts its recorded hours and this.
        /// </summary>
        public int Delay
        {
            get { return _delay; }
            set { SetProperty(ref _delay, value); }
        }
    }
}
