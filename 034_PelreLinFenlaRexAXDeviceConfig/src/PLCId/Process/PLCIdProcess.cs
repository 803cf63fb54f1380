/*
 * Runs a table-driven sequence of actions that all share one IActionParameters object, set with
 * Transitions by each subclass constructor. Execute starts from the InitAction in the Inactive
 * state. It runs each action whose Check passes, then looks up the next action by the pair of
 * current action and returned state. It stops when no entry matches and returns FailedType.None or
 * the last recorded error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process
{
    public abstract class PLCIdProcess
    {
        protected PLCIdProcess()
        {
            CurrentAction = new InitAction(ActionParameters);
            CurrentState = State.Inactive;
        }

        protected Dictionary<StateTransition, PLCIdAction> Transitions { get; set; }

        public PLCIdAction CurrentAction { get; protected set; }

        public State CurrentState { get; protected set; }

        public IActionParameters ActionParameters { get; protected set; }

        public virtual Enum Execute()
        {
            CurrentAction = MoveNext(CurrentState);
            while (CurrentAction != null)
            {
                // A failed Check counts as Terminated, so the table's Terminated branch is taken
                // without running the action.
                if (CurrentAction.Check())
                    CurrentState = CurrentAction.Execute();
                else
                {
                    CurrentState = State.Terminated;
                }
                CurrentAction = MoveNext(CurrentState);
            }

            if (CurrentState.Equals(State.Terminated))
                return ActionParameters.Errors.Last();

            // A run can end non-Terminated and still fail. For example, the reset ends Terminated
            // with an error, disconnect then returns Inactive, and this returns that error.
            if (!ActionParameters.Errors.Any())
                return FailedType.None;
            return ActionParameters.Errors.Last();
        }

        private PLCIdAction MoveNext(State state)
        {
            var transition = new StateTransition(CurrentAction, state);
            // A missing key leaves action null, which ends the loop in Execute.
            if (!Transitions.TryGetValue(transition, out var action))
            {
                CurrentAction = null;
            }
            CurrentAction = action;
            return CurrentAction;
        }
    }
}
