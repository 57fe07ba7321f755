/*
 * Holds the QC fields of a test's details and keeps the typed averages tied to the chosen units.
 * Radon, pressure and temperature are each stored as a level object that carries its units. The
 * nullable Value properties are what a form binds to. Each Value setter builds a new level from
 * the number and the current QCMeasureUnits. When the units change, the existing levels are
 * rebuilt with the same Measure and the new units. Humidity has no units, so only its Value/level
 * pair is linked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spruce.BusinessLayer;
using Spruce.DataLayer;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The quality-control part of a test's details: whether the test is a QC test, and the
    /// reference device's kind, model, serial and averages, typed in the units chosen here.
    /// </summary>
    public class QCViewModel : ViewModelBase
    {
        /// <summary>
        /// Read through TestType and IsQCTest; only the TestType setter writes it.
        /// </summary>
        private TestType _testType;
        private QCDeviceType _qcDeviceType;
        private string _qcDeviceModel;
        private string _qcSerialNumber;
        private UnitsOfMeasure _qcMeasureUnits;
        private RadonLevel _qcAverageRadon;
        private HumidityLevel _qcAverageHumidity;
        private PressureLevel _qcAveragePressure;
        private TemperatureLevel _qcAverageTemperature;

        /// <summary>
        /// Raises change for IsQCTest too, because IsQCTest has no field of its own and is read
        /// from this value.
        /// </summary>
        public TestType TestType
        {
            get { return _testType; }
            set
            {
                if (value == _testType) return;
                _testType = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsQCTest));
            }
        }

        /// <summary>
        /// A true/false view of TestType. Unchecking always sets DeviceTest, whatever non-QC type
        /// was there before. Checking it while already QC does nothing, because the TestType setter
        /// returns early.
        /// </summary>
        public bool IsQCTest
        {
            get { return TestType == TestType.QC; }
            set { TestType = value ? TestType.QC : TestType.DeviceTest; }
        }

        /// <summary>
        /// Built anew on each read from every declared QCDeviceType value, ordered by the enum's
        /// underlying values.
        /// </summary>
        public IEnumerable<QCDeviceType> QCDeviceTypes => Enum.GetValues(typeof(QCDeviceType)).Cast<QCDeviceType>();

        /// <summary>
        /// Every UnitsOfMeasure value, for the units picker, enumerated on each read.
        /// </summary>
        public IEnumerable<UnitsOfMeasure> QCMeasureUnitsList => Enum.GetValues(typeof(UnitsOfMeasure)).Cast<UnitsOfMeasure>();

        public QCDeviceType QCDeviceType
        {
            get { return _qcDeviceType; }
            set
            {
                if (value == _qcDeviceType) return;
                _qcDeviceType = value;
                OnPropertyChanged();
            }
        }

        public string QCDeviceModel
        {
            get { return _qcDeviceModel; }
            set
            {
                if (value == _qcDeviceModel) return;
                _qcDeviceModel = value;
                OnPropertyChanged();
            }
        }

        public string QCSerialNumber
        {
            get { return _qcSerialNumber; }
            set
            {
                if (value == _qcSerialNumber) return;
                _qcSerialNumber = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The units the averages are typed in; changing them keeps the numbers typed.
        /// </summary>
        public UnitsOfMeasure QCMeasureUnits
        {
            get { return _qcMeasureUnits; }
            set
            {
                // Without this early return, picking the same units again would rebuild all three
                // levels and raise their notifications for nothing.
                if (value == _qcMeasureUnits) return;
                // The field is set before the rebuild, so anything reacting to the level
                // notifications already sees the new units.
                _qcMeasureUnits = value;
                // Keeps the Measure and pairs it with the new units. For example, a radon of 4.0
                // becomes RadonLevel(4.0, new units), and a null average stays null.
                QCAverageRadon = QCAverageRadon == null ? null : new RadonLevel(QCAverageRadon.Measure, value);
                QCAveragePressure = QCAveragePressure == null ? null : new PressureLevel(QCAveragePressure.Measure, value);
                QCAverageTemperature = QCAverageTemperature == null ? null : new TemperatureLevel(QCAverageTemperature.Measure, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The level setters have no equality check. Each assignment, including the rebuilds in
        /// QCMeasureUnits, raises change for both the level and its Value property.
        /// </summary>
        public RadonLevel QCAverageRadon
        {
            get { return _qcAverageRadon; }
            set
            {
                _qcAverageRadon = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(QCAverageRadonValue));
            }
        }

        /// <summary>
        /// Not rebuilt when the units change, since HumidityLevel is built from a value alone.
        /// </summary>
        public HumidityLevel QCAverageHumidity
        {
            get { return _qcAverageHumidity; }
            set
            {
                _qcAverageHumidity = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(QCAverageHumidityValue));
            }
        }

        public PressureLevel QCAveragePressure
        {
            get { return _qcAveragePressure; }
            set
            {
                _qcAveragePressure = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(QCAveragePressureValue));
            }
        }

        public TemperatureLevel QCAverageTemperature
        {
            get { return _qcAverageTemperature; }
            set
            {
                _qcAverageTemperature = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(QCAverageTemperatureValue));
            }
        }

        /// <summary>
        /// The average radon as typed, in QCMeasureUnits (pCi/L or Bq/m3).
        /// </summary>
        public double? QCAverageRadonValue
        {
            // Null when no radon level is set; otherwise the stored number, not converted to any
            // units.
            get { return QCAverageRadon?.Measure; }
            // Clearing the box (null) removes the level. Any number is wrapped in the units chosen
            // at the moment it is typed.
            set { QCAverageRadon = value.HasValue ? new RadonLevel(value.Value, QCMeasureUnits) : null; }
        }

        /// <summary>
        /// The average relative humidity, in percent.
        /// </summary>
        public double? QCAverageHumidityValue
        {
            get { return QCAverageHumidity?.Measure; }
            // Built without units, so the same number is kept whatever QCMeasureUnits is.
            set { QCAverageHumidity = value.HasValue ? new HumidityLevel(value.Value) : null; }
        }

        /// <summary>
        /// The average pressure, in QCMeasureUnits (inHg or kPa).
        /// </summary>
        public double? QCAveragePressureValue
        {
            get { return QCAveragePressure?.Measure; }
            // Same pattern as radon: a null value clears the level, and a number is tied to the
            // current QCMeasureUnits.
            set { QCAveragePressure = value.HasValue ? new PressureLevel(value.Value, QCMeasureUnits) : null; }
        }

        /// <summary>
        /// The average temperature, in QCMeasureUnits (F or C).
        /// </summary>
        public double? QCAverageTemperatureValue
        {
            get { return QCAverageTemperature?.Measure; }
            // A value typed here under one unit keeps its number if the units are switched later.
            // It is not converted.
            set { QCAverageTemperature = value.HasValue ? new TemperatureLevel(value.Value, QCMeasureUnits) : null; }
        }
    }
}
