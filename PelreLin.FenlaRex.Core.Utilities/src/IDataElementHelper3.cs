// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Also reads a parameter's default value.</summary>
    public interface IDataElementHelper3 : IDataElementHelper2
    {
        bool GetDefaultValue(IDeviceObject deviceObj, int? connectorId, long paramId, string componentPath, out string value);
    }
}
