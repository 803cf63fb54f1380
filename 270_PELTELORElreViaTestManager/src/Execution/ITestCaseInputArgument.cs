using System.Drawing.Design;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>This is the interface of an input argument of a test case.</summary>
    [ReleasedInterface]
    public interface ITestCaseInputArgument
    {
        /// <summary>Returns the name of the input argument.</summary>
        string Name { get; }

        /// <summary>Returns the value of the input argument.</summary>
        object Value { get; }
    }
}
