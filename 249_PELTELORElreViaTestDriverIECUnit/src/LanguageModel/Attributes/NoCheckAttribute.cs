/*
 * Accepts any value, scope, signature or variable without checking anything, and only keeps the
 * constructor's data. Scope defaults to Variable and version to null.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

// ReSharper disable CheckNamespace
// ReSharper disable UnusedParameter.Local

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel.Attributes
{
    internal class NoCheckAttribute : CheckedAttribute
    {
        public NoCheckAttribute(string stName, string stDescription, AttributeScope scope = AttributeScope.Variable, System.Version version = null)
            : base(stName, stDescription, scope, version)
        {
        }

        public override bool CheckValue(string value, AttributeScope scope, ISignature signature, IVariable variable, out string error)
        {
            error = null;
            return true;
        }
    }
}
