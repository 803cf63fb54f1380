using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Helper interface for common things like looking for objects.
    /// </summary>
    [ReleasedInterface()]
    public interface ITestExecutionHelper2 : ITestExecutionHelper
    {
        /// <summary>
        /// Waits the time period in <paramref name="timeout"/> until the condition <paramref name="condition"/> is reached.
        /// </summary>
        /// <param name="timeout">Time out in milliseconds</param>
        /// <param name="condition">Delegate to condition, needs a parameter of type <see cref="IExecutionContext2"/> (only checked in <see cref="IExecutionContext4"/> derived instances).
        /// Returns a boolean value, if true then break the waiting cycles because someone knows how to break the damn thing.</param>
        /// <param name="context">The execution context.</param>
        [ReleasedAPI("3.5.2.0")]
        void WaitForCondition(int timeout, Delegate condition, IExecutionContext4 context);

        /// <summary>
        /// Waits the time period in milliseconds.
        /// </summary>
        /// <param name="delay">Waiting time in milliseconds.</param>
        /// <param name="context">The execution context.</param>
        [ReleasedAPI("3.5.2.0")]
        void Wait(int delay, IExecutionContext4 context);
    }
}
