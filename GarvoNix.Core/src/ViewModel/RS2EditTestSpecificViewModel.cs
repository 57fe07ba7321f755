namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The details of an RS2-family monitor's test, with the delay and the duration (hours) the
    /// monitor runs the test with.
    /// </summary>
    public class RS2EditTestSpecificViewModel : EditTestDetailsPropertiesViewModelBase
    {
        private int _delay;
        private int? _testDuration;

        /// <summary>
        /// Hours before the monitor starts counting.
        /// </summary>
        public int Delay
        {
            get { return _delay; }
            set { SetProperty(ref _delay, value); }
        }

        /// <summary>
        /// Hours the test runs; none for a test stopped by the tester.
        /// </summary>
        public int? TestDuration
        {
            get { return _testDuration; }
            set { SetProperty(ref _testDuration, value); }
        }
    }
}
