/*
 * Binds two user settings and the list of SN1027 serial numbers to the settings page. The two
 * flags are read from and written to IUserSettings directly, with no local copy, so the page has
 * to be told to reread them whenever it is opened. The serial list is an observable copy that is
 * rebuilt from the serial controller after every add, every remove and every activation. Errors
 * thrown by the controller inside either command are passed to the shared exception helper and do
 * not leave the command.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GarvoNix.BusinessLayer;
using Spruce.BusinessLayer.Interfaces;
using GarvoNix.Core.ViewModel.Utils;
using IDialogService = GalaSoft.MvvmLight.Views.IDialogService;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The settings a tester may change in the program, and the serial numbers of the tester's
    /// SN1027 monitors.
    /// </summary>
    public class AppSettingsViewModel : ViewModelBase, INavigable
    {
        private readonly IUserSettings _userSettings;
        private readonly ISN1027SerialNumberController _serialController;
        private readonly IDialogService _dialogService;
        private string _newSerial;
        private ICommand _addSerialCommand;
        private ICommand _removeSerialCommand;

        public AppSettingsViewModel(IUserSettings userSettings, ISN1027SerialNumberController serialController,
            IDialogService dialogService)
        {
            _userSettings = userSettings;
            _serialController = serialController;
            _dialogService = dialogService;
            SN1027Serials = new ObservableCollection<string>();
        }

        /// <summary>
        /// Lets the tester run QC tests.
        /// </summary>
        public bool QcFeaturesEnabled
        {
            get { return _userSettings.QcFeaturesEnabled; }
            set
            {
                // Returning early on an unchanged value skips both the write to the user settings
                // and a needless change notice; LogLevelDebug follows the same rule.
                if (value == _userSettings.QcFeaturesEnabled) return;
                _userSettings.QcFeaturesEnabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Writes the detailed log.
        /// </summary>
        public bool LogLevelDebug
        {
            get { return _userSettings.LogLevelDebug; }
            set
            {
                if (value == _userSettings.LogLevelDebug) return;
                _userSettings.LogLevelDebug = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<string> SN1027Serials { get; }

        /// <summary>
        /// The serial number to add.
        /// </summary>
        public string NewSerial
        {
            get { return _newSerial; }
            set
            {
                if (value == _newSerial) return;
                _newSerial = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The command is built once and cached. Its condition keeps it disabled while NewSerial is
        /// null, empty or only whitespace, so this page never passes such a value to AddSerial.
        /// </summary>
        public ICommand AddSerialCommand => _addSerialCommand ?? (_addSerialCommand = AsyncCommand.Create(async t =>
        {
            try
            {
                _serialController.AddSerial(NewSerial);
                // Clearing the field before the list is refilled turns the command's condition
                // false again until a new serial is typed.
                NewSerial = null;
                FillSerials();
            }
            catch (Exception ex)
            {
                await ExceptionHandlerHelper.ShowEndSendReport(this, _dialogService, ex);
            }
        }, o => !string.IsNullOrWhiteSpace(NewSerial)));

        /// <summary>
        /// Removes the serial number given as the parameter.
        /// </summary>
        public ICommand RemoveSerialCommand => _removeSerialCommand ?? (_removeSerialCommand = new RelayCommand(async o =>
        {
            try
            {
                // The cast is covered by the command's condition, which accepts only a string
                // parameter, the serial shown in the row.
                _serialController.RemoveSerial((string)o);
                FillSerials();
            }
            catch (Exception ex)
            {
                await ExceptionHandlerHelper.ShowEndSendReport(this, _dialogService, ex);
            }
        }, o => o is string));

        private void FillSerials()
        {
            // The list is cleared and rebuilt from the controller instead of patched, so it always
            // matches whatever the controller holds after a change.
            SN1027Serials.Clear();
            foreach (var serial in _serialController.FindSerials(null))
            {
                SN1027Serials.Add(serial);
            }
        }

        public void OnActivate(object param)
        {
            FillSerials();
            // These notices make the bound view read the flags from IUserSettings again, because
            // the view model keeps no copy of them.
            OnPropertyChanged(nameof(QcFeaturesEnabled));
            OnPropertyChanged(nameof(LogLevelDebug));
        }

        public void OnDeactivate(object param)
        {
        }

        public string NavigableName => "Settings";
    }
}
