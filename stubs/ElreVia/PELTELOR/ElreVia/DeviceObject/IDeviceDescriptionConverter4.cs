// Stand-in of the host (IDE core) type IDeviceDescriptionConverter4: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A converter that also tracks the version of an external converter it uses.</summary>
    public interface IDeviceDescriptionConverter4 : IDeviceDescriptionConverter3
    {
        bool CheckUpdateExternalConverterFile(Version externalConverterVersion, IDeviceDescription devdesc);

        Version GetExternalConverterPluginVersion(IDeviceDescription devdesc);
    }
}
