/*
 * Attribute check for POU signatures that combines a rule on whether a value may be given with a
 * list of allowed POU kinds. A value that breaks the ValueRequired rule fails first. Otherwise the
 * signature's POUType must be in the allowed list, and the error names every allowed kind by its
 * display name.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Diagnostics;
using System.Linq;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel.Attributes
{
    class SignatureAttribute : CheckedAttribute
    {
        private readonly ValueRequired _ValueRequired;
        private readonly Operator[] _allowedTypes;

        public SignatureAttribute(string stName, string stDescription, ValueRequired valueRequired,
            Operator[] allowedTypes, Version version = null)
            : base(stName, stDescription, AttributeScope.PouSignature, version)
        {
            _ValueRequired = valueRequired;
            _allowedTypes = allowedTypes;
        }

        public override bool CheckValue(string value, AttributeScope scope, ISignature signature, IVariable variable, out string error)
        {
            // Because of the when guards, Yes with a value or No without one falls through to
            // default, so the kind check runs for every setting once the value rule holds.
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
                    Trace.Assert(signature != null);
                    // The scope must also be PouSignature, even though the constructor already
                    // fixes that scope for this attribute.
                    if (scope == AttributeScope.PouSignature && _allowedTypes.Contains(signature.POUType))
                    {
                        error = null;
                        return true;
                    }

                    var displayNames = new string[_allowedTypes.Length];
                    for (var i = 0; i < _allowedTypes.Length; i++)
                    {
                        // FB and PRG get localized names, and continue skips the ToString fallback
                        // below. Example: allowed kinds FB and PRG yield their two localized names
                        // joined by ColumnSeperator.
                        switch (_allowedTypes[i])
                        {
                            case Operator.FB:
                                displayNames[i] = Strings.Type_FunctionBlocksFB;
                                continue;
                            case Operator.PRG:
                                displayNames[i] = Strings.Type_ProgramsPRG;
                                continue;
                        }
                        displayNames[i] = _allowedTypes[i].ToString();
                    }

                    error = string.Format(Strings.Error_TheAttribute0IsOnlyAllowedFor1, Name,
                        string.Join(Strings.ColumnSeperator, displayNames));
                    return false;
                }
            }
        }
    }
}
