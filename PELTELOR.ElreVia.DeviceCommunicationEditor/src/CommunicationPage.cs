// Written for this build: the device communication editor's own classic communication page (not shipped), in its plainest working form.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>The classic communication page: the gateway and the device address of the device's communication settings.</summary>
    public class CommunicationPage : UserControl, IEditorPage, IDeviceCommunicationEditor
    {
        readonly DeviceCommunicationEditor _editor;
        readonly Label _labelPath = new Label { Dock = DockStyle.Top, AutoSize = true };

        public CommunicationPage(DeviceCommunicationEditor editor)
        {
            _editor = editor;
            Name = "CommunicationPage";
            Controls.Add(_labelPath);
        }

        public event EventHandler ActivePathChanged;

        /// <summary>The active path as shown: "gateway guid: address" (empty without one).</summary>
        public string ActivePathText { get { return _labelPath.Text; } }

        public IDeviceObject GetDeviceObject(bool bToModify)
        {
            return _editor.GetDeviceObject(bToModify);
        }

        /// <summary>Sets the active path of the device and shows it.</summary>
        public bool SetActivePath(Guid guidGateway, string stIdentifier, DeviceTrackingMode mode, out Exception exception)
        {
            bool bOk = _editor.SetActivePath(guidGateway, stIdentifier, mode, true, null, null, out exception);
            Reload();
            if (bOk)
                ActivePathChanged?.Invoke(this, EventArgs.Empty);
            return bOk;
        }

        public void Reload()
        {
            IDeviceObject dev = _editor.GetDeviceObject(false);
            ICommunicationSettings settings = dev?.CommunicationSettings;
            _labelPath.Text = settings == null || settings.Address == null ? string.Empty : settings.Gateway + ": " + settings.Address;
        }

        public Control Control { get { return this; } }

        public Icon Icon { get { return null; } }

        public string PageName { get { return Strings.CommunicationPageName; } }
    }
}
