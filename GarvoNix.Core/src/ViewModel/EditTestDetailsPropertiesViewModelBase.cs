/*
 * Every editable field's setter goes through SetProperty, which raises PropertyChanged and, once
 * Validate has run, rechecks just that field through the shared validator. The validator keeps its
 * latest result, and HasErrors and GetErrors only read that result. Notify wraps each validation:
 * it compares the error targets before and after, so a field whose error was cleared also gets
 * told to refresh. Changing Country also refreshes the derived state list and flags, and States
 * looks up the inner dictionary for that country in _states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using MvvmValidation;
using Spruce.BusinessLayer;
using GarvoNix.Core.ViewModel.Utils;
using GarvoNix.Core.ViewModel.Validators;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// The details of a test that the tester edits: the customer, the site and the test's times,
    /// checked by EditTestDetailsViewModelValidator. Each monitor model adds its own fields in its
    /// *EditTestSpecificViewModel. Errors are shown per field through INotifyDataErrorInfo: all
    /// fields are checked by Validate (on saving), and from then on each field when it changes.
    /// </summary>
    public abstract class EditTestDetailsPropertiesViewModelBase : ViewModelBase, INotifyDataErrorInfo
    {
        /// <summary>
        /// Country key to a dictionary of that country's states; Countries lists its keys and
        /// States returns one inner dictionary, or a new empty one when Country is null or not a
        /// key.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> _states = StatesUtil.GetStatesDictionary();
        /// <summary>
        /// Created by the field initializer, so it exists before the constructor calls InitRules;
        /// it also holds the last result that HasErrors, GetErrors and Notify read.
        /// </summary>
        private readonly EditTestDetailsViewModelValidator _validator = new EditTestDetailsViewModelValidator();

        private DeviceId _id;
        private string _customerName;
        private string _email;
        private string _phone;
        private string _fax;
        private string _address1;
        private string _address2;
        private string _city;
        private string _county;
        private string _state;
        private string _country;
        private string _postalCode;
        private string _instrumentLocation;
        private string _testPurpose;
        private string _notes;
        private DateTime? _start;
        private DateTime? _end;
        private bool? _closedHouseCondition;
        private bool? _mitigationSystemPresent;
        private string _mitigationSystemPresentEnum;
        private string _permanentVents;
        private string _severeWeatherConditions;
        private string _tagNumber;
        private string _endTesterId;
        private string _enderCertificationNumber;
        private string _miscellaneous1;
        private string _miscellaneous2;
        private string _miscellaneous3;
        private string _miscellaneous4;
        /// <summary>
        /// False until Validate first runs; while false, SetProperty checks nothing, so a new form
        /// shows no errors while the tester is still typing.
        /// </summary>
        private bool _validated;

        protected EditTestDetailsPropertiesViewModelBase()
        {
            // Rules are registered once against this instance; Validate and SetProperty only run
            // them afterwards.
            _validator.InitRules(this);
        }

        /// <summary>
        /// Raised by Notify, once for each distinct field whose errors may have changed.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// The monitor of the test.
        /// </summary>
        public virtual DeviceId Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public string CustomerName
        {
            get { return _customerName; }
            set { SetProperty(ref _customerName, value); }
        }

        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }

        public string Phone
        {
            get { return _phone; }
            set { SetProperty(ref _phone, value); }
        }

        public string Fax
        {
            get { return _fax; }
            set { SetProperty(ref _fax, value); }
        }

        public string Address1
        {
            get { return _address1; }
            set { SetProperty(ref _address1, value); }
        }

        public string Address2
        {
            get { return _address2; }
            set { SetProperty(ref _address2, value); }
        }

        public string City
        {
            get { return _city; }
            set { SetProperty(ref _city, value); }
        }

        public string County
        {
            get { return _county; }
            set { SetProperty(ref _county, value); }
        }

        public string State
        {
            get { return _state; }
            set { SetProperty(ref _state, value); }
        }

        public string Country
        {
            get { return _country; }
            set
            {
                // SetProperty returns false for an unchanged value, so the dependent properties
                // are only refreshed when the country really changes.
                if (SetProperty(ref _country, value))
                {
                    OnPropertyChanged(nameof(States));
                    OnPropertyChanged(nameof(AreStatesKnown));
                    OnPropertyChanged(nameof(IsStatesEditable));
                }
            }
        }

        public string PostalCode
        {
            get { return _postalCode; }
            set { SetProperty(ref _postalCode, value); }
        }

        public string InstrumentLocation
        {
            get { return _instrumentLocation; }
            set { SetProperty(ref _instrumentLocation, value); }
        }

        public string TestPurpose
        {
            get { return _testPurpose; }
            set { SetProperty(ref _testPurpose, value); }
        }

        public string Notes
        {
            get { return _notes; }
            set { SetProperty(ref _notes, value); }
        }

        /// <summary>
        /// The start as the tester's clock shows it.
        /// </summary>
        public DateTime? Start
        {
            get { return _start; }
            set { SetProperty(ref _start, value); }
        }

        public DateTime? End
        {
            get { return _end; }
            set { SetProperty(ref _end, value); }
        }

        public bool? ClosedHouseCondition
        {
            get { return _closedHouseCondition; }
            set { SetProperty(ref _closedHouseCondition, value); }
        }

        public bool? MitigationSystemPresent
        {
            get { return _mitigationSystemPresent; }
            set { SetProperty(ref _mitigationSystemPresent, value); }
        }

        public string MitigationSystemPresentEnum
        {
            get { return _mitigationSystemPresentEnum; }
            set { SetProperty(ref _mitigationSystemPresentEnum, value); }
        }

        public string PermanentVents
        {
            get { return _permanentVents; }
            set { SetProperty(ref _permanentVents, value); }
        }

        public string SevereWeatherConditions
        {
            get { return _severeWeatherConditions; }
            set { SetProperty(ref _severeWeatherConditions, value); }
        }

        public string TagNumber
        {
            get { return _tagNumber; }
            set { SetProperty(ref _tagNumber, value); }
        }

        public string EndTesterId
        {
            get { return _endTesterId; }
            set { SetProperty(ref _endTesterId, value); }
        }

        public string EnderCertificationNumber
        {
            get { return _enderCertificationNumber; }
            set { SetProperty(ref _enderCertificationNumber, value); }
        }

        public string Miscellaneous1
        {
            get { return _miscellaneous1; }
            set { SetProperty(ref _miscellaneous1, value); }
        }

        public string Miscellaneous2
        {
            get { return _miscellaneous2; }
            set { SetProperty(ref _miscellaneous2, value); }
        }

        public string Miscellaneous3
        {
            get { return _miscellaneous3; }
            set { SetProperty(ref _miscellaneous3, value); }
        }

        public string Miscellaneous4
        {
            get { return _miscellaneous4; }
            set { SetProperty(ref _miscellaneous4, value); }
        }

        public IEnumerable<string> Countries => _states.Keys;

        /// <summary>
        /// The states of the chosen country, code to name.
        /// </summary>
        public Dictionary<string, string> States => Country != null && _states.ContainsKey(Country) ? _states[Country] : new Dictionary<string, string>();

        /// <summary>
        /// True when no country is chosen or when it is any country other than
        /// StatesUtil.OtherCountry; IsStatesEditable is its inverse, so only OtherCountry makes the
        /// state editable.
        /// </summary>
        public bool AreStatesKnown => Country == null || !Country.Equals(StatesUtil.OtherCountry);

        public bool IsStatesEditable => !AreStatesKnown;

        /// <summary>
        /// Checks every field; each field's errors are shown on it.
        /// </summary>
        public ValidationResult Validate()
        {
            // Set before the check, so that from now on every setter rechecks its own field even
            // if this validation fails.
            _validated = true;
            return Notify(() => _validator.ValidateAll());
        }

        /// <summary>
        /// Reads the stored result without running any rule, so it only changes after Validate or a
        /// later SetProperty check.
        /// </summary>
        public bool HasErrors => !_validator.GetResult().IsValid;

        public IEnumerable GetErrors(string propertyName)
        {
            // A null or empty name asks for the whole result, as INotifyDataErrorInfo uses it for
            // errors not tied to a field; otherwise only that property's errors. Only the error
            // texts are returned.
            var result = string.IsNullOrEmpty(propertyName) ? _validator.GetResult() : _validator.GetResult(propertyName);
            return result.ErrorList.Select(e => e.ErrorText);
        }

        /// <summary>
        /// Sets the field, tells the page, and checks the field once the fields have been validated.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // An equal value returns false with no event and no check; setting City to the same
            // text twice notifies only once.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            if (_validated)
            {
                // Only the changed field's rules run here, but Notify still tells every field that
                // had or now has an error.
                Notify(() => _validator.Validate(propertyName));
            }

            return true;
        }

        // the errors of a rule about two fields change on both
        private ValidationResult Notify(Func<ValidationResult> validate)
        {
            // Materialized with ToList so the targets are taken before validate replaces the
            // validator's result.
            var before = _validator.GetResult().ErrorList.Select(e => e.Target).ToList();
            var result = validate();
            var after = _validator.GetResult().ErrorList.Select(e => e.Target);
            // Example: a rule on Start and End gives errors on both; after End is corrected,
            // before holds Start and End and after holds none, so both fields get ErrorsChanged.
            // Distinct sends one event per field even when it is in both lists.
            foreach (var target in before.Concat(after).Distinct().ToList())
            {
                // A target that is not a string becomes null, which INotifyDataErrorInfo takes as
                // a change to the object's overall errors.
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(target as string));
            }

            return result;
        }
    }
}
