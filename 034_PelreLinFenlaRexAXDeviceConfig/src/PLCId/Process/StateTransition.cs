/*
 * Serves as the dictionary key that pairs an action with the state it returned. Two keys are equal
 * when their states match and their actions compare equal with ==. The hash is built from both
 * fields through an anonymous type, so equal keys hash alike.
 */
using System;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process
{
    public class StateTransition
    {
        private readonly State CurrentState;

        private readonly PLCIdAction Action;

        public StateTransition(PLCIdAction action, State currentState)
        {
            CurrentState = currentState;
            Action = action;
        }

        public override int GetHashCode()
        {
            return new { CurrentState, Action }.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            if (!(obj is StateTransition transition))
            {
                return false;
            }

            return CurrentState == transition.CurrentState && (Action == transition.Action);
        }
    }
}
