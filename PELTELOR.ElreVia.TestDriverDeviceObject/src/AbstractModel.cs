// Missing code of part 261 (not shipped with it), written for this build: the base of the models that read their step
// through the test manager's data access.
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    public abstract class AbstractModel : AbstractPropertyChangeModel
    {
        /// <summary>The stored text (<paramref name="stDefault"/> when there is none) with the input arguments' placeholders filled in.</summary>
        protected static string ReadStringSubstituted(ITestDataAccess data, string stKey, string stDefault, ITestCaseInputArguments inputArgs)
        {
            string stValue = data.ReadString(stKey, stDefault);
            if (inputArgs == null || string.IsNullOrEmpty(stValue))
                return stValue;
            return APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(stValue, inputArgs, stKey);
        }
    }
}
