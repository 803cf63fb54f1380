/*
 * Event data for a state change: the previous and current DeviceState and an ErrorCode, all fixed
 * at construction, plus IsAborting, which starts false and can be set by a handler.
 */
using PelreLin.FwPkg.Update.Communication;
using System;

namespace PelreLin.FwPkg.Update.State
{
    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(DeviceState pre, DeviceState cur, ErrorCode errCode)
        {
            PreviousState = pre;
            CurrentState = cur;
            IsAborting = false;
            ErrorCode = errCode;
        }

        public DeviceState PreviousState { get; }
        public DeviceState CurrentState { get; }
        public bool IsAborting { get; set; }

        public ErrorCode ErrorCode { get; }
    }
}
