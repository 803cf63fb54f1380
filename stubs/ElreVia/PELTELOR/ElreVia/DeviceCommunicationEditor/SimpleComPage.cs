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
    public class SimpleComPage : UserControl
    {
        readonly IDeviceCommunicationEditor _comEditor;
        readonly ComboBox _comboPlcs = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        readonly ListBox _listDescription = new ListBox { Dock = DockStyle.Fill };

        public SimpleComPage(IDeviceCommunicationEditor comEditor)
        {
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

        void UpdatePlcDescription(OnlineDeviceEventArgs data)
        {
            _listDescription.Items.Clear();
            foreach (Tuple<string, string> description in data.Descriptions)
                _listDescription.Items.Add(description.Item1 + ": " + description.Item2);
        }
    }
}
