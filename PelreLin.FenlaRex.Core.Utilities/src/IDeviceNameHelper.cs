// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using System;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Unique names of devices in the project structure.</summary>
    public interface IDeviceNameHelper
    {
        string CreateUniqueIdentifier(string stBaseName, Guid parentGuid);
        bool CheckUniqueIdentifierRecursive(string stIdentifier, Guid sourceGuid, Guid objGuid);
        string GetUniqueName(string baseName, Guid controllerGuid, Guid deviceGuid);
        string GetUniqueName(string baseName, Guid parentGuid);
    }
}
