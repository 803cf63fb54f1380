// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: access to the communication settings of a device.
using System;
using System.Net;
using PELTELOR.ElreVia.DeviceObject;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>
    /// Reads and writes the device parameters in which an ALDARIO device keeps its communication
    /// settings (part 086, ALDARIODeviceSettingsHelper: the system interface "IKEBDeviceSettingsHelper").
    /// </summary>
    public interface IKEBDeviceSettingsHelper
    {
        /// <summary>Raised after a parameter value was saved.</summary>
        event EventHandler<DeviceParameterChangedEventArgs> DeviceParameterChanged;

        string GetParameterValue(IDeviceObject device, long parameterID);

        bool HasParameter(IDeviceObject device, long parameterID);

        void SaveParameterValue(IDeviceObject device, long parameterID, string parameterName, object value);

        bool HasComPort(IDeviceObject deviceObject);

        string GetComPortName(IDeviceObject deviceObject);

        bool HasIPAddress(IDeviceObject deviceObject);

        IPAddress GetIPAddressSafe(IDeviceObject deviceObject);

        ushort GetUDPPortSafe(IDeviceObject deviceObject);

        void SaveIPAddress(IDeviceObject deviceObject, string ipAddress);

        void SaveUDPPort(IDeviceObject deviceObjectToModify, ushort port);

        void SaveDeviceOnlineStatus(IDeviceObject deviceObjectToModify, bool online);

        void SaveCOMPort(IDeviceObject deviceObject, string comPort);

        void SaveDeviceReferenceNumber(IDeviceObject deviceObjectToModify, ushort uniqueDeviceReferenceNumber);

        void SaveDeviceConfigID(IDeviceObject deviceObjectToModify, int deviceCfgId);

        void SaveOperatorConfigID(IDeviceObject deviceObjectToModify, int operatorCfgID);

        void SaveNodeAddress(IDeviceObject deviceObjectToModify, int nodeAddress);

        void SaveCommunicationProtocol(IDeviceObject deviceObjectToModify, ALDARIOCommProtocol protocol);
    }
}
