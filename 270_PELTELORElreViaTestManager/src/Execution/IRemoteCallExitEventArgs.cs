/*
 * Extends the step exit event data with the report that a remote call returns.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    [ReleasedInterface]
    public interface IRemoteCallExitEventArgs : ITestStepExitEventArgs
    {
        ITestReport RemoteReport { get; }
    }
}
