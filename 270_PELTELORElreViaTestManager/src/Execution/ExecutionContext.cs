/*
 * Defines the context that test runners and sequence element runners receive during execution, as
 * a chain of interfaces in which each version adds global variables, an abort flag or a thread
 * check.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Engine;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    [ReleasedInterface]
    public interface IExecutionContext
    {
        bool IsCalibration { get; }
        IScopeObjects ScopeObjects { get; }
        IReportHelper ReportHelper { get; }
    }

    /// <summary>
    /// Code that holds only an IExecutionContext reaches the later members by casting to the
    /// derived interface.
    /// </summary>
    [ReleasedInterface]
    public interface IExecutionContext2 : IExecutionContext
    {
        IVariableCollection GlobalVariables { get; }
    }

    [ReleasedInterface]
    public interface IExecutionContext3 : IExecutionContext2
    {
        bool AbortRequested { get; }
    }

    [ReleasedInterface]
    public interface IExecutionContext4 : IExecutionContext3
    {
        bool IsRunningOnPrimaryThread();
    }
}
