/*
 * Static checks for form input: email and phone patterns, date ordering, and per-field maximum
 * lengths read from a JSON resource with a default of 100. It also has a text-input filter that
 * blocks any character other than digits, the culture's negative sign and its currency decimal
 * separator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Spruce.BusinessLayer.Extensions;
using GarvoNix.Core.Properties;

namespace GarvoNix.Core.Validation
{
    public static class ValidationUtils
    {
        private static readonly Regex EmailRegex = new Regex(@"^[a-zA-Z0-9.!#$%&'*+/=?^_`{|}~-]+@[a-zA-Z0-9-]+(?:\.[a-zA-Z0-9-]+)*$");
        private static readonly Regex PhoneRegex = new Regex(@"^\+?[0-9 \-()\\\/]{6,20}$");
        private static readonly Regex NumberChecker;
        private const int MaxFieldLength = 100;
        private static readonly Dictionary<string, int> MaxFieldLengths = Resources.MaxFieldLengths.FromJsonNs<Dictionary<string, int>>();

        static ValidationUtils()
        {
            NumberFormatInfo numberFormatInfo = NumberFormatInfo.CurrentInfo;
            // Built once from the culture current when the class is first used, so later culture
            // changes are not picked up.
            NumberChecker = new Regex("[\\d" + Regex.Escape(numberFormatInfo.NegativeSign) + Regex.Escape(numberFormatInfo.CurrencyDecimalSeparator) + "]");
        }

        public static bool IsValidEmail(string s) => EmailRegex.IsMatch(s);

        public static bool IsValidPhone(string s) => PhoneRegex.IsMatch(s);

        public static bool StartIsBeforeEnd(DateTimeOffset? start, DateTimeOffset? end)
        {
            // Passes when either date is missing; equal dates fail because the comparison is
            // strict.
            return !(start.HasValue && end.HasValue) || start.Value.CompareTo(end.Value) < 0;
        }

        public static bool ValidateLength(string fieldName, string val)
        {
            // A null value counts as length 0, and a field with no entry in the resource map falls
            // back to the limit of 100.
            return (val?.Length ?? 0) <= MaxFieldLengths.GetOrReturnDefault(fieldName, MaxFieldLength);
        }

        public static void PreventNonDigitsOnTextInput(object sender, TextCompositionEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Text))
            {
                e.Handled = false;
            }
            else
            {
                // Setting Handled to true stops the typed text from reaching the control.
                e.Handled = !NumberChecker.IsMatch(e.Text);
            }
        }
    }
}
