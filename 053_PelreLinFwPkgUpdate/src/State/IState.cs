/*
 * One step of the update process: it reports its DeviceState and runs against a context and a
 * firmware update service.
 */
using PelreLin.FwPkg.Update.Communication;
using PelreLin.FwPkg.Update.Contract;

namespace PelreLin.FwPkg.Update.State
{
    public interface IState
    {
        DeviceState State { get; }

        void Execute(IStateContext context, IFirmwareUpdateService service);
    }
}
