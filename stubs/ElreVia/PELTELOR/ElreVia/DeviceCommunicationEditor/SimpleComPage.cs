// Stand-in of the host (IDE core) type SimpleComPage of the device communication editor: a plain replacement so the parts run; not the real host.
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// The simple communication page of a device's editor: the controllers found on the network in a list; the one
    /// chosen is described below it (one line per description item, "name: value").
    /// </summary>
    public class SimpleComPage : UserControl, PELTELOR.ElreVia.DeviceEditor.IEditorPage, IDeviceCommunicationEditor
    {
        readonly IDeviceCommunicationEditor _comEditor;
        readonly ComboBox _comboPlcs = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        readonly ListBox _listDescription = new ListBox { Dock = DockStyle.Fill };

        /// <summary>The page of a device's communication editor (the device is the editor frame's).</summary>
        public SimpleComPage(PELTELOR.ElreVia.DeviceEditor.ICommunicationEditor comEditor)
            : this(new FrameEditor(comEditor))
        {
        }

        public SimpleComPage(IDeviceCommunicationEditor comEditor)
        {
            Name = "SimpleComPage";
            _comEditor = comEditor;
            Controls.Add(_listDescription);
            Controls.Add(_comboPlcs);
            _comboPlcs.SelectedIndexChanged += _comboPlcs_SelectedIndexChanged;
        }

        /// <summary>Adds a controller found on the network to the list.</summary>
        public void AddPlc(OnlineDeviceEventArgs plc)
        {
            _comboPlcs.Items.Add(plc);
        }

        /// <summary>The controller chosen in the list (its index; -1 for none).</summary>
        public int SelectedPlcIndex
        {
            get { return _comboPlcs.SelectedIndex; }
            set { _comboPlcs.SelectedIndex = value; }
        }

        /// <summary>The lines describing the chosen controller.</summary>
        public string[] DescriptionLines
        {
            get { return _listDescription.Items.Cast<string>().ToArray(); }
        }

        void _comboPlcs_SelectedIndexChanged(object sender, EventArgs e)
        {
            var plc = _comboPlcs.SelectedItem as OnlineDeviceEventArgs;
            if (plc != null)
                UpdatePlcDescription(plc);
        }

        public event EventHandler ActivePathChanged;

        /// <summary>The device of the editor the page is in.</summary>
        public PELTELOR.ElreVia.DeviceObject.IDeviceObject GetDeviceObject(bool bToModify)
        {
            return _comEditor.GetDeviceObject(bToModify);
        }

        /// <summary>Shows the controller chosen anew (the list of controllers found stays).</summary>
        public void Reload()
        {
            var plc = _comboPlcs.SelectedItem as OnlineDeviceEventArgs;
            if (plc != null)
                UpdatePlcDescription(plc);
        }

        /// <summary>The page keeps nothing of its own to write into the device (a chosen path is set when chosen).</summary>
        public void Save(bool bCommit)
        {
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
            get { return "Communication Settings"; }
        }

        /// <summary>The device of a communication editor, reached through its frame.</summary>
        sealed class FrameEditor : IDeviceCommunicationEditor
        {
            readonly PELTELOR.ElreVia.DeviceEditor.ICommunicationEditor _editor;

            internal FrameEditor(PELTELOR.ElreVia.DeviceEditor.ICommunicationEditor editor)
            {
                _editor = editor;
            }

            public event EventHandler ActivePathChanged;

            public PELTELOR.ElreVia.DeviceObject.IDeviceObject GetDeviceObject(bool bToModify)
            {
                return _editor.DeviceEditorFrame?.GetDeviceObject(bToModify);
            }
        }

        void UpdatePlcDescription(OnlineDeviceEventArgs data)
        {
            _listDescription.Items.Clear();
            foreach (Tuple<string, string> description in data.Descriptions)
                _listDescription.Items.Add(description.Item1 + ": " + description.Item2);
        }
    }
}
