using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Spruce.BusinessLayer;
using Spruce.DataLayer;
using GarvoNix.BusinessLayer;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The details of an SN1027 test. The SN1027 prints no serial, so the tester chooses the
    /// monitor's serial among those used before, or adds a new one.
    /// </summary>
    public class SN1027EditTestSpecificViewModel : EditTestDetailsPropertiesViewModelBase
    {
        private readonly ISN1027SerialNumberController _serialController;
        private string _newSerial;
        private ICommand _addSerialCommand;

        public SN1027EditTestSpecificViewModel(ISN1027SerialNumberController serialController)
        {
            _serialController = serialController;
        }

        public override DeviceId Id
        {
            get { return base.Id; }
            set
            {
                base.Id = value;
                OnPropertyChanged(nameof(Serial));
            }
        }

        /// <summary>
        /// The chosen monitor's serial.
        /// </summary>
        public string Serial
        {
            get { return Id?.Serial; }
            set { Id = new DeviceId(DeviceType.SN1027, value ?? string.Empty); }
        }

        /// <summary>
        /// The serials of the SN1027 monitors used before.
        /// </summary>
        public IEnumerable<string> SerialNumbers => _serialController.FindSerials(null);

        /// <summary>
        /// A serial to add to the list.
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
        /// Adds NewSerial to the serials, unless it is there already, and chooses it.
        /// </summary>
        public ICommand AddSerialCommand => _addSerialCommand ?? (_addSerialCommand = new RelayCommand(o =>
        {
            var serial = NewSerial.ToUpperInvariant().Trim();
            if (!SerialNumbers.Contains(serial))
            {
                _serialController.AddSerial(serial);
            }

            Serial = serial;
            NewSerial = null;
            OnPropertyChanged(nameof(SerialNumbers));
        }, o => !string.IsNullOrWhiteSpace(NewSerial)));
    }
}
