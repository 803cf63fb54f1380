// Missing code of part 263 (not shipped), written for this build with only the members its callers use.
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMLibman
{
    /// <summary>Base of a settings model of a library verb: reads stored settings with the run's placeholders replaced.</summary>
    internal abstract class ModelBase
    {
        private readonly ITestCaseInputArguments _inputArgs;

        protected ModelBase(ITestCaseInputArguments inputArgs)
        {
            _inputArgs = inputArgs;
        }

        /// <summary>
        /// The stored text of a setting (or the default); a reference "{name}" in it is replaced by the run's input
        /// argument, unless there are no input arguments (in the editor).
        /// </summary>
        internal string ReadStringSubstituted(ITestDataAccess data, string stParam, string stDefault)
        {
            string stValue = data.ReadString(stParam, stDefault);
            if (stValue != null && _inputArgs != null)
                stValue = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(stValue, _inputArgs, stParam);
            return stValue;
        }
    }
}
