/*
 * Shared base for action models whose stored strings may contain placeholders for input arguments.
 */
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMMonitoring
{
	/// <summary>
	/// Base class for a monitoring test action model.
	/// </summary>
	internal abstract class ModelBase
	{
        /// <summary>
        /// Substitution runs only when both the read value and the arguments are non-null;
        /// otherwise the raw value or the default is returned.
        /// </summary>
        internal static string ReadStringSubstituted(ITestDataAccess data, string stParam, string stDefault, ITestCaseInputArguments args)
		{
			string stVariable = data.ReadString(stParam, stDefault);
            if ((null != stVariable) && (null != args))
				stVariable = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(stVariable, args, stParam);
			return stVariable;
		}
	}
}
