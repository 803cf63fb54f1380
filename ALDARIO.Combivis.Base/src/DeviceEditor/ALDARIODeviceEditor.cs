// Written for this build (family code, from its callers in 091's parameter search): the editor of an ALDARIO device, with its two parameter pages.
using System;
using PELTELOR.ElreVia.DeviceEditor;

namespace ALDARIO.Combivis.Base.DeviceEditor
{
    /// <summary>The editor of an ALDARIO device: its frame in the host and its inverter and operator parameter pages.</summary>
    public class ALDARIODeviceEditor : IKEBDeviceEditor
    {
        /// <summary>Raised when a device editor is opened (new frame set) or closed (new frame null).</summary>
        public static event EventHandler<EventArgsIDeviceEditorFrame> ALDARIODeviceEditorOpenedOrClosed;

        private IDeviceEditorFrame _deviceEditorFrame;

        public ALDARIODeviceEditor()
        {
            PageInverterParameter = new ALDARIOParamListEditorPage(this, "Inverter parameters");
            PageOperatorParameter = new ALDARIOParamListEditorPage(this, "Operator parameters");
        }

        public ALDARIOParamListEditorPage PageInverterParameter { get; private set; }

        public ALDARIOParamListEditorPage PageOperatorParameter { get; private set; }

        /// <summary>The frame the editor is shown in; setting it tells the listeners (opened: a frame, closed: null).</summary>
        public IDeviceEditorFrame DeviceEditorFrame
        {
            get { return _deviceEditorFrame; }
            set
            {
                var old = _deviceEditorFrame;
                _deviceEditorFrame = value;
                ALDARIODeviceEditorOpenedOrClosed?.Invoke(this, new EventArgsIDeviceEditorFrame(this, old, value));
            }
        }
    }
}
