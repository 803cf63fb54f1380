// Written for this build: the device converter's own missing update process (not shipped), with only what its callers use.
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateHandler
{
    /// <summary>
    /// Key of a process's transition table: the step that has just run (null before the first
    /// step) and the state it reported. Steps are compared by reference.
    /// </summary>
    public sealed class DeviceUpdateTaskTransition : IEquatable<DeviceUpdateTaskTransition>
    {
        public DeviceUpdateTaskTransition(IBaseDeviceUpdateTask task, DeivceUpdateState state)
        {
            Task = task;
            State = state;
        }

        public IBaseDeviceUpdateTask Task { get; }

        public DeivceUpdateState State { get; }

        public bool Equals(DeviceUpdateTaskTransition other)
        {
            return other != null && ReferenceEquals(Task, other.Task) && State == other.State;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DeviceUpdateTaskTransition);
        }

        public override int GetHashCode()
        {
            int taskHash = Task == null ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Task);
            return (taskHash * 397) ^ (int)State;
        }
    }

    /// <summary>
    /// A state machine over update steps. It starts with the step registered for (null, Inactive);
    /// each step runs its Execute when its Check passes and otherwise reports its CheckFalseState;
    /// the step registered for (step, reported state) runs next. The run ends at a null step or at a
    /// pair with no entry. It fails only when the last state reported is Terminated.
    /// </summary>
    public class DeviceUpdateBaseProcess
    {
        protected Dictionary<DeviceUpdateTaskTransition, IBaseDeviceUpdateTask> Transitions { get; set; } =
            new Dictionary<DeviceUpdateTaskTransition, IBaseDeviceUpdateTask>();

        /// <summary>The state the last step reported (Inactive before a run).</summary>
        public DeivceUpdateState CurrentState { get; private set; } = DeivceUpdateState.Inactive;

        public bool Execute()
        {
            CurrentState = DeivceUpdateState.Inactive;
            IBaseDeviceUpdateTask task = Next(null, CurrentState);
            while (task != null)
            {
                CurrentState = task.Check() ? task.Execute() : task.CheckFalseState;
                task = Next(task, CurrentState);
            }
            return CurrentState != DeivceUpdateState.Terminated;
        }

        private IBaseDeviceUpdateTask Next(IBaseDeviceUpdateTask task, DeivceUpdateState state)
        {
            IBaseDeviceUpdateTask next;
            if (Transitions == null || !Transitions.TryGetValue(new DeviceUpdateTaskTransition(task, state), out next))
            {
                return null;
            }
            return next;
        }
    }
}
