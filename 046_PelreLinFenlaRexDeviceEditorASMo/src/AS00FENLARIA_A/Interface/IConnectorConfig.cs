/*
 * Declares the contracts behind the connector editor pages. A context hands out the application
 * Guid, the device, the connector and the editor frame. The page interface joins several
 * editor-page interfaces with a parameter service and that context. A customized editor is
 * initialized from a device object and its match info, and the parameter service is bound to one
 * connector editor frame.
 */
using System;

using PELTELOR.ElreVia.Core.IoConfig;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceId;

using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface
{
    public interface IConnectorContext
    {
        Guid GetAppGuid();

        IDeviceObject GetDevice(bool bToModify);

        IConnector3 GetConnector(bool bToModify);

        IConnectorEditorFrame GetConnectorEditorFrame();
    }

    /// <summary>
    /// With no access modifier this interface is internal, so only this assembly can implement or
    /// see it.
    /// </summary>
    interface INorvaVoPage : IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, ICustomizedEditorPage
    {
        IParameterService ParameterService { get; }

        IConnectorContext ConnectorContext { get; }

        /// <summary>
        /// Initial the PropertyPage Editor
        /// </summary>
        /// <param name="editorFrame"></param>
        /// <param name="connectorContext"></param>
        void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext);

        void Reload();

        /// <summary>
        /// Update status.
        /// </summary>
        void UpdateOnlineStatus();
    }

    /// <summary>
    /// This interface is also internal by default, unlike the public context and parameter service.
    /// </summary>
    interface IDiaCustomizedEditor : IConnectorEditor, IBaseDeviceEditor
    {
        /// <summary>
        /// Initial the PropertyPage Editor
        /// </summary>
        /// <param name="deviceObj"></param>
        /// <param name="matchInfo"></param>
        void Initialize(IDeviceObject deviceObj, AXDeviceConfig.Itf.IDeviceMatchInfo matchInfo);
    }


    public interface IParameterService
    {
        IConnectorEditorFrame ConnectorEditorFrame { get; }

        Int32 ConnectorId { get; }

        /// <summary>
        /// Reports the outcome through its Boolean return value.
        /// </summary>
        Boolean Initialize(IConnectorEditorFrame connectorEditorFrame);

        /// <summary>
        /// Parameter ids are Int64, which matches the long Constants.PARAM_ID_DATA_EXCHANGE_ENABLE.
        /// </summary>
        Boolean ContainsParam(Int64 paramId);
    }
}
