// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// The spelling of <see cref="ITestConfigurationHelper2.ValidateStringParameterValue(ITestAction, string, bool, out IConfigurationMessage)"/>
    /// whose flag is named <c>mandatory</c> (254 calls it so; 251 names the same flag bCheckForEmpty).
    /// </summary>
    public static class TestConfigurationHelperExtensions
    {
        public static bool ValidateStringParameterValue(this ITestConfigurationHelper2 helper, ITestAction action, string stParam, bool mandatory, out IConfigurationMessage message)
        {
            return helper.ValidateStringParameterValue(action, stParam, mandatory, out message);
        }
    }
}
