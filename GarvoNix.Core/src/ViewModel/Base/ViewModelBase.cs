using System.Runtime.CompilerServices;
using Spruce.BusinessLayer;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// Base of the program's view models: property change notification, and whether the page
    /// needs a monitor that may be unplugged.
    /// </summary>
    public class ViewModelBase : GalaSoft.MvvmLight.ViewModelBase
    {
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// True when the page shows the given monitor, so it must be left when the monitor goes.
        /// </summary>
        public virtual bool IsDeviceRequired(DeviceId deviceId)
        {
            return false;
        }

        public virtual void OnDeviceRemoved(DeviceId deviceId)
        {
        }
    }
}
