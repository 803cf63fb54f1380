using System;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>
    /// Steps through a running script; the script runner calls it between steps to halt, step or
    /// continue.
    /// </summary>
    [ReleasedInterface]
    public interface ITestDebugger
    {
        /// <summary>This method should be called by the test script runner when the execution of a step has been completed.
        /// In the first phase (that is before proceeding with execution) it will either
        /// <list type="bullet">
        ///     <item>returns</item>
        ///     <item>or wait for a resume command</item>
        /// </list>
        /// </summary>
        void ProcessRequests();

        /// <summary>Processes the result of the current test check.</summary>
        /// <param name="currentElement">The test step that was completed.</param>
        /// <param name="result">The result of the test step execution.</param>
        void ProcessTestResult(ITestScriptAcceptor currentElement, ITestResult result);

        /// <summary>
        /// Stops at the given element when a halt was requested or an error occurred.
        /// </summary>
        void HaltOnRequestOrError(ITestScriptAcceptor currentElement);

        /// <summary>Is fired before <see cref="ProcessRequests"/> is called so that the debug runner may update the data shown in the UI before processing the debugging request.</summary>
        event EventHandler<DebuggerUpdateArgs> BeforeProcessRequests;

        /// <summary>Triggers the next cycle execution if the tester execution is running.</summary>
        void RequestStop();

        /// <summary>Suspends tester execution.</summary>
        void RequestHalt();

        /// <summary>Resumes tester execution for a continuous run.</summary>
        void RequestContinue();

        /// <summary>Resumes tester execution for one step only.</summary>
        /// <seealso cref="ProcessRequests">ITestDebugger.ProcessRequests</seealso>
        void RequestStep();

        /// <summary>Returns the current debugger state.</summary>
        DebugState CurrentState { get; }

        /// <summary>Returns whether the test script should be halted at the next test step.</summary>
        bool AutoHaltOnStart { get; set; }

        /// <summary>Returns whether the test script should be halted when an error occurs.</summary>
        bool AutoHaltOnError { get; set; }
    }
    /// <summary>
    /// Adds breakpoint and commented-out step handling; Initialize binds the debugger to one
    /// execution.
    /// </summary>
    [ReleasedInterface]
    public interface ITestDebugger2 : ITestDebugger
    {
        /// <summary>
        /// Binds to the execution, and so to its Debugger property, before any other debugger call.
        /// </summary>
        void Initialize(ITestExecution6 execution);

        /// <summary>
        /// Tells whether execution can stop at this element.
        /// </summary>
        bool IsHaltableElement(ITestScriptAcceptor element);

        /// <summary>Returns whether the test script should be halted when a breakpoint is hit.</summary>
        bool AutoHaltOnBreakpoints { get; set; }

        /// <summary>Return whether commented out test steps should be skipped.</summary>
        bool SkipCommentedOutElements { get; set; }

        /// <summary>
        /// Together with SkipCommentedOutElements, decides whether the element is passed over.
        /// </summary>
        bool IsCommentedOut(ITestScriptAcceptor testElement);
    }
}
