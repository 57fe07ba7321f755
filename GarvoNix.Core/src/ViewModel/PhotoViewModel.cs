/*
 * Wraps one bitmap for display together with a command that removes it, where the caller supplies
 * both the removal action and the check that enables it.
 */
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace GarvoNix.Core.ViewModel
{
    public class PhotoViewModel : ViewModelBase
    {
        public ICommand RemoveImageCommand { get; }

        public PhotoViewModel()
        {
            // Outside design mode this constructor leaves RemoveImageCommand null.
            if (GalaSoft.MvvmLight.ViewModelBase.IsInDesignModeStatic)
            {
                RemoveImageCommand = new RelayCommand((o) => { }, (o) => true);
            }
        }

        public PhotoViewModel(BitmapSource source, System.Action<object> removeAction, System.Predicate<object> canRemove)
        {
            _imageSource = source;
            RemoveImageCommand = new RelayCommand(removeAction, canRemove);
        }

        private BitmapSource _imageSource;

        public BitmapSource ImageSource
        {
            get { return _imageSource; }
            set
            {
                // Assigning the same reference again raises no PropertyChanged notification.
                if (value == _imageSource) return;
                _imageSource = value;
                OnPropertyChanged(nameof(ImageSource));
            }
        }
    }
}
