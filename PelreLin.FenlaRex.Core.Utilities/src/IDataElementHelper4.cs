// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Also writes a parameter together with its range and default.</summary>
    public interface IDataElementHelper4 : IDataElementHelper3
    {
        bool SetValue(IDeviceObject deviceObj, int? connectorId, long paramId, string componentPath, string value, string minValue, string maxValue, string defaultValue);
    }
}
