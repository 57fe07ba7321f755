/*
 * Stand-in for the MvvmValidation package, which is not served: the settings a validation helper
 * is created with.
 */
namespace MvvmValidation
{
    public class ValidationSettings
    {
        /// <summary>
        /// Applies to every rule added to the helper.
        /// </summary>
        public ValidationRuleSettings DefaultRuleSettings { get; set; }
    }

    public class ValidationRuleSettings
    {
        /// <summary>
        /// When false, a rule is skipped for a target that an earlier rule of the same validation
        /// has already found invalid, so that a target shows one error at a time.
        /// </summary>
        public bool ExecuteOnAlreadyInvalidTarget { get; set; }
    }
}
