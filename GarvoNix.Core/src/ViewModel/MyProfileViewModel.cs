/*
 * Backs the operator's profile editing screen, keeping a server-side OperatorProfile, this view
 * model's bindable properties and the locally stored user settings in step. Each activation loads
 * the profile from the website API, copies any changed name, company, unit or time zone into the
 * user settings, and then maps the profile onto the properties through AutoMapper. Saving maps the
 * properties back onto the same profile, uploads it, mirrors the saved values into the user
 * settings and broadcasts a ProfileChanged message. The signature commands hold a BitmapSource
 * loaded from an image file chosen by the user, and the Country value selects which state list the
 * view shows.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Input;
using AutoMapper;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Views;
using Spruce.BusinessLayer.Interfaces;
using Spruce.BusinessLayer.Model.Profile;
using Spruce.BusinessLayer.WebsiteApi;
using GarvoNix.Core.Messages;
using GarvoNix.Core.Properties;
using GarvoNix.Core.ViewModel.Utils;
using Image = System.Drawing.Image;
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using INavigationService = Spruce.BusinessLayer.Interfaces.INavigationService;

namespace GarvoNix.Core.ViewModel
{
    public class MyProfileViewModel : ViewModelBase, INavigable
    {
        /// <summary>
        /// Largest signature image accepted, in bytes (2 × 1024 × 1024, so 2 MiB); a 3,000,000-byte
        /// file is refused before it is opened.
        /// </summary>
        private const int MaxSignatureFileSize = 2097152;
        private readonly IWebsiteApi _websiteApi;
        private readonly IUserSettings _userSettings;

        private int _selectedUnitOfMeasureIndex;
        public int SelectedUnitOfMeasureIndex
        {
            get { return _selectedUnitOfMeasureIndex; }
            set
            {
                if (value == _selectedUnitOfMeasureIndex) return;
                _selectedUnitOfMeasureIndex = value;
                OnPropertyChanged();
            }
        }

        private string _firstName;
        private string _lastName;
        private string _phone;
        private string _email;
        private string _fax;
        private string _address1;
        private string _address2;
        private string _city;
        private string _state;
        private string _postalCode;
        private string _county;
        private string _country;
        private string _licenseNumber1;
        private string _licenseNumber2;
        private string _licenseNumber3;
        private string _licenseNumber4;
        private string _licenseNumber5;
        private string _stateCertification;

        private ICommand _uploadSignatureCommand;
        private readonly IFileSelector _fileSelector;

        private string _signaturePhoto;
        private BitmapSource _bitmapSource;
        private ICommand _clearSignatureCommand;
        /// <summary>
        /// Country key to that country's inner string dictionary; Countries exposes the outer keys
        /// and States picks one inner dictionary.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> _states = StatesUtil.GetStatesDictionary();
        /// <summary>
        /// The single profile instance shared by loading and saving: FillFromApi replaces it, and
        /// both mapping directions and the save call read or write this same object.
        /// </summary>
        private OperatorProfile _profile;
        private ICommand _saveProfileCommand;
        private string _companyName;

        private IDialogService _dialogService;
        private string _timeZoneId;
        private IEnumerable<SpruceTimeZone> _timeZones;
        private INavigationService _navigationService;

        public MyProfileViewModel(IWebsiteApi websiteApi, IUserSettings userSettings, IFileSelector fileSelector, IDialogService dialogService, INavigationService navigationService)
        {
            _websiteApi = websiteApi;
            _userSettings = userSettings;
            _fileSelector = fileSelector;
            _dialogService = dialogService;
            _navigationService = navigationService;
            // Set before any profile is loaded, so the view starts with index 1 selected.
            SelectedUnitOfMeasureIndex = 1;

            // In the designer no API is reachable, so sample data fills the bindings instead of an
            // activation load.
            if (IsInDesignModeStatic)
            {
                _profile = new OperatorProfile
                {
                    CompanyName = "Radon Inspection Company",
                    Address1 = "16 Radon Dr.",
                    Address2 = "second line",
                    City = "Radonville",
                    Country = "US",
                    County = "Sunnyvale",
                    FirstName = "Jane",
                    LastName = "Doe",
                    Email = "hello@example.com",
                    Phone = "(201) 555-55-55",
                    Fax = "(201) 555-55-52",
                    PostalCode = "43123",
                    State = "NY",
                    LicenseNumber1 = "ADC-223-324-18",
                    StateCertification = "NY-0929-239-1"
                };
                FillFromProfile();
            }
        }

        /// <summary>
        /// Runs on every navigation to this view, so the screen is refetched each time rather than
        /// showing edits left from an earlier visit.
        /// </summary>
        public void OnActivate(object param)
        {
            FillFromApi();
        }

        public void OnDeactivate(object param)
        {
        }

        public string NavigableName
        {
            get { return Resources.MyProfile; }
        }

        /// <summary>
        /// Copies the profile onto this instance's properties; each setter raises its own change
        /// notification, so the bound view refreshes field by field.
        /// </summary>
        private async void FillFromProfile()
        {
            Mapper.Instance.Map(_profile, this);
        }

        /// <summary>
        /// Writes the edited properties back into _profile; the save command calls this first so
        /// the upload carries the current input.
        /// </summary>
        private void FillFromViewModel()
        {
            Mapper.Instance.Map(this, _profile);
        }

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (value == _firstName) return;
                _firstName = value;
                OnPropertyChanged();
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                if (value == _lastName) return;
                _lastName = value;
                OnPropertyChanged();
            }
        }

        public string Phone
        {
            get { return _phone; }
            set
            {
                if (value == _phone) return;
                _phone = value;
                OnPropertyChanged();
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                if (value == _email) return;
                _email = value;
                OnPropertyChanged();

            }
        }

        public string Fax
        {
            get { return _fax; }
            set
            {
                if (value == _fax) return;
                _fax = value;
                OnPropertyChanged();

            }
        }

        public string Address1
        {
            get { return _address1; }
            set
            {
                if (value == _address1) return;
                _address1 = value;
                OnPropertyChanged();

            }
        }

        public string Address2
        {
            get { return _address2; }
            set
            {
                if (value == _address2) return;
                _address2 = value;
                OnPropertyChanged();

            }
        }

        public string City
        {
            get { return _city; }
            set
            {
                if (value == _city) return;
                _city = value;
                OnPropertyChanged();

            }
        }

        public string State
        {
            get { return _state; }
            set
            {
                if (value == _state) return;
                _state = value;
                OnPropertyChanged();

            }
        }

        public string PostalCode
        {
            get { return _postalCode; }
            set
            {
                if (value == _postalCode) return;
                _postalCode = value;
                OnPropertyChanged();

            }
        }

        public string County
        {
            get { return _county; }
            set
            {
                if (value == _county) return;
                _county = value;
                OnPropertyChanged();

            }
        }

        public string Country
        {
            get { return _country; }
            set
            {
                if (value == _country) return;
                _country = value;
                // States, AreStatesKnown and IsStatesEditable are computed from Country and have
                // no setters of their own, so their notifications are raised here or the view
                // would keep showing the old country's state list.
                OnPropertyChanged("Country");
                OnPropertyChanged("Country");
                OnPropertyChanged("States");
                OnPropertyChanged("AreStatesKnown");
                OnPropertyChanged("IsStatesEditable");

            }
        }

        public string LicenseNumber1
        {
            get { return _licenseNumber1; }
            set
            {
                if (value == _licenseNumber1) return;
                _licenseNumber1 = value;
                OnPropertyChanged();

            }
        }

        public string LicenseNumber2
        {
            get { return _licenseNumber2; }
            set
            {
                if (value == _licenseNumber2) return;
                _licenseNumber2 = value;
                OnPropertyChanged();

            }
        }

        public string LicenseNumber3
        {
            get { return _licenseNumber3; }
            set
            {
                if (value == _licenseNumber3) return;
                _licenseNumber3 = value;
                OnPropertyChanged();

            }
        }

        public string LicenseNumber4
        {
            get { return _licenseNumber4; }
            set
            {
                if (value == _licenseNumber4) return;
                _licenseNumber4 = value;
                OnPropertyChanged();

            }
        }

        public string LicenseNumber5
        {
            get { return _licenseNumber5; }
            set
            {
                if (value == _licenseNumber5) return;
                _licenseNumber5 = value;
                OnPropertyChanged();

            }
        }

        public string StateCertification
        {
            get { return _stateCertification; }
            set
            {
                if (value == _stateCertification) return;
                _stateCertification = value;
                OnPropertyChanged();

            }
        }
        
        
        public BitmapSource SignaturePhotoBitmap
        {
            get
            {
                return _bitmapSource;
            }
            set
            {
                if (value == _bitmapSource) return;
                _bitmapSource = value;
                // IsSignaturePresent is derived from this property, so it is notified alongside
                // it.
                OnPropertyChanged("SignaturePhotoBitmap");
                OnPropertyChanged("IsSignaturePresent");

            }
        }

        public ICommand UploadSignatureCommand
        {
            get
            {
                // Created once and cached so the view keeps one command instance; it can run only
                // while no signature is loaded, so a signature has to be cleared before another is
                // chosen.
                return _uploadSignatureCommand ?? (_uploadSignatureCommand = new RelayCommand(o =>
                {
                    var filepath = _fileSelector.SelectImage();
                    // A null path means the picker was cancelled, and nothing changes.
                    if (filepath == null) return;

                    var info = new FileInfo(filepath);
                    var fileSize = info.Length;
                    if (fileSize > MaxSignatureFileSize)
                    {
                        _dialogService.ShowError(Resources.MaxFileSize, "Error", "Errro", null);
                        return;
                    }

                    // Image.FromFile keeps the file locked until the image is disposed; the using
                    // block releases it once the BitmapSource has been built. The true argument
                    // applies any colour management embedded in the file.
                    using (var image = (Bitmap) Image.FromFile(filepath, true))
                    {
                        SignaturePhotoBitmap = BitmapConversion.BitmapToBitmapSource(image);
                    }

                }, o => SignaturePhotoBitmap == null));
            }
        }

        public bool IsSignaturePresent
        {
            get { return SignaturePhotoBitmap != null; }
        }

        public ICommand ClearSignatureCommand
        {
            get
            {
                // The reverse of the upload command's condition: enabled only while a signature is
                // loaded, so exactly one of the two commands is available at any time.
                return _clearSignatureCommand ?? (_clearSignatureCommand = new RelayCommand(o =>
                {
                    SignaturePhotoBitmap = null;
                }, 
                o => SignaturePhotoBitmap != null));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(o => _navigationService.Back());
            }
        }

        public ICommand SaveProfileCommand
        {
            get
            {
                // Order matters: the properties are mapped into _profile before the upload, the
                // settings and message follow only after the API reports success, and ResetChanges
                // comes last so a failed save keeps the profile's pending changes.
                return _saveProfileCommand ?? (_saveProfileCommand = AsyncCommand.Create(async token =>
                {
                    FillFromViewModel();
                    try
                    {
                        bool result = await _websiteApi.UpdateMyProfileAsync(_userSettings.SessionToken, _profile);
                        // A false result leaves the user settings untouched and no ProfileChanged
                        // message is sent.
                        if (!result)
                        {
                            await _dialogService.ShowMessage("My profile has not been updated.", "Error");
                            return;
                        }
                        _userSettings.TesterFirstName = _profile.FirstName;
                        _userSettings.TesterLastName = _profile.LastName;
                        _userSettings.CompanyName = _profile.CompanyName;
                        _userSettings.UnitOfMeasarue = _profile.UnitOfMeasure;
                        _userSettings.TimeZoneId = _profile.TimeZoneId;
                        // Looks up the abbreviation in the list cached by FillFromApi; when no
                        // entry has the saved id, FirstOrDefault returns null and the stored
                        // abbreviation becomes null.
                        var timeZone = _timeZones.FirstOrDefault(t => t.Id.Equals(_profile.TimeZoneId));
                        _userSettings.TimeZoneAbbr = timeZone?.Abbr;

                        var message = new ProfileChanged
                        {
                            UserSettings = _userSettings
                        };
                        // Other listeners receive the updated settings through the MVVM Light
                        // default messenger instead of through a direct reference to this view
                        // model.
                        Messenger.Default.Send(new NotificationMessage<ProfileChanged>(message, "Profile has been changed"));
                        
                        _profile.ResetChanges();
                        await _dialogService.ShowMessage("My profile has been updated.", "Information");
                    }
                    catch (Exception ex)
                    {
                        // The helper decides whether the error is shown and whether a report is
                        // wanted; a report is sent only when it returns true.
                        bool isReportNeed = await ExceptionHandlerHelper.ShowExceptionDialogIfNeed(this,_dialogService, ex);
                        if (isReportNeed) ExceptionHandlerHelper.SendReportAboutException(this, ex);
                    }
                }));
            }
        }

        /// <summary>
        /// Runs as async void from OnActivate, so nothing awaits it. The outer catch stops any
        /// exception from the error handling or the final mapping from escaping, since an unhandled
        /// exception here would have no caller to receive it.
        /// </summary>
        private async void FillFromApi()
        {
            
            try
            {
                try
                {
                    _profile = await _websiteApi.GetMyProfileAsync(_userSettings.SessionToken);
                    // Clears change tracking straight after the fetch so freshly loaded values are
                    // not counted as user edits.
                    _profile.ResetChanges();

                    // Time zones are fetched only on the first activation and reused afterwards;
                    // they must be in place before UpdateUserSettingIfNeed, which looks up an
                    // abbreviation in them.
                    TimeZones = TimeZones ?? await _websiteApi.SearchTimeZones();
                    UpdateUserSettingIfNeed();
                }
                catch (Exception ex)
                {
                    bool isReportNeed = await ExceptionHandlerHelper.ShowExceptionDialogIfNeed(this,_dialogService, ex);
                    if (isReportNeed) ExceptionHandlerHelper.SendReportAboutException(this, ex);
                }
                // Runs whether or not the fetch succeeded, so the properties always reflect
                // whatever _profile holds at this point.
                FillFromProfile();

            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Brings the locally stored settings in line with the server profile and sends at most one
        /// ProfileChanged message, however many values differ. For example, if only the last name
        /// differs, one setting is written and one message is sent; if nothing differs, no message
        /// is sent. Static Equals treats two nulls as equal, so a missing value on both sides
        /// counts as unchanged.
        /// </summary>
        private void UpdateUserSettingIfNeed()
        {
            bool isNeedMessage = false;
            if (!Equals(_userSettings.TesterFirstName, _profile.FirstName))
            {
                _userSettings.TesterFirstName = _profile.FirstName;
                isNeedMessage = true;
            }
            if (!Equals(_userSettings.TesterLastName, _profile.LastName))
            {
                _userSettings.TesterLastName = _profile.LastName;
                isNeedMessage = true;
            }
            if (!Equals(_userSettings.CompanyName, _profile.CompanyName))
            {
                _userSettings.CompanyName = _profile.CompanyName;
                isNeedMessage = true;
            }
            if (_userSettings.UnitOfMeasarue != _profile.UnitOfMeasure)
            {
                _userSettings.UnitOfMeasarue = _profile.UnitOfMeasure;
                isNeedMessage = true;
            }
            if (!Equals(_userSettings.TimeZoneId, _profile.TimeZoneId))
            {
                _userSettings.TimeZoneId = _profile.TimeZoneId;
                // The abbreviation is refreshed only when the time zone id itself changed; an
                // unchanged id keeps the stored abbreviation.
                var timeZone = _timeZones.FirstOrDefault(t => t.Id.Equals(_profile.TimeZoneId));
                _userSettings.TimeZoneAbbr = timeZone?.Abbr;
                isNeedMessage = true;
            }
            if (isNeedMessage)
            {
                var message = new ProfileChanged
                {
                    UserSettings = _userSettings
                };
                Messenger.Default.Send(new NotificationMessage<ProfileChanged>(message, "Profile has been changed"));
            }
        }

        public string CompanyName
        {
            get { return _companyName; }
            set
            {
                if (value == _companyName) return;
                _companyName = value;
                OnPropertyChanged();

            }
        }

        public string TimeZoneId
        {
            get { return _timeZoneId; }
            set
            {
                if (value == _timeZoneId) return;
                _timeZoneId = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable<SpruceTimeZone> TimeZones
        {
            get { return _timeZones; }
            set
            {
                if (value == _timeZones) return;
                _timeZones = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// A null Country counts as known, and only the exact, case-sensitive value "Other" makes
        /// the state field editable.
        /// </summary>
        public virtual bool AreStatesKnown => Country == null || !Country.Equals("Other");

        public bool IsStatesEditable => !AreStatesKnown;

        #region StatesHack
        public virtual IEnumerable<string> Countries => _states.Keys;

        /// <summary>
        /// A new empty dictionary is returned on each read when Country is null or not a key, so a
        /// country without a state list gives the view nothing to choose from rather than an error.
        /// For example, "US" returns _states["US"] if that key exists, and any unknown country
        /// returns an empty dictionary.
        /// </summary>
        public virtual Dictionary<string, string> States => Country != null && _states.ContainsKey(Country) ? _states[Country] : new Dictionary<string, string>();
        #endregion


    }
}
