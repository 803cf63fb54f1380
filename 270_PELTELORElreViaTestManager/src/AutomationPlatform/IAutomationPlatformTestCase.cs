using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TestManager.AutomationPlatform
{
    /// <summary>
    /// Represents an automation test including its execution code.
    /// </summary>
    [ReleasedInterface]
    public interface IAutomationPlatformTestCase
    {
        /// <summary>
        /// Indicates, whether the test is active and will be executed or if the test is skipped.
        /// </summary>
        bool Active { get; }

        /// <summary>
        /// Title of the test case, is part of the test results, so it needs to be meaningful.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Get the categories of this test case
        /// </summary>
        IEnumerable<string> Categories { get; }

        /// <summary>
        /// Execute the test case, add log entries to context and give the result counters once the execution is over.
        /// No result message indicates success.
        /// </summary>
        /// <param name="context">Access object.</param>
        /// <returns>Information about the test case success - empty if everything is fine, else an error message to log</returns>
        string Execute(IAutomationPlatformTestContext context);
    }
}
