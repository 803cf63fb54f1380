// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: the ALDARIO devices of the project tree.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>
    /// Finds the ALDARIO devices of a project and reads their settings (part 086,
    /// ObjectAndDeviceTreeHelper). A project handle of -1 means the primary project.
    /// </summary>
    public interface IObjectAndDeviceTreeHelper
    {
        /// <summary>Raised when an ALDARIO device is added, removed or renamed.</summary>
        event EventHandler DeviceAddedRemovedRenamed;

        bool IsAldarioDeviceObject(int projectHandle, Guid objectGuid);

        bool IsAldarioDeviceObject(IObject obj);

        /// <summary>True when the device's connection status parameter is 1.</summary>
        bool ALDARIODeviceIsOnline(IObject obj);

        IDeviceObject[] GetAllALDARIODeviceObjects(int projectHandle);

        IList<IAvailableDeviceInformation> GetAvailableDevices(int projectHandle = -1);

        /// <summary>The device with the reference number, or null.</summary>
        IDeviceObject GetDeviceObjectForDeviceReference(ushort deviceReference, int projectHandle);

        /// <summary>Throws InvalidOperationException when the device has no valid reference number.</summary>
        ushort GetDeviceReferenceForDeviceObject(IDeviceObject deviceObject);

        int GetConfigIDForDeviceObject(IDeviceObject deviceObject);

        IDeviceObject GetParentALDARIODeviceObject(IObject obj);

        int GetOperatorCfgIDForDeviceObject(IDeviceObject deviceObject);

        int GetNodeAdressForDeviceObject(IDeviceObject deviceObject);

        ALDARIOCommProtocol GetCommProtocolForDeviceObject(IDeviceObject deviceObject);

        int GetCfgIdForDeviceReference(ushort deviceReference, int projectHandle = -1);

        int GetOperatorCfgIdForDeviceReference(ushort deviceReference, int projectHandle = -1);

        int GetNodeAdressForDeviceReference(ushort deviceReference, int projectHandle);

        ushort[] GetAllDeviceReferencesWithNodeAdress(int nodeAdress, int projectHandle);

        int[] GetAllDeviceConfigIdsForDeviceReferences(ushort[] deviceReferences, int projectHandle);

        int[] GetAllOperatorConfigIdsForDeviceReferences(ushort[] deviceReferences, int projectHandle);

        ushort[] GetAllDeviceReferences(int projectHandle);

        IList<int> GetAllConfigIdsFromProject(bool deviceCfgs, bool operatorCfgs, int projectHandle);

        /// <summary>A new unique device name for the configuration.</summary>
        string GetNewDeviceName(int projectHandle, int deviceCfgID, bool online = false, int nodeAdress = 0);

        /// <summary>Adds an ALDARIO device at the top of the primary project; returns its reference number.</summary>
        ushort AddNewParameterizableDevice(int projectHandle, int deviceCfgID, int operatorCfgID, string deviceName, bool online, ushort nodeAddress, ALDARIOCommProtocol protocol, string serialPortName, string ipAdress, int udpPort, bool openEditor = false);

        /// <summary>
        /// Moves the object below another (Guid.Empty: to the top), renamed when its name is taken there; it becomes the
        /// selected node of the devices navigator of its project, and its editor opens if asked.
        /// </summary>
        void MoveObjectInProject(int projectHandle, Guid objectGuid, Guid newParent, bool openAfterwards);

        IDictionary<decimal, string> GetKnownDevicesForUpDownControl(int projectHandle);

        IEnumerable<IMetaObjectStub> GetAllALDARIOParameterListStubs(int projectHandle);

        /// <summary>The name of the device with the reference, cached.</summary>
        string GetDeviceName(int deviceReference);
    }
}
