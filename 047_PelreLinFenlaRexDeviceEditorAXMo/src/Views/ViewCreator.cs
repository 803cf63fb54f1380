/*
 * Builds the hardware I/O view for the device behind a connector editor. It loads the pin
 * descriptions for that device, lets ViewConfigMatcher pick the view type by GUID, and has the
 * component manager create the view.
 */
using PelreLin.FenlaRex.DeviceEditor.AXModules.Loader;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Views;

public class ViewCreator
{
    private readonly IConnectorEditorFrame2 _connectorEditorFrame;

    /// <summary>
    /// The frame stays null when the editor is null or its frame is not an IConnectorEditorFrame2,
    /// and Create then returns null.
    /// </summary>
    public ViewCreator(IConnectorEditor deviceEditor)
    {
        if (deviceEditor != null)
        {
            _connectorEditorFrame = deviceEditor.ConnectorEditorFrame as IConnectorEditorFrame2;
        }
    }

    public DiaViewBase Create()
    {
        if (_connectorEditorFrame == null)
        {
            return null;
        }

        var device = _connectorEditorFrame.GetAssociatedDeviceObject(false);

        var pinDesLoader = new PinDescriptionLoader();
        pinDesLoader.Load(device);

        // 根据设备和描述文件进行视图匹配，寻找对应的视图。
        var guid = ViewConfigMatcher.Instance.GetViewGuid(device);
        DiaViewBase view = null;

        // Guid.Empty means no view matches the device, so null is returned and the hosting page
        // shows nothing.
        if (!guid.Equals(Guid.Empty))
        {
            view = ComponentManager.Singleton.CreateInstance<DiaViewBase>(guid);
            view.Initialize(pinDesLoader, _connectorEditorFrame);
        }
        return view;
    }
}
