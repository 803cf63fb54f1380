using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// facilitates string modification in input arguments
    /// </summary>
    [ReleasedInterface()]
    public interface IArgumentsHelper2 : IArgumentsHelper
    {
        /// <summary>
        /// Replaces macros (place holders) in an input string. The place holder will be evaluated using the given script runner.
        /// </summary>
        /// <param name="stInput">string to modify</param>
		/// <param name="runner">Script runner which is used to evaluate the place holder</param>
		/// <param name="stConfigurationName">Name of the configuration where the input resides</param>
        /// <returns>formatted string</returns>
        string SubstitutePlaceHolders(string stInput, ITestScriptRunner runner, string stConfigurationName);
    }
}
