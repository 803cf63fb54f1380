// Stand-in of the host (IDE core) type PLCOptionsPage of the device communication editor: a plain replacement so the parts run; not the real host.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// The PLC options page of a device's communication editor. When a change of the project ends (a compound action of
    /// the undo manager), the page is shown anew; after a change of one of its options the open editors of the device are
    /// reloaded too (at once).
    /// </summary>
    public class PLCOptionsPage : UserControl
    {
        readonly IDeviceEditorFrame _deviceEditor;
        readonly IUndoManager2 _undoMgr;
        readonly CheckBox _cbUpdateIoInStop = new CheckBox { Text = "Update I/O while in stop", Dock = DockStyle.Top };
        bool _bReloadActive;
        bool _bReloadEditors;

        public PLCOptionsPage(IDeviceEditorFrame deviceEditor)
        {
            _deviceEditor = deviceEditor;
            Controls.Add(_cbUpdateIoInStop);
            _cbUpdateIoInStop.CheckedChanged += (sender, e) => { if (!_bReloadActive) _bReloadEditors = true; };
            IDeviceObject device = deviceEditor.GetDeviceObject(false);
            _undoMgr = device?.MetaObject == null ? null : SystemInstances.ObjectMgr.GetUndoManager(device.MetaObject.ProjectHandle) as IUndoManager2;
            if (_undoMgr != null)
                _undoMgr.AfterEndCompoundAction += _undoMgr_AfterEndCompoundAction;
        }

        /// <summary>How often the page was shown anew.</summary>
        public int ReloadCount { get; private set; }

        /// <summary>Shows the page anew.</summary>
        public void Reload()
        {
            _bReloadActive = true;
            try
            {
                ReloadCount++;
            }
            finally
            {
                _bReloadActive = false;
            }
        }

        void _undoMgr_AfterEndCompoundAction(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;
            if (_bReloadEditors)
            {
                _bReloadEditors = false;
                IDeviceObject device = _deviceEditor.GetDeviceObject(false);
                foreach (IEditor editor in SystemInstances.Engine.EditorManager.GetEditors())
                {
                    IMetaObjectStub host = GetHostStub(editor.ProjectHandle, editor.ObjectGuid);
                    if (device != null && host != null && host.ObjectGuid == device.MetaObject.ObjectGuid)
                        editor.Reload();
                }
            }
            Reload();
        }

        /// <summary>The device or explicit connector the object is (or is below); null when there is none above it.</summary>
        static IMetaObjectStub GetHostStub(int nProjectHandle, Guid objectGuid)
        {
            for (Guid current = objectGuid; current != Guid.Empty;)
            {
                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, current);
                if (stub == null)
                    return null;
                if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType) || typeof(IExplicitConnector).IsAssignableFrom(stub.ObjectType))
                    return stub;
                current = stub.ParentObjectGuid;
            }
            return null;
        }
    }
}
