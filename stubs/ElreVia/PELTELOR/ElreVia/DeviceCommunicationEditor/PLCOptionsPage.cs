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
    public class PLCOptionsPage : UserControl, IEditorPage
    {
        IDeviceEditorFrame _deviceEditor;
        IUndoManager2 _undoMgr;
        readonly CheckBox _cbUpdateIoInStop = new CheckBox { Text = "Update I/O while in stop", Dock = DockStyle.Top };
        bool _bReloadActive;
        bool _bReloadEditors;

        /// <summary>A page not yet shown in a device's editor (see <see cref="Initialize"/>).</summary>
        public PLCOptionsPage()
        {
            Name = "PLCOptionsPage";
            Controls.Add(_cbUpdateIoInStop);
            _cbUpdateIoInStop.CheckedChanged += (sender, e) => { if (!_bReloadActive) _bReloadEditors = true; };
        }

        public PLCOptionsPage(IDeviceEditorFrame deviceEditor)
            : this()
        {
            Attach(deviceEditor);
        }

        /// <summary>Shows the page in the communication editor of a device (the editor's frame).</summary>
        public void Initialize(ICommunicationEditor communicationEditor)
        {
            if (communicationEditor.DeviceEditorFrame != null)
                Attach(communicationEditor.DeviceEditorFrame);
        }

        /// <summary>The frame of the device's editor the page is in.</summary>
        public IDeviceEditorFrame DeviceEditorFrame
        {
            get { return _deviceEditor; }
            set
            {
                if (value != null && value != _deviceEditor)
                    Attach(value);
            }
        }

        public Control Control
        {
            get { return this; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return "PLC Settings"; }
        }

        void Attach(IDeviceEditorFrame deviceEditor)
        {
            if (_undoMgr != null)
                _undoMgr.AfterEndCompoundAction -= _undoMgr_AfterEndCompoundAction;
            _deviceEditor = deviceEditor;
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
