/*
 * Dialog for creating or editing one communication object. SetConfig (new object) or SetFormData
 * (existing object) loads the shared configuration and, for editing, the object; GetFormData then
 * writes the controls back into that object or into a new one. Each text or channel change re-runs
 * CheckInputData, which marks invalid fields and enables OK only when none are invalid. Choosing a
 * data point type refills the name and function boxes from that type.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorKNX.Resources;

namespace PELTELOR.ElreVia.DeviceEditorKNX.Forms
{
    public partial class CommunicationObjectForm: Form
    {
        /// <summary>
        /// Stays null until SetConfig or SetFormData runs, and while null the channel-in-use check
        /// is skipped.
        /// </summary>
        private KnxConfiguration _config;
        /// <summary>
        /// Null means a new object; otherwise GetFormData updates this same instance and
        /// CheckInputData lets it keep its own channel.
        /// </summary>
        private CommunicationObject _commObject;
        public CommunicationObjectForm()
        {
            InitializeComponent();

            foreach (DataPointType ti in DataPointDictionary.SupportedDataPointTypes)
                _cbDataType.Items.Add(ti);
            // Needs at least one supported type. Selecting it raises SelectedIndexChanged, which
            // fills the name and function boxes from that type.
            _cbDataType.SelectedIndex = 0;
        }
        internal void SetConfig(KnxConfiguration config)
        {
            _config = config;

            // Any exception while setting the range is swallowed, and the previous range stays.
            try
            {
                _numChannelNumber.Minimum = 1;
                _numChannelNumber.Maximum = config.MaxCommunicationObjects;
            }
            catch
            {
            }
            // Picks the lowest free channel, e.g. channels 1 and 2 taken gives 3. The maximum
            // itself is never tried, and if no channel is free the value is left as it was.
            for (uint i = 1; i < config.MaxCommunicationObjects; i++)
            {
                if (!config.CommunicationObjecs.ContainsKey(i))
                {
                    _numChannelNumber.Value = i;
                    break;
                }
            }
        }
        internal void SetFormData(CommunicationObject commObject, KnxConfiguration config)
        {
            try
            {
                _config = config;
                _commObject = commObject;
                _tbName.Text = commObject.Name;
                _tbObjectFunction.Text = commObject.ObjectFunction;

                // If the range or the stored channel is rejected, only this block is skipped and
                // the rest of the fields still load.
                try
                {
                    _numChannelNumber.Minimum = 1;
                    _numChannelNumber.Maximum = config.MaxCommunicationObjects;
                    _numChannelNumber.Value = commObject.ChannelNumber;
                }
                catch
                {
                }

                // Raises SelectedIndexChanged when the selection changes, and that handler
                // overwrites both text boxes, so the object's own texts are set again after it.
                _cbDataType.SelectedItem = DataPointDictionary.GetDataPointType(commObject.KnxDataType.Type, commObject.KnxDataType.SubType);
                _tbName.Text = commObject.Name;
                _tbObjectFunction.Text = commObject.ObjectFunction;

                _rbInput.Checked = commObject.Direction == KNXType.Input;
                _rbOutput.Checked = commObject.Direction == KNXType.Output;

            }
            catch
            {
            }

            // Runs even when loading failed, since the outer catch swallows everything.
            DoControls(this, null);
        }
        internal CommunicationObject GetFormData()
        {
            if (_commObject == null)
            {
                _commObject = new CommunicationObject();
                // A GUID string without hyphens has 32 hex characters; only the first 10 are kept.
                _commObject.Identifier = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 10);
            }

            _commObject.Name = _tbName.Text;
            _commObject.ObjectFunction = _tbObjectFunction.Text;

            if (_cbDataType.SelectedItem != null)
            {
                _commObject.KnxDataType.Type = (_cbDataType.SelectedItem as DataPointType).Type;
                _commObject.KnxDataType.SubType = (_cbDataType.SelectedItem as DataPointType).SubType;
            }
            // The channel is written unchecked; callers rely on OK being enabled only after
            // CheckInputData passes.
            _commObject.ChannelNumber = (uint)_numChannelNumber.Value;

            if (_rbInput.Checked)
                _commObject.Direction = KNXType.Input;
            else
                _commObject.Direction = KNXType.Output;

            return _commObject;
        }
        private void _btOk_Click(object sender, EventArgs e)
        {
            // CheckInputData returns true when there is an error, so the dialog closes only when
            // it returns false.
            if (!CheckInputData())
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void _btCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void DoControls(object sender, EventArgs e)
        {
            var isOutput = _rbOutput.Checked;
            var type = _cbDataType.SelectedItem as DataPointType;
            if (type != null)
            {
                var supportsHysteresis = type.SupportsHysteresis;
            }
        }

        private void _cbDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_cbDataType.SelectedItem != null)
            {
                var type = _cbDataType.SelectedItem as DataPointType;
                _tbName.Text = type.Name;
                _tbObjectFunction.Text = type.IECType;
            }
            DoControls(sender, e);
        }

        private void _tbName_TextChanged(object sender, EventArgs e)
        {
            CheckInputData();
        }

        private void _tbObjectFunction_TextChanged(object sender, EventArgs e)
        {
            CheckInputData();
        }

        private void _numChannelNumber_ValueChanged(object sender, EventArgs e)
        {
            CheckInputData();
        }

        /// <summary>
        /// Returns true if any field is invalid, and sets or clears each field's error icon.
        /// </summary>
        internal bool CheckInputData()
        {
            var inputError = false;
            if (string.IsNullOrEmpty(_tbName.Text))
            {
                errorProvider1.SetError(_tbName, Strings.ErrorEmptyName);
                inputError = true;
            }
            else
                errorProvider1.SetError(_tbName, null);

            if (string.IsNullOrEmpty(_tbObjectFunction.Text))
            {
                errorProvider1.SetError(_tbObjectFunction, Strings.ErrorEmptyFunction);
                inputError = true;
            }
            else
                errorProvider1.SetError(_tbObjectFunction, null);
            var channelNumber = (uint)_numChannelNumber.Value;
            // The channel conflicts only if another object already uses it: for a new object any
            // used channel counts, while an edited object on channel 5 may keep 5 but gets an
            // error on a used 7.
            if (_config?.CommunicationObjecs != null && _config.CommunicationObjecs.ContainsKey(channelNumber)
                && ( ( (_commObject != null) && ( _commObject.ChannelNumber != channelNumber) ) || ( _commObject == null ) )
                )
            {
                errorProvider1.SetError(_numChannelNumber, Strings.ErrorChannelUsed);
                inputError = true;
            }
            else
                errorProvider1.SetError(_numChannelNumber, null);

            // Keeps OK in step with validation after every change.
            _btOk.Enabled = !inputError;

            return inputError;
        }
    }
}
