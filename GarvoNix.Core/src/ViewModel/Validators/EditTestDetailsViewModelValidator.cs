/*
 * Declares validation rules for the edit-test-details form. Customer name, first address line and
 * email are required, start must precede end unless the test is active, the phone is checked
 * against a pattern only when given, the email format is checked, and most text fields have a
 * maximum length via ValidationUtils. Rules read the view model through closures, so InitRules
 * must be given the instance being checked, and later property changes are seen whenever
 * validation runs.
 */
using MvvmValidation;
using GarvoNix.Core.Validation;

namespace GarvoNix.Core.ViewModel.Validators
{
    public class EditTestDetailsViewModelValidator: ValidationHelper
    {
        /// <summary>
        /// ExecuteOnAlreadyInvalidTarget lets a property's later rules still run after an earlier
        /// rule for it failed. For example, an empty email reports both the required error and the
        /// format error.
        /// </summary>
        public EditTestDetailsViewModelValidator() : base(new ValidationSettings()
        {
            DefaultRuleSettings = new ValidationRuleSettings()
            {
                ExecuteOnAlreadyInvalidTarget = true,
            }
        })
        {
        }

        /// <summary>
        /// Nothing here removes earlier rules before adding these ones.
        /// </summary>
        public void InitRules(EditTestDetailsPropertiesViewModelBase editVM)
        {
            AddRule(nameof(editVM.CustomerName), () => RuleResult.Assert(!string.IsNullOrWhiteSpace(editVM.CustomerName), "This field should not be empty"));
            AddRule(nameof(editVM.Address1), () => RuleResult.Assert(!string.IsNullOrWhiteSpace(editVM.Address1), "This field should not be empty"));
            AddRule(nameof(editVM.Email), () => RuleResult.Assert(!string.IsNullOrWhiteSpace(editVM.Email), "This field should not be empty"));
            // Registered against both Start and End so the error attaches to either field; an
            // active test skips the check, and an empty date passes through StartIsBeforeEnd.
            AddRule(nameof(editVM.Start), nameof(editVM.End), () => RuleResult.Assert(editVM.Id.IsActive || ValidationUtils.StartIsBeforeEnd(editVM.Start, editVM.End), "Start date must be prior to end date"));
            // A null or empty phone is accepted; only a non-empty value must match 6 to 20 digits,
            // spaces, dashes, parentheses or slashes after an optional plus.
            AddRule(nameof(editVM.Phone), () => RuleResult.Assert(string.IsNullOrEmpty(editVM.Phone) || ValidationUtils.IsValidPhone(editVM.Phone), "Invalid phone number"));

            // Each length rule looks up its own property name in the resource map, so a new field
            // needs a matching key there or it gets the default limit of 100.
            AddRule(nameof(editVM.CustomerName), () => RuleResult.Assert(ValidationUtils.ValidateLength(nameof(editVM.CustomerName), editVM.CustomerName), "This field is too long"));
            AddRule(nameof(editVM.Address1), () => RuleResult.Assert(ValidationUtils.ValidateLength(nameof(editVM.Address1), editVM.Address1), "This field is too long"));
            AddRule(nameof(editVM.Address2), () => RuleResult.Assert(ValidationUtils.ValidateLength(nameof(editVM.Address2), editVM.Address2), "This field is too long"));
            // The blank check comes first, so a null email fails here and never reaches
            // Regex.IsMatch, which throws on null.
            AddRule(nameof(editVM.Email), () => RuleResult.Assert(!string.IsNullOrWhiteSpace(editVM.Email) && ValidationUtils.IsValidEmail(editVM.Email), "Invalid email"));
            AddRule(nameof(editVM.City), () => RuleResult.Assert(ValidationUtils.ValidateLength(nameof(editVM.City), editVM.City), "This field is too long"));
            AddRule(nameof(editVM.County), () => RuleResult.Assert(ValidationUtils.ValidateLength(nameof(editVM.County), editVM.County), "This field is too long"));
            AddRule(nameof(editVM.PostalCode), () => RuleResult.Assert(ValidationUtils.ValidateLength(nameof(editVM.PostalCode), editVM.PostalCode), "This field is too long"));
            AddRule(nameof(editVM.InstrumentLocation), () => RuleResult.Assert(ValidationUtils.ValidateLength(nameof(editVM.InstrumentLocation), editVM.InstrumentLocation), "This field is too long"));
            AddRule(nameof(editVM.Miscellaneous1), () => RuleResult.Assert(ValidationUtils.ValidateLength(nameof(editVM.Miscellaneous1), editVM.Miscellaneous1), "This field is too long"));
            AddRule(nameof(editVM.Miscellaneous2), () => RuleResult.Assert(ValidationUtils.ValidateLength(nameof(editVM.Miscellaneous2), editVM.Miscellaneous2), "This field is too long"));
            AddRule(nameof(editVM.Miscellaneous3), () => RuleResult.Assert(ValidationUtils.ValidateLength(nameof(editVM.Miscellaneous3), editVM.Miscellaneous3), "This field is too long"));
            AddRule(nameof(editVM.Miscellaneous4), () => RuleResult.Assert(ValidationUtils.ValidateLength(nameof(editVM.Miscellaneous4), editVM.Miscellaneous4), "This field is too long"));
            AddRule(nameof(editVM.EndTesterId), () => RuleResult.Assert(ValidationUtils.ValidateLength(nameof(editVM.EndTesterId), editVM.EndTesterId), "This field is too long"));
            AddRule(nameof(editVM.EnderCertificationNumber), () => RuleResult.Assert(ValidationUtils.ValidateLength(nameof(editVM.EnderCertificationNumber), editVM.EnderCertificationNumber), "This field is too long"));
            AddRule(nameof(editVM.MitigationSystemPresentEnum), () => RuleResult.Assert(ValidationUtils.ValidateLength(nameof(editVM.MitigationSystemPresentEnum), editVM.MitigationSystemPresentEnum), "This field is too long"));
            AddRule(nameof(editVM.TagNumber), () => RuleResult.Assert(ValidationUtils.ValidateLength(nameof(editVM.TagNumber), editVM.TagNumber), "This field is too long"));
            AddRule(nameof(editVM.SevereWeatherConditions), () => RuleResult.Assert(ValidationUtils.ValidateLength(nameof(editVM.SevereWeatherConditions), editVM.SevereWeatherConditions), "This field is too long"));
            AddRule(nameof(editVM.PermanentVents), () => RuleResult.Assert(ValidationUtils.ValidateLength(nameof(editVM.PermanentVents), editVM.PermanentVents), "This field is too long"));
        }
    }
}
