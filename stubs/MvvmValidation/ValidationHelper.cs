/*
 * Stand-in for the MvvmValidation package, which is not served: keeps rules by the targets
 * (property names) they are about, runs them all or those of one target, and remembers each
 * target's errors from its latest run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmValidation
{
    public class ValidationHelper
    {
        private readonly List<Rule> _rules = new List<Rule>();
        private readonly Dictionary<object, List<ValidationError>> _errorsByTarget = new Dictionary<object, List<ValidationError>>();
        private readonly ValidationSettings _settings;

        public ValidationHelper() : this(new ValidationSettings())
        {
        }

        public ValidationHelper(ValidationSettings settings)
        {
            _settings = settings ?? new ValidationSettings();
        }

        public void AddRule(string targetName, Func<RuleResult> validateDelegate)
        {
            _rules.Add(new Rule(new object[] { targetName }, validateDelegate));
        }

        /// <summary>
        /// A rule about two targets: its error is shown on both.
        /// </summary>
        public void AddRule(string target1Name, string target2Name, Func<RuleResult> validateDelegate)
        {
            _rules.Add(new Rule(new object[] { target1Name, target2Name }, validateDelegate));
        }

        public ValidationResult ValidateAll()
        {
            return Run(_rules);
        }

        /// <summary>
        /// Runs the rules about the target (and so about the other targets of those rules).
        /// </summary>
        public ValidationResult Validate(object target)
        {
            return Run(_rules.Where(r => r.Targets.Contains(target)).ToList());
        }

        /// <summary>
        /// The errors of every target as their latest runs left them.
        /// </summary>
        public ValidationResult GetResult()
        {
            return new ValidationResult(_errorsByTarget.Values.SelectMany(e => e));
        }

        public ValidationResult GetResult(object target)
        {
            List<ValidationError> errors;
            return new ValidationResult(_errorsByTarget.TryGetValue(target, out errors) ? errors : new List<ValidationError>());
        }

        private ValidationResult Run(IList<Rule> rules)
        {
            var executeOnInvalid = _settings.DefaultRuleSettings?.ExecuteOnAlreadyInvalidTarget ?? false;
            var found = rules.SelectMany(r => r.Targets).Distinct().ToDictionary(t => t, t => new List<ValidationError>());

            foreach (var rule in rules)
            {
                if (!executeOnInvalid && rule.Targets.Any(t => found[t].Count > 0))
                {
                    continue;
                }

                var result = rule.Validate();
                foreach (var target in rule.Targets)
                {
                    found[target].AddRange(result.Errors.Select(e => new ValidationError(e, target)));
                }
            }

            foreach (var pair in found)
            {
                _errorsByTarget[pair.Key] = pair.Value;
            }

            return new ValidationResult(found.Values.SelectMany(e => e));
        }

        private class Rule
        {
            public Rule(object[] targets, Func<RuleResult> validate)
            {
                Targets = targets;
                Validate = validate;
            }

            public object[] Targets { get; }

            public Func<RuleResult> Validate { get; }
        }
    }
}
