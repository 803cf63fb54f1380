using System.Collections.Generic;
using System.Collections;

using PELTELOR.ElreVia.TestManager.Engine;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <remarks> Not really interesting for the engine as there is the possibility to override  the provided test script runner implementation.</remarks>
    [ReleasedInterface]
    public interface ITestReporter
    {
        /// <summary>Returns the test report stack.</summary>
        Stack Stack { get; }
    }
}
