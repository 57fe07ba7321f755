using Spruce.BusinessLayer.Interfaces;
using GarvoNix.Core.Interfaces;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The results of a test read from an RS2-family monitor (opened with its TestDetails), with the
    /// hourly alpha counts those monitors record besides what ResultsViewModel shows.
    /// </summary>
    public class ActiveDeviceResultViewModel : ResultsViewModel
    {
        public ActiveDeviceResultViewModel(INavigationService navigationService, ITestController testController,
            ISyncController syncController, IUserSettings userSettings, IDialogService dialogService,
            IDevicesController devicesController)
            : base(navigationService, testController, syncController, userSettings, dialogService, devicesController)
        {
        }

        public bool AlphaPresented => Readings?.AlphaPresented ?? false;

        /// <summary>
        /// Whether the monitor still runs the test.
        /// </summary>
        public bool IsActiveTest => !IsCompleted;
    }
}
