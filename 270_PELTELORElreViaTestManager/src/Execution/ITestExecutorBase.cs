using System.ComponentModel;
using System.Drawing.Design;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Factories;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>This interface is common to all test executors.</summary>
    [ReleasedInterface]
    public interface ITestExecutorBase
    {
        /// <summary>The internal name of the runner.</summary>
        string Name { get; }

        /// <summary>The description of this tool.</summary>
        string Description { get; }

        /// <summary>A list of test actions that this runner may execute.</summary>
        string[] Verbs { get; }

        /// <summary>Returns the configuration descriptions of a verb for a test runner.</summary>
        /// <param name="stVerb">The test runner verb.</param>
        ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb);
    }
}
