/*
 * Narrows adapter handling to the case where the identified device's type equals the expected
 * adapter's type. Any other type produces an update with a null device id, the same result the
 * base class gives when the device limit is reached.
 */
namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessHandlers
{
    public class LocalBusAdapterTypeHandler : AdapterTypeHandler
    {
        public LocalBusAdapterTypeHandler(ExpectedDeviceTypeHandler.Utility util) : base(util)
        {
        }

        public override Interface.IDeviceUpdate CreateAdapterDeviceUpdate(ProcessInterface.IDeviceUpdateRequestParameter param, PELTELOR.ElreVia.Core.Device.IDeviceIdentification id, Interface.IDiaFieldbusAdapterProperty expectedAdapter)
        {
            if (id.Type.Equals(expectedAdapter.Id.Type))
            {
                return base.CreateAdapterDeviceUpdate(param, id, expectedAdapter);
            }
            return param.DeviceUpdateFactory.Create(param.ParentDeviceUpdate, param.CurrentNode, null);
        }
    }
}
