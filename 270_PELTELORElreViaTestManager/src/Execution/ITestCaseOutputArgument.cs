using System.Drawing.Design;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>This is the interface of an output argument of a test case.</summary>
    [ReleasedInterface]
    public interface ITestCaseOutputArgument
    {
        /// <summary>Returns the name of the output argument.</summary>
        string Name { get; }

        /// <summary>Gets and sets the value of the output argument.</summary>
        object Value { get; set; }
    }
}
