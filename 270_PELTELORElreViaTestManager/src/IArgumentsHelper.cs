using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// facilitates string modification in input arguments
    /// </summary>
    [ReleasedInterface()]
    public interface IArgumentsHelper
    {
        /// <summary>
        /// replaces macros (place holders) in a string
        /// </summary>
        /// <param name="stInput">string to modify</param>
		/// <param name="args">set of arguments to the test case (see scripting reference)</param>
		/// <param name="stConfigurationName">Name of the configuration where the input resides</param>
        /// <returns>formatted string</returns>
        string SubstitutePlaceHolders(string stInput, ITestCaseInputArguments args, string stConfigurationName);
    }
}
