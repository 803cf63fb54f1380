using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using System;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    /// <summary>
    /// Connector context for High Speed IO settings, Counter settings, and Pulse Output settings
    /// </summary>
    public interface IConnectorContext
    {
        /// <summary>
        /// Identifies the application that owns the connector being edited.
        /// </summary>
        Guid GetAppGuid();

        /// <summary>
        /// Pass true only when the caller is going to change the device; false is for reading.
        /// </summary>
        IDeviceObject GetDevice(bool bToModify);

        /// <summary>
        /// Same read versus modify rule as GetDevice.
        /// </summary>
        IConnector3 GetConnector(bool bToModify);

        IConnectorEditorFrame GetConnectorEditorFrame();
    }
}
