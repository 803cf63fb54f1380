// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>The family's unified default names of devices.</summary>
    public interface IDeviceUnifiedNameHelper
    {
        bool GetName(IDeviceObject deviceObject, out string name);
        bool GetName(IDeviceIdentification deviceIdentification, out string name, Guid parentObjectGuid);
        bool GetName(IDeviceIdentification deviceIdentification, string oldName, out string name, Guid parentObjectGuid);
        bool GetName(IDeviceIdentification deviceIdentification, Guid deviceObjectGuid, string oldName, out string name, Guid parentObjectGuid);
        bool CheckIsUserDefinedName(string deviceName, IDeviceIdentification deviceId);
        bool GetPastedBaseName(IDeviceObject deviceObject, out string name);
        string BuildIECIdentifier(string identifier);
        bool IsAX5LocalIOBusDevice(IDeviceIdentification deviceIdentification, Guid parentObjectGuid);
        bool TryParsingBaseName(string oldName, out string baseName);
    }
}
