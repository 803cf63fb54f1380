using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Makes test results logging available to the scripting engine.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptingReportHelper
    {
        /// <summary>
        /// Adds a message to the test results bound to the currently executed test run.
        /// </summary>
        /// <param name="msg">Message to add.</param>
        void add_to_test_run(string msg);

        /// <summary>
        /// Adds a message to the test results bound to the currently executed test script.
        /// </summary>
        /// <param name="msg">Message to add.</param>
        void add_to_test_script(string msg);

        /// <summary>
        /// Adds a message to the test results bound to the currently executed test case.
        /// </summary>
        /// <param name="msg">Message to add.</param>
        void add_to_test_case(string msg);

        /// <summary>
        /// Adds a message to the test results bound to the currently executed action.
        /// </summary>
        /// <param name="msg">Message to add.</param>
        void add_to_test_action(string msg);

        /// <summary>
        /// The current execution context object.
        /// </summary>
        [ReleasedAPI("1.5.6.0")]
        IExecutionContext ExecutionContext { get; set; }
    }
}
