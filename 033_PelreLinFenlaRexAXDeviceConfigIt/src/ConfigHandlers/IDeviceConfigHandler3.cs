/*
 * Extends the config handler contract with a Process overload that also receives a trigger event
 * type.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers
{
    public interface IDeviceConfigHandler3: IDeviceConfigHandler2, IDeviceConfigHandler
    {
         void Process(int projectHandle, PELTELOR.ElreVia.DeviceObject.IDeviceObject16 deviceObject, IConfigOperation op, int triggerEventType);
    }
}
