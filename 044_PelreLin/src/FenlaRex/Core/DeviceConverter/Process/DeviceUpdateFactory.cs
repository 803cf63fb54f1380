// Written for this build: the device converter's own missing update factory (not shipped), with only what its callers use.
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.Process
{
    /// <summary>
    /// Creates the update of one node: a NonDeviceUpdate for an object that is no device, and for a
    /// device the update class of the category the product line's repository gives its current id
    /// (a plain DeviceUpdate when the repository does not know it).
    /// </summary>
    internal class DeviceUpdateFactory : IDeviceUpdateFactory
    {
        private readonly ICommonServiceProvider _services;

        public DeviceUpdateFactory(ICommonServiceProvider services)
        {
            _services = services;
        }

        public IDeviceUpdate Create(IDeviceUpdate parentDeviceUpdate, IPSNode node, IDeviceIdentification newDeviceId)
        {
            if (node == null || !typeof(IDeviceObject).IsAssignableFrom(node.ObjectType))
            {
                return new NonDeviceUpdate(parentDeviceUpdate, node);
            }

            string noVersionFilter = string.Empty;
            switch (GetCategory(node))
            {
                case DeviceCategory.Controller:
                    return new ControllerUpdate(parentDeviceUpdate, node, newDeviceId, noVersionFilter);
                case DeviceCategory.Adapter:
                    return new AdapterUpdate(parentDeviceUpdate, node, newDeviceId, noVersionFilter);
                case DeviceCategory.Coupler:
                    return new CouplerUpdate(parentDeviceUpdate, node, newDeviceId, noVersionFilter);
                case DeviceCategory.IODevice:
                    return new IODeviceUpdate(parentDeviceUpdate, node, newDeviceId, noVersionFilter);
                case DeviceCategory.NIODevice:
                    return new NIODeviceUpdate(parentDeviceUpdate, node, newDeviceId, noVersionFilter);
                case DeviceCategory.SlaveDevice:
                    return new SlaveDeviceUpdate(parentDeviceUpdate, node, newDeviceId, noVersionFilter);
                default:
                    return new DeviceUpdate(parentDeviceUpdate, node, newDeviceId, noVersionFilter);
            }
        }

        private DeviceCategory GetCategory(IPSNode node)
        {
            IDeviceIdentification id = _services.DeviceObjectHelperInstance.GetDeviceId(node);
            IDiaDeviceProperty property;
            if (id != null && _services.DiaDeviceRepo.GetDeviceProperty(id, out property) && property.Id != null)
            {
                return property.Id.DeviceCategory;
            }
            return DeviceCategory.InvalidDevice;
        }
    }
}
