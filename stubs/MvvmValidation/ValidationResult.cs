/*
 * Stand-in for the MvvmValidation package, which is not served: what a validation found, error by
 * error, each with the target (property name) it is about.
 */
using System.Collections.Generic;
using System.Linq;

namespace MvvmValidation
{
    public class ValidationError
    {
        public ValidationError(string errorText, object target)
        {
            ErrorText = errorText;
            Target = target;
        }

        public string ErrorText { get; }

        public object Target { get; }
    }

    public class ValidationResult
    {
        public ValidationResult(IEnumerable<ValidationError> errors)
        {
            ErrorList = errors.ToList();
        }

        public bool IsValid => ErrorList.Count == 0;

        public IList<ValidationError> ErrorList { get; }

        public override string ToString()
        {
            return string.Join("\n", ErrorList.Select(e => e.ErrorText).Distinct());
        }
    }
}
