// Stand-in half of the host's device object plug-in (type BaseDeviceObjectFactory): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the parts run; not the real host.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The host's device object factory under the type guid by which the parts' own code creates it (043's
    /// TypeGuidConstants.DEVICE_OBJECT_FACTORY_GUID; 044, 020, 218, 219, 230, 247, 261). It is the stand-in's
    /// <see cref="DeviceObjectFactory"/>, whose own guid is the one this build's written code uses.
    /// </summary>
    [TypeGuid("{84d12aa5-3225-473b-9df6-18af40889bdf}")]
    public class BaseDeviceObjectFactory : DeviceObjectFactory
    {
    }
}
