using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>This is the interface that should be implemented by all runners of user-defined test script sequence elements.</summary>
    [ReleasedInterface]
    public interface ITestScriptSequenceElementRunner
    {
        /// <summary>
        /// Runs one element of the type its factory registered, with the script runner and
        /// execution context supplied by the caller.
        /// </summary>
        void Execute(ITestScriptSequenceElement element, ITestScriptRunner scriptRunner, IExecutionContext context);
    }
}
