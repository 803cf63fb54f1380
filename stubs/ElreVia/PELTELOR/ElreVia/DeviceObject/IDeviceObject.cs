// Stand-in of the host (IDE core) type IDeviceObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// A device of the project's device tree. Implemented by the device object plug-in (028 with its
    /// stand-in half in stubs/DeviceObject/): a member added here needs its implementation there.
    /// </summary>
    public interface IDeviceObject : IObject
    {
        /// <summary>The device description the device was created from.</summary>
        IDeviceIdentification DeviceIdentification { get; }

        IDeviceInfo DeviceInfo { get; }

        IConnectorCollection Connectors { get; }

        IParameterSet DeviceParameterSet { get; }

        /// <summary>A disabled device is left out of the configuration that is built for the controller.</summary>
        bool Disable { get; set; }

        /// <summary>How the device is reached, or null.</summary>
        ICommunicationSettings CommunicationSettings { get; }
    }
}
