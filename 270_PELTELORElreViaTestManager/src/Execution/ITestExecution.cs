/*
 * Defines a test execution as a chain of interfaces in which each one extends the previous. The
 * chain starts with a plain Run that returns a result. It then adds Run with a calibration flag
 * and string input and output maps, then cancellation and step enter, update and exit events, then
 * repository, script and tester details, then remote messages and the actual script version. Last
 * come a debugger and a Run that takes combined mode flags. The delegate types carry the step
 * event data.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.TestManager.MessageService;
using PELTELOR.ElreVia.TestManager.Engine;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>This is the interface that should be implemented by all runners of test actions.</summary>
    [ReleasedInterface]
    public interface ITestExecution
    {
        ITestExecutionResult Run();
    }

    [ReleasedInterface]
    public interface ITestExecution2 : ITestExecution
    {
        ITestExecutionResult Run(bool bCalibration, Dictionary<string, string> inputParams, Dictionary<string, string> outputParams);
    }

    [ReleasedInterface]
    public interface ITestExecution3 : ITestExecution2
    {
        void Cancel();

        event TestStepEnterDelegate TestStepEnter;
        /// <summary>
        /// The update event uses the enter delegate, so its handlers receive the same
        /// ITestStepEnterEventArgs type as on entry.
        /// </summary>
        event TestStepEnterDelegate TestStepUpdate;
        event TestStepExitDelegate TestStepExit;
    }

    [ReleasedInterface]
    public interface ITestExecution4 : ITestExecution3
    {
        ITestRepository Repository { get; }
        string TestScriptName { get; }
        Version TestScriptVersion { get; }
        string TesterName { get; }
    }

    [ReleasedInterface]
    public interface ITestExecution5 : ITestExecution4
    {
        event EventHandler<TestStepRemoteMessageEventArgs> TestStepRemoteMessage;
        Version TestScriptActualVersion { get; }
    }

    /// <summary>
    /// The flags combine bitwise, so Calibration | Debug gives 3. Normal is zero and means that no
    /// flag is set, so HasFlag(Normal) returns true for any value.
    /// </summary>
    [Flags]
    public enum TestExecutionFlags
    {
        [ReleasedEnumMember] Normal = 0x0000,
        [ReleasedEnumMember] Calibration = 0x0001,
        [ReleasedEnumMember] Debug = 0x0002,
        [ReleasedEnumMember] RecordVariables = 0x0004
    }

    [ReleasedInterface]
    public interface ITestExecution6 : ITestExecution5
    {
        ITestDebugger Debugger { get; }

        ITestExecutionResult Run(TestExecutionFlags modeFlags, Dictionary<string, string> inputParams, Dictionary<string, string> outputParams);
    }
    
    [ReleasedDelegate]
    public delegate void TestStepEnterDelegate(object sender, ITestStepEnterEventArgs e);
    [ReleasedDelegate]
    public delegate void TestStepExitDelegate(object sender, ITestStepExitEventArgs e);
}
