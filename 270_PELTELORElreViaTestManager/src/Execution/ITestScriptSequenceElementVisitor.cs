/*
 * Receives one call when an external sequence element's step is entered and one when it exits,
 * each with the reporter and its report stack.
 */
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    [ReleasedInterface]
    public interface ITestScriptSequenceElementVisitor
    {
        void StepEnter(IExternalTestScriptSequenceElement element, ITestReporter reporter);
        void StepExit(IExternalTestScriptSequenceElement element, ITestReporter reporter);
    }
}
