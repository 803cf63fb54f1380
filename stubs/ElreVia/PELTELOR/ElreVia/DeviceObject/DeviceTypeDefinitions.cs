// Stand-in of the host (IDE core) type DeviceTypeDefinitions: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.StandIn;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The data types of a device as parts call them on IDeviceObject14 (an extension member: the interface has implementers
    /// without it): those its description in the program's device repository declares, else none (an empty list).
    /// </summary>
    public static class DeviceTypeDefinitions
    {
        extension(IDeviceObject14 device)
        {
            public ITypeList TypeDefinitions
            {
                get
                {
                    var repository = device?.DeviceIdentification == null ? null : ComponentManager.Singleton.TryGetSystemInstance<IDeviceRepository>();
                    var description = repository == null ? null : repository.GetDevice(device.DeviceIdentification) as IDescriptionTypes;
                    return description?.TypeDefinitions ?? new TypeList();
                }
            }
        }
    }
}
