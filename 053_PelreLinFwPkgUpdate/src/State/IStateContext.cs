/*
 * Holds the current IState and switches states through TransitionTo. It reports changes through
 * StateChanged, runs against a firmware update service, and provides an abort request with a flag
 * to check it.
 */
using PelreLin.FenlaRex.Objects;
using PelreLin.FwPkg.Update.Communication;
using PelreLin.FwPkg.Update.Contract;
using System;

namespace PelreLin.FwPkg.Update.State
{
    public interface IStateContext
    {
        void TransitionTo(IState state);

        void Execute(IFirmwareUpdateService service);

        IState CurrentState { get; }

        event EventHandler<StateChangedEventArgs> StateChanged;

        bool IsAborting { get; }

        void Abort();
    }
}
