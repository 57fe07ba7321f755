/*
 * Stand-in for the MvvmValidation package, which is not served: the outcome of one rule.
 */
using System.Collections.Generic;

namespace MvvmValidation
{
    public class RuleResult
    {
        private readonly List<string> _errors = new List<string>();

        public bool IsValid => _errors.Count == 0;

        public IEnumerable<string> Errors => _errors;

        public static RuleResult Valid()
        {
            return new RuleResult();
        }

        public static RuleResult Invalid(string error)
        {
            var result = new RuleResult();
            result._errors.Add(error);
            return result;
        }

        /// <summary>
        /// Valid when the condition holds, otherwise invalid with the given error.
        /// </summary>
        public static RuleResult Assert(bool condition, string errorMessage)
        {
            return condition ? Valid() : Invalid(errorMessage);
        }
    }
}
