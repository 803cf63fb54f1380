using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel.Attributes
{
    /// <summary>
    /// A checked attribute that may be assigned to a variable .
    /// </summary>
    class VariableAttribute : CheckedAttribute
    {
        /// <summary>
        /// Yes, No or Optional; this decides whether the value content is checked before the type
        /// check.
        /// </summary>
        private readonly ValueRequired _ValueRequired;
        /// <summary>
        /// When null, any variable type is accepted.
        /// </summary>
        private readonly TypeClass[] _allowedTypes;

        public static readonly TypeClass[] Integer = { TypeClass.SInt, TypeClass.Int, TypeClass.DInt };
        public static readonly TypeClass[] Text = { TypeClass.String, TypeClass.WString };

        /// <summary>
        /// Creates an instance of <see cref="VariableAttribute"/>
        /// </summary>
        /// <param name="stName">The name.</param>
        /// <param name="stDescription">The description.</param>
        /// <param name="valueRequired">If yes, the check will fail if no value is assigned to the pragma.
        /// If no, the check will fail if any value is assigned to the pragma.
        /// If option, the check will not take the value into account.</param>
        /// <param name="allowedTypes">Types that are allowed for the variable</param>
        /// <param name="version">The version.</param>
        public VariableAttribute(string stName, string stDescription, ValueRequired valueRequired,
            TypeClass[] allowedTypes, Version version = null)
            : base(stName, stDescription, AttributeScope.Variable, version)
        {
            _ValueRequired = valueRequired;
            _allowedTypes = allowedTypes;
        }

        /// <summary> Can be used to specify an instance that allows a single type Constructor </summary>
        public VariableAttribute(string stName, string stDescription, ValueRequired valueRequired,
            TypeClass allowedType, Version version = null) : this(stName, stDescription, valueRequired,
            new[] { allowedType }, version)
        {
        }

        /// <summary> Can be used to specify an instance that allows all types </summary>
        public VariableAttribute(string stName, string stDescription, ValueRequired valueRequired,
            Version version = null) : this(stName, stDescription, valueRequired, (TypeClass[])null, version)
        {
        }

        /// <summary>
        /// Checks if the attribute has a valid value.
        /// </summary>
        /// <param name="value">The value the attribute has.</param>
        /// <param name="scope"><see cref="AttributeScope"/> of the attribute.</param>
        /// <param name="signature"><see cref="ISignature"/> the attribute is used at.</param>
        /// <param name="variable"><see cref="IVariable"/> the attribute is used at.</param>
        /// <param name="error">Contains the detailed error/warning message if the check fails.</param>
        /// <returns>True, if the value is valid for this attribute, else false.</returns>
        public override bool CheckValue(string value, AttributeScope scope, ISignature signature, IVariable variable, out string error)
        {
            // Missing or extra values are rejected first. Every remaining case then reaches the
            // scope and type checks below.
            switch (_ValueRequired)
            {
                case ValueRequired.Yes when string.IsNullOrEmpty(value):
                {
                    error = string.Format(Strings.Error_TheAttribute0RequiresAValue, Name);
                    return false;
                }

                case ValueRequired.No when !string.IsNullOrEmpty(value):
                {
                    error = string.Format(Strings.Error_TheAttribute0DoesNotRequireAValue, Name);
                    return false;
                }

                case ValueRequired.Optional:
                default:
                {
                    // The value check runs before the scope check, so a value error is reported
                    // even outside a variable scope.
                    if (scope != AttributeScope.Variable)
                    {
                        error = string.Format(Strings.Error_TheAttribute0IsOnlyAllowedForVariables, Name);
                        return false;
                    }

                    Trace.Assert(variable != null);
                    bool allowed = false;
                    // A linear search, which is enough for the short lists in use; for example,
                    // Integer holds three entries.
                    if (_allowedTypes != null)
                    {
                        TypeClass typeClass = variable.Type.Class;
                        foreach (TypeClass allowedType in _allowedTypes)
                        {
                            if (typeClass == allowedType)
                            {
                                allowed = true;
                                break;
                            }
                        }

                        if (!allowed)
                        {
                            // The message lists the enum names joined by ", ", for example
                            // "String, WString" for Text.
                            error = string.Format(Strings.Error_TheVariableWithTheAttribute0MustBeOneOfTheFollowing,
                                Name, string.Join(", ", _allowedTypes));
                            return false;
                        }
                    }

                    error = null;
                    return true;
                }
            }
        }
    }
}
