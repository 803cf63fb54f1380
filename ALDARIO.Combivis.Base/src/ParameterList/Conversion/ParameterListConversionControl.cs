// Written for this build: the settings control of part 091's parameter-list conversion dialog (mode, options, devices).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;

namespace ALDARIO.Combivis.Base.ParameterList.Conversion
{
    /// <summary>
    /// Lets the user pick the conversion mode, whether to overwrite the list and convert ARRAY/STRUCT parameters,
    /// and the devices (of the list's entries) whose parameters are converted. The input is valid with a mode and at
    /// least one device chosen.
    /// </summary>
    public class ParameterListConversionControl : UserControl
    {
        private readonly ComboBox _mode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private readonly CheckBox _overwrite = new CheckBox { Text = "Overwrite the existing list", Dock = DockStyle.Top };
        private readonly CheckBox _arrayAndStruct = new CheckBox { Text = "Convert ARRAY and STRUCT parameters", Dock = DockStyle.Top };
        private readonly CheckedListBox _devices = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private IParameterList _parameterList;
        private bool _inputValid;

        public ParameterListConversionControl()
        {
            foreach (ParameterListConversionMode mode in Enum.GetValues(typeof(ParameterListConversionMode)))
                if (mode != ParameterListConversionMode.Invalid)
                    _mode.Items.Add(mode);
            Controls.Add(_devices);
            Controls.Add(_arrayAndStruct);
            Controls.Add(_overwrite);
            Controls.Add(_mode);
            _mode.SelectedIndexChanged += (s, e) => updateValid();
            _devices.ItemCheck += (s, e) => BeginInvokeIfCreated(updateValid);
        }

        public event EventHandler InputValidChanged;

        public bool InputValid
        {
            get { return _inputValid; }
            private set
            {
                if (_inputValid != value)
                {
                    _inputValid = value;
                    InputValidChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>The list to convert; setting it lists the devices its parameters belong to (all chosen).</summary>
        public IParameterList ParameterList
        {
            get { return _parameterList; }
            set
            {
                _parameterList = value;
                _devices.Items.Clear();
                if (value != null)
                {
                    foreach (ushort deviceRef in value.Entries.OfType<IDefaultParameterListEntry>().Select(e => (ushort)e.DeviceReference).Distinct().OrderBy(d => d))
                        _devices.Items.Add(new DeviceItem(deviceRef), true);
                }
                updateValid();
            }
        }

        /// <summary>The chosen mode (Invalid without one).</summary>
        public ParameterListConversionMode Mode
        {
            get { return _mode.SelectedItem == null ? ParameterListConversionMode.Invalid : (ParameterListConversionMode)_mode.SelectedItem; }
            set { _mode.SelectedItem = value == ParameterListConversionMode.Invalid ? null : (object)value; updateValid(); }
        }

        public bool OverwriteExistingList { get { return _overwrite.Checked; } set { _overwrite.Checked = value; } }

        public bool ConvertArrayAndStruct { get { return _arrayAndStruct.Checked; } set { _arrayAndStruct.Checked = value; } }

        /// <summary>Chooses or leaves out one device of the list.</summary>
        public void SetDeviceChosen(ushort deviceReference, bool chosen)
        {
            for (int i = 0; i < _devices.Items.Count; i++)
                if (((DeviceItem)_devices.Items[i]).DeviceReference == deviceReference)
                    _devices.SetItemChecked(i, chosen);
            updateValid();
        }

        public ParameterListConversionSettings GetConversionSettings()
        {
            var filter = new SortedList<ushort, bool>();
            for (int i = 0; i < _devices.Items.Count; i++)
                filter[((DeviceItem)_devices.Items[i]).DeviceReference] = _devices.GetItemChecked(i);
            return new ParameterListConversionSettings(Mode, ConvertArrayAndStruct, OverwriteExistingList, filter, _parameterList);
        }

        private void BeginInvokeIfCreated(Action action)
        {
            // ItemCheck is raised before the check state changes: look again once it has.
            if (IsHandleCreated)
                BeginInvoke(action);
            else
                action();
        }

        private void updateValid()
        {
            bool anyDevice = false;
            for (int i = 0; i < _devices.Items.Count; i++)
                anyDevice |= _devices.GetItemChecked(i);
            InputValid = _parameterList != null && Mode != ParameterListConversionMode.Invalid && anyDevice;
        }

        private class DeviceItem
        {
            public DeviceItem(ushort deviceReference) { DeviceReference = deviceReference; }

            public ushort DeviceReference { get; private set; }

            public override string ToString()
            {
                string name = null;
                try { name = ObjectAndDeviceTreeHelper.GetDeviceName(DeviceReference); } catch (Exception) { }
                return string.IsNullOrEmpty(name) ? DeviceReference.ToString() : string.Format("{0}: {1}", DeviceReference, name);
            }
        }
    }
}
