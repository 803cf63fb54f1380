using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TestManager.AutomationPlatform
{
    /// <summary>
    /// Factory for creating test cases objects
    /// </summary>
    [ReleasedInterface]
    public interface IAutomationPlatformTestCaseFactory : IEnumerable<IAutomationPlatformTestCase>
    {
        /// <summary>
        /// Returns for every test case, which the factory controls, if the test case is active
        /// </summary>
        bool Active { get; }

        /// <summary>
        /// Indicates whether successive test cases may be executed (false) even when preceeding test cases failed or should not be executed (true).
        /// </summary>
        /// <remarks>
        /// If in doubt, choose false.
        /// </remarks>
        bool SkipSuccessiveCasesOnFailure { get; }

        /// <summary>
        /// Group title for this factory.
        /// </summary>
        string GroupTitle { get; }

        /// <summary>
        /// Executable name of this factory.
        /// </summary>
        string Name { get; }
    }
}
