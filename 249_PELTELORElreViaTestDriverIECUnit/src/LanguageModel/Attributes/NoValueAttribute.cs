/*
 * Accepts the attribute only when it has no value, and null and empty both count as none. Scope,
 * signature and variable are ignored, so the declared scope is stored but not enforced here.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

// ReSharper disable CheckNamespace
// ReSharper disable UnusedParameter.Local

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel.Attributes
{
    internal class NoValueAttribute : CheckedAttribute
    {
        public NoValueAttribute(string stName, string stDescription, AttributeScope scope = AttributeScope.Variable, System.Version version = null)
            : base(stName, stDescription, scope, version)
        {
        }

        public override bool CheckValue(string value, AttributeScope scope, ISignature signature, IVariable variable,
            out string error)
        {
            // A whitespace-only value such as " " is not empty, so it is rejected.
            if (!string.IsNullOrEmpty(value))
            {
                error = string.Format(Strings.Error_TheAttribute0DoesNotRequireAValue, Name);
                return false;
            }
            error = null;
            return true;
        }
    }
}
