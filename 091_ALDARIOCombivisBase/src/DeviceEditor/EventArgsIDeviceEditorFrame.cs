using System;
using PELTELOR.ElreVia.DeviceEditor;

namespace ALDARIO.Combivis.Base.DeviceEditor
{
    /// <summary>
    /// EventArgs to give an IDeviceEditorFrame without beeing dependant to coupled deviceplugins
    /// </summary>
    public class EventArgsIDeviceEditorFrame : EventArgs
    {
        /// <summary>
        /// Carries the editor with its frame before and after a change, so handlers do not depend
        /// on device plugin types.
        /// </summary>
        ALDARIODeviceEditor _deviceEditor;
        IDeviceEditorFrame _oldDeviceEditorFrame;
        IDeviceEditorFrame _newDeviceEditorFrame;

        public EventArgsIDeviceEditorFrame(ALDARIODeviceEditor deviceEditor, IDeviceEditorFrame oldDeviceEditorFrame, IDeviceEditorFrame newDeviceEditorFrame)
        {
            _deviceEditor = deviceEditor;
            _oldDeviceEditorFrame = oldDeviceEditorFrame;
            _newDeviceEditorFrame = newDeviceEditorFrame;
        }

        /// <summary>
        /// Gets/Sets the deviceEditor
        /// </summary>
        public ALDARIODeviceEditor DeviceEditor { get => _deviceEditor; set => _deviceEditor = value; }
        /// <summary>
        /// Gets/Sets the old deviceEditorFrame
        /// </summary>
        public IDeviceEditorFrame OldDeviceEditorFrame { get => _oldDeviceEditorFrame; set => _oldDeviceEditorFrame = value; }
        /// <summary>
        /// Gets/Sets the new deviceEditorFrame
        /// </summary>
        public IDeviceEditorFrame NewDeviceEditorFrame { get => _newDeviceEditorFrame; set => _newDeviceEditorFrame = value; }
    }
}
