/*
 * Attribute check that passes any non-empty value, whatever the scope, signature or variable, and
 * fails with a localized message on null or empty.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel.Attributes
{
    class RequiresValueAttribute : CheckedAttribute
    {
        public RequiresValueAttribute(string stName, string stDescription,
            AttributeScope scope = AttributeScope.Variable, Version version = null)
            : base(stName, stDescription, scope, version)
        {
        }

        public override bool CheckValue(string value, AttributeScope scope, ISignature signature, IVariable variable, out string error)
        {
            if (string.IsNullOrEmpty(value))
            {
                error = string.Format(Strings.Error_TheAttribute0RequiresAValue, Name);
                return false;
            }

            // The content is not inspected, so even " " counts as a value.
            error = null;
            return true;
        }
    }
}
