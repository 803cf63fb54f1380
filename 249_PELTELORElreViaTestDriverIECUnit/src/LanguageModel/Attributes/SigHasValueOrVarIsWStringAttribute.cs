/*
 * Attribute check whose rule depends on the scope. On a variable, the variable must be a WSTRING;
 * on a POU signature, a value must be given. Any other scope is rejected outright.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel.Attributes
{
    class SigHasValueOrVarIsWStringAttribute : CheckedAttribute
    {
        public SigHasValueOrVarIsWStringAttribute(string stName, string stDescription,
            AttributeScope scope = AttributeScope.Variable, Version version = null)
            : base(stName, stDescription, scope, version)
        {
        }

        public override bool CheckValue(string value, AttributeScope scope,
            ISignature signature, IVariable variable, out string error)
        {
            switch (scope)
            {
                case AttributeScope.Variable:
                {
                    // A null variable passes, because the type can only be checked when a variable
                    // is supplied; the value is ignored in this scope.
                    if (variable != null && variable.Type.Class != TypeClass.WString)
                    {
                        error = string.Format(Strings.Error_TheVariableWithTheAttribute0MustBeAWSTRING, Name);
                        return false;
                    }

                    break;
                }

                case AttributeScope.PouSignature:
                {
                    // Likewise, a null signature skips the value check and passes.
                    if (signature != null && string.IsNullOrEmpty(value))
                    {
                        error = string.Format(Strings.Error_TheAttribute0RequiresAValue, Name);
                        return false;
                    }

                    break;
                }

                default:
                {
                    // Example: an attribute checked with a scope other than Variable or
                    // PouSignature fails here whatever its value.
                    error = string.Format(Strings.Error_TheAttribute0IsNotAvailableForTheScope1, Name, scope.ToString());
                    return false;
                }
            }

            error = null;
            return true;
        }
    }
}
