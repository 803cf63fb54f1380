// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>The visible name of a device type code.</summary>
    public interface IDeviceTypeTranslater
    {
        string GetVisibleTypeName(int type);
        string GetVisibleTypeName(IDeviceIdentification deviceId);
    }
}
