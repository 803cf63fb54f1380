// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Reads and writes device parameters by connector, parameter id and component path.</summary>
    public interface IDataElementHelper
    {
        IDataElement GetDataElement(IDataElement param, string componentPath);
        IDataElement GetDataElement(IDeviceObject devObj, int? connectorId, long paramId, string componentPath = null);
        bool GetValue(IDeviceObject deviceObj, int? connectorId, long paramId, string componentPath, out string value);
        bool SetValue(IDeviceObject deviceObj, int? connectorId, long paramId, string componentPath, string value);
    }
}
