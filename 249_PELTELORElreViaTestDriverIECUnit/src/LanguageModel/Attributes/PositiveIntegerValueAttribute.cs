/*
 * Attribute check that accepts only a value that parses as an int greater than zero. In every
 * other case it reports a localized message naming the attribute.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel.Attributes
{
    class PositiveIntegerValueAttribute : CheckedAttribute
    {
        public PositiveIntegerValueAttribute(string stName, string stDescription,
            AttributeScope scope = AttributeScope.Variable, Version version = null)
            : base(stName, stDescription, scope, version)
        {
        }

        public override bool CheckValue(string value, AttributeScope scope, ISignature signature, IVariable variable, out string error)
        {
            if (string.IsNullOrEmpty(value))
            {
                error = string.Format(Strings.Error_TheAttribute0RequiresAnIntegerValue, Name);
                return false;
            }

            // int.TryParse also fails on overflow, so "3000000000" gets this not-an-integer
            // message rather than the range message.
            if (!int.TryParse(value, out int intValue))
            {
                error = string.Format(Strings.Error_TheAttribute0RequiresAnIntegerValueButTheCurrentValue, Name, value);
                return false;
            }

            // Example: "0" or "-4" parse but stop here, while "12" passes all three checks and
            // clears the error.
            if (intValue <= 0)
            {
                error = string.Format(Strings.Error_TheIntegerValue1OfAttribute0MustBeGreaterThanZero, Name, intValue);
                return false;
            }

            error = null;
            return true;
        }
    }
}
