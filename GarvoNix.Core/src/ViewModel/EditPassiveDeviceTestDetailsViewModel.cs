/*
 * Gives passive devices their own test-details editor type that adds no behaviour of its own, so
 * all editing logic, including the device-requirement check, comes from the base view model.
 */
using Spruce.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using GarvoNix.BusinessLayer;
using GarvoNix.Core.Interfaces;

namespace GarvoNix.Core.ViewModel
{
    public class EditPassiveDeviceTestDetailsViewModel : EditTestDetailsViewModel
    {
        public EditPassiveDeviceTestDetailsViewModel() : base()
        {
        }

        /// <summary>
        /// Forwards all ten arguments unchanged, in the same order, to the base constructor.
        /// </summary>
        public EditPassiveDeviceTestDetailsViewModel(INavigationService navigationService, ITestController testController, IFileSelector fileSelector, TestDetails details, bool startNewTest, IUserSettings userSettings, GalaSoft.MvvmLight.Views.IDialogService dialogService, ISN1027SerialNumberController serialController, IDevicesController devicesController, ISyncController syncController) : base(navigationService, testController, fileSelector, details, startNewTest, userSettings, dialogService, serialController, devicesController, syncController)
        {
        }
    }
}
