/*
 * Declares a match test for a device and trigger event type, an execute step for a config
 * operation, and a per-operation cleanup.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers
{
    public interface ISetParamValueExecutor
    {
        bool GetMatch(PELTELOR.ElreVia.DeviceObject.IDeviceObject16 deviceObject, int triggerEventType);
        void Execute(PELTELOR.ElreVia.DeviceObject.IDeviceObject16 deviceObject, IConfigOperation op);
        void CleanUp(IConfigOperation op);
    }
}
