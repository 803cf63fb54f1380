// Stand-in of the host's test manager plug-in (type ArgumentsHelper): a plain replacement so the test drivers compile and run; not the real host.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Replaces each reference "{name}" in a configured value by the value of the test case's input argument of
    /// that name; a reference to no argument stays as it is.
    /// </summary>
    [TypeGuid("{FA128F1C-8E99-49f7-AA5E-B6D4A81E21DF}")]
    public class ArgumentsHelper : IArgumentsHelper2
    {
        private static readonly Regex s_reference = new Regex(@"\{([^{}]+)\}");

        public string SubstitutePlaceHolders(string stInput, ITestCaseInputArguments args, string stConfigurationName)
        {
            if (stInput == null || args == null)
                return stInput;
            return s_reference.Replace(stInput, m =>
            {
                ITestCaseInputArgument argument = args.Contains(m.Groups[1].Value) ? args[m.Groups[1].Value] : null;
                return argument != null ? Convert.ToString(argument.Value, CultureInfo.InvariantCulture) : m.Value;
            });
        }

        /// <summary>As above, with the input arguments the script runner holds, if it holds any (else every reference stays).</summary>
        public string SubstitutePlaceHolders(string stInput, ITestScriptRunner runner, string stConfigurationName)
        {
            return SubstitutePlaceHolders(stInput, runner as ITestCaseInputArguments, stConfigurationName);
        }
    }
}
