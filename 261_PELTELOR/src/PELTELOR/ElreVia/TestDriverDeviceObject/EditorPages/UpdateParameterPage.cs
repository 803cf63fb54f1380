/*
 * Edits one parameter test step. The user names a device or explicit connector by path, picks
 * device or host parameter, a connector, a parameter ID and optionally a sub-element, and these
 * choices are held in a ParameterTestModel bound to the controls. Reload fills the model from the
 * test action and then resolves the path, which cascades through UpdateDevicePath,
 * UpdateConnectors, UpdateParameters, UpdateParameterSet and UpdateSubElements; each step rebuilds
 * its combo box and lookup dictionary and selects the entry matching the current ID, or the first
 * entry. Edits in the ID boxes select the matching combo item, and combo selections write back to
 * the model.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using PELTELOR.ElreVia.TestManager.Editor;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestDriverShared.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
	using Util = PELTELOR.ElreVia.TestDriverShared.DeviceObject.Util; // this build: the host's namespace PELTELOR.ElreVia.Util hides the type otherwise
    public partial class UpdateParameterPage : UserControl, ITestCaseConfiguratorPage
    {
        /// <summary>
        /// Set once in the constructor; it is a TimeoutParameterTestModel only for CheckOnline, so
        /// the timeout binding in Reload can share the same instance.
        /// </summary>
        private readonly ParameterTestModel _model;
        private readonly ParameterAction _actionType;
        /// <summary>
        /// Source and target of the model's LoadFrom and SaveTo, through a TestCaseData wrapper.
        /// </summary>
        private ITestAction _action;
        /// <summary>
        /// At most one of these two is non-null, which UpdateDevicePath asserts; both are null when
        /// the path is empty.
        /// </summary>
        private IDeviceObject _device;
        private IExplicitConnector _explicitConnector;
        /// <summary>
        /// Connector adapters keyed by ConnectorID, rebuilt by UpdateConnectors; null unless a
        /// device is set and the host radio button is checked.
        /// </summary>
        private Dictionary<int, ConnectorAdapter> _connectors;
        /// <summary>
        /// Parameter adapters keyed by ParamID; null when no parameter set applies. A duplicate ID
        /// keeps the adapter seen last.
        /// </summary>
        private Dictionary<long, ParameterAdapter> _parameters;
        /// <summary>
        /// Sub-element adapters keyed by Identifier. Null means no parameter set is known, so free
        /// entry is allowed; an empty dictionary means the chosen parameter has no sub-elements.
        /// </summary>
        private Dictionary<string, ElementAdapter> _subElements;
        /// <summary>
        /// Chooses which value group box is shown and which model type is created.
        /// </summary>
        public enum ParameterAction { Update = 0, CheckOnline, UpdateOnline };

        /// <summary>
        /// Used by the visual designer.
        /// </summary>
        public UpdateParameterPage()
        {
            InitializeComponent();

            // The ID text boxes use CustomSource auto-completion, and their collections are
            // cleared and refilled each time the parameter or sub-element lists are rebuilt.
            _paramIDTextBox.AutoCompleteCustomSource = new AutoCompleteStringCollection();
            _subElementIdTextBox.AutoCompleteCustomSource = new AutoCompleteStringCollection();
        }

        /// <summary>
        /// Creates a new <ref>UpdateParameterPage</ref> using data from the given <ref>action</ref>.
        /// </summary>
        /// <param name="action"></param>
        public UpdateParameterPage(ITestAction action, ParameterAction actionType)
            : this()
        {
            _action = action;
            _actionType = actionType;
            // CheckOnline needs the extra Timeout property bound to the timeout numeric box; the
            // other actions use the plain model.
            if (_actionType == ParameterAction.CheckOnline)
                _model = new TimeoutParameterTestModel();
            else
                _model = new ParameterTestModel();

            // Exactly one of the three value group boxes is visible, because the three comparisons
            // are mutually exclusive.
            updateParamGroupBox.Visible = _actionType == ParameterAction.Update;
            checkOnlineGroupBox.Visible = _actionType == ParameterAction.CheckOnline;
            updateOnlineGroupBox.Visible = _actionType == ParameterAction.UpdateOnline;

            // Removed again in Dispose, in the designer part of this class.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += Projects_PrimaryProjectSwitched;
        }

        /// <summary>
        /// A project switch can change what the path resolves to, so the device, connectors and
        /// parameters are resolved again.
        /// </summary>
        private void Projects_PrimaryProjectSwitched(ElreVia.Core.IProject oldProject, ElreVia.Core.IProject newProject)
        {
            UpdateDevicePath();
        }

        /// <summary>
        /// Always null.
        /// </summary>
        public string PageName
        {
            get
            {
                return null;;
            }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// BeginInit and EndInit bracket the load so the binding source takes the fully loaded
        /// model in one step; EndInit still runs if LoadFrom throws.
        /// </summary>
        public void Reload()
        {
            try
            {
                ((System.ComponentModel.ISupportInitialize)_parameterTestModelBindingSource).BeginInit();
                TestCaseData testData = new TestCaseData(_action);
                _model.LoadFrom(testData);

                _parameterTestModelBindingSource.DataSource = _model;
            }
            finally
            {
                ((System.ComponentModel.ISupportInitialize)_parameterTestModelBindingSource).EndInit();
            }
            // Only CheckOnline needs this, since only there is the model a
            // TimeoutParameterTestModel.
            if (_actionType == ParameterAction.CheckOnline)
                _timeoutParameterTestModelBindingSource.DataSource = _model;

            // Runs after binding so the path text box already holds the loaded DevicePath, which
            // UpdateDevicePath reads.
            UpdateDevicePath();
        }

        /// <summary>
        /// Copies the model into the action and always reports success, with an empty message and
        /// no failed control.
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            TestCaseData data = new TestCaseData(_action);
            _model.SaveTo(data);
            stMessage = string.Empty;
            failedControl = null;
            return true;
        }

        /// <summary>
        /// Reports no standard command as supported for any guid, while ExecuteStandardCommand
        /// throws for every guid.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Writes the path both into the model and into the text box, because UpdateDevicePath
        /// reads the text box, not the model.
        /// </summary>
        private void currentPathButton_Click(object sender, EventArgs e)
        {
            string devicePath = Util.GetCurrentDevicePath();
            _model.DevicePath = devicePath;
            _deviceTextBox.Text = devicePath;

            UpdateDevicePath();
        }

        private void UpdateDevicePath()
        {
            // Whitespace-only text counts as empty and clears both the device and the explicit
            // connector.
            string devicePath = _deviceTextBox.Text.Trim();

            if (string.IsNullOrEmpty(devicePath))
            {
                _device = null;
                _explicitConnector = null;
            }
            else
            {
                // The result is cast to IObject and then tested against both interfaces, so an
                // object that is neither leaves both fields null.
                IObject deviceObject = (IObject)Util.GetDeviceOrConnectorFromPath(devicePath);

                _device = deviceObject as IDeviceObject;
                _explicitConnector = deviceObject as IExplicitConnector;
            }
            
            // A path resolves to a device or an explicit connector, never both.
            Debug.Assert(_explicitConnector == null || _device == null);

            UpdateConnectors();
        }

        /// <summary>
        /// Rebuilds the connector list and selection, then refreshes the enable flags and the
        /// parameter list, which depend on it.
        /// </summary>
        private void UpdateConnectors()
        {
            ConnectorAdapter currectConnector = null;
            _connectorsComboBox.Items.Clear();

            // The connector list is only needed for host parameters of a device; an explicit
            // connector supplies its host parameters directly.
            if (_device == null || !_hostRadioButton.Checked)
            {
                _connectors = null;
            }
            else
            {
                _connectors = new Dictionary<int, ConnectorAdapter>();

                foreach (IConnector connector in _device.Connectors)
                {
                    ConnectorAdapter connectorAdapter = new ConnectorAdapter(connector);
                    _connectors[connectorAdapter.ConnectorID] = connectorAdapter;

                    // Keeps the connector whose ID equals the current numeric value. Example:
                    // connectors 1 and 2 with value 2 select connector 2.
                    if (connectorAdapter.ConnectorID == _connectorIDNumericUpDown.Value)
                        currectConnector = connectorAdapter;

                    _connectorsComboBox.Items.Add(connectorAdapter);
                }
            }

            // Without a match, the first connector is chosen. Example: connectors 1 and 2 with
            // value 0 select 1 and set the numeric box to 1, which also raises its ValueChanged
            // handler.
            if (currectConnector == null && _connectors != null && _connectors.Count > 0)
            {
                currectConnector = _connectorsComboBox.Items[0] as ConnectorAdapter;

                _connectorIDNumericUpDown.Value = currectConnector.ConnectorID;
            }
            // Null clears the combo selection when no connector list applies.
            _connectorsComboBox.SelectedItem = currectConnector;

            EnableControlFlags();
            UpdateParameters();
        }

        /// <summary>
        /// Picks the parameter set: the device set for device parameters, the current connector's
        /// host set for a device's host parameters, or the explicit connector's host set; otherwise
        /// null, which empties the list.
        /// </summary>
        private void UpdateParameters()
        {
            if (_device != null)
            {
                if (_model.IsDeviceParameter)
                {
                    UpdateParameterSet(_device.DeviceParameterSet);
                    return;
                }

                IConnector connector = GetCurrentConnector();
                if (connector != null)
                {
                    UpdateParameterSet(connector.HostParameterSet);
                    return;
                }
            }
            else if (_explicitConnector != null)
            {
                // explicit connector? always host param
                UpdateParameterSet(_explicitConnector.HostParameterSet);
                return;
            }

            UpdateParameterSet(null);
        }

        /// <summary>
        /// Fills the parameter combo and ID auto-completion from paramSet, then selects the
        /// parameter whose ID equals the typed ID, or the first one.
        /// </summary>
        private void UpdateParameterSet(IParameterSet paramSet)
        {
            ParameterAdapter currectParam = null;
            _parametersComboBox.Items.Clear();

            _paramIDTextBox.AutoCompleteCustomSource.Clear();

            // With no set, the typed ID text is left as it is.
            if (paramSet == null)
            {
                _parameters = null;
            }
            else
            {
                long paramID;
                // Parsed once before the loop. Text that is not a long never matches, so the first
                // parameter is then chosen.
                bool parsedParamID = long.TryParse(_paramIDTextBox.Text, out paramID);
                _parameters = new Dictionary<long, ParameterAdapter>();

                foreach (IParameter param in paramSet)
                {
                    ParameterAdapter paramAdapter = new ParameterAdapter(param);
                    _parameters[paramAdapter.ParamID] = paramAdapter;

                    if (parsedParamID && paramAdapter.ParamID == paramID)
                        currectParam = paramAdapter;

                    _paramIDTextBox.AutoCompleteCustomSource.Add(paramAdapter.ParamID.ToString(CultureInfo.InvariantCulture));

                    _parametersComboBox.Items.Add(paramAdapter);
                }
            }

            // An empty or absent parameter set disables the combo but not the ID text box.
            _parametersComboBox.Enabled = _parameters != null && _parameters.Count > 0;

            // Example: text "7" with parameters 3 and 5 gives no match, so 3 is selected and the
            // text becomes "3". Setting the text raises TextChanged, which syncs the combo and
            // rebuilds the sub-elements.
            if (currectParam == null && _parameters != null && _parameters.Count > 0)
            {
                currectParam = _parametersComboBox.Items[0] as ParameterAdapter;

                _paramIDTextBox.Text = currectParam.ParamID.ToString(CultureInfo.InvariantCulture);
            }
            else if (currectParam == null && _parameters != null)
            {
                // A set that exists but is empty clears the ID, because no ID in it can be valid.
                _paramIDTextBox.Text = "";
            }
            _parametersComboBox.SelectedItem = currectParam;

            // Also called when paramSet is null, so the sub-element controls always follow the
            // parameter state.
            UpdateSubElements();
        }

        /// <summary>
        /// Rebuilds the sub-element list for the parameter whose ID is typed, and decides whether
        /// the sub-element controls are enabled.
        /// </summary>
        private void UpdateSubElements()
        {
            ElementAdapter currectElement = null;
            _subElements = null;
            _subElementNameComboBox.Items.Clear();
            
            _subElementIdTextBox.AutoCompleteCustomSource.Clear();

            IParameterSet paramSet = null;
            string subElementID;
            long paramID;
            // The explicit connector is checked first here, while UpdateParameters checks the
            // device first; both fields are never set together.
            if (_explicitConnector != null)
                paramSet = _explicitConnector.HostParameterSet;
            else if (_model.IsDeviceParameter && _device != null)
                paramSet = _device.DeviceParameterSet;
            else
            {
                IConnector connector = GetCurrentConnector();
                if (connector != null)
                    paramSet = connector.HostParameterSet;
            }

            // Trimmed so that surrounding spaces still match an Identifier.
            subElementID = _subElementIdTextBox.Text.Trim();
            if (paramSet != null)
            {
                _subElements = new Dictionary<string, ElementAdapter>();

                // An unparsable ID, an unknown ID or a parameter without sub-elements leaves the
                // dictionary empty, which disables the group below.
                if (long.TryParse(_paramIDTextBox.Text, out paramID))
                {
                    IParameter parameter = GetParam(paramSet, paramID);

                    if (parameter != null  && parameter.HasSubElements)
                    {
                        foreach (IDataElement subElement in parameter.SubElements)
                        {
                            ElementAdapter subElementAdapter = new ElementAdapter(subElement);
                            _subElements[subElementAdapter.Identifier] = subElementAdapter;
                            if (subElementAdapter.Identifier == subElementID)
                                currectElement = subElementAdapter;

                            _subElementIdTextBox.AutoCompleteCustomSource.Add(subElementAdapter.Identifier);

                            _subElementNameComboBox.Items.Add(subElementAdapter);
                        }
                    }
                }
            }

            // are subelements allowed on this?
            if (_subElements == null)
            {
                // No parameter set is resolved, so an ID can still be typed freely but there is no
                // list to choose from.
                _subElementGroupBox.Enabled = true;
                _subElementIdTextBox.Enabled = true;
                _subElementNameComboBox.Enabled = false;
            }
            else
            {
                // no subelements found? disable control
                if (_subElements.Count == 0)
                {
                    // The sub-element text is cleared so no stale ID stays in the model for a
                    // parameter that has none.
                    _subElementGroupBox.Enabled = false;
                    _subElementIdTextBox.Enabled = false;
                    _subElementNameComboBox.Enabled = false;
                    _subElementIdTextBox.Text = "";
                }
                else
                {
                    _subElementGroupBox.Enabled = true;
                    _subElementIdTextBox.Enabled = true;
                    _subElementNameComboBox.Enabled = true;

                    // Example: typed "x" with sub-elements "a" and "b" gives no match, so "a" is
                    // selected and written into the text box.
                    if (currectElement == null)
                    {
                        currectElement = _subElementNameComboBox.Items[0] as ElementAdapter;

                        _subElementIdTextBox.Text = currectElement.Identifier;
                    }
                    if (currectElement != null)
                    {
                        _subElementNameComboBox.SelectedItem = currectElement;
                    }
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first parameter with the given Id, or null when none
        /// matches.
        /// </summary>
        private IParameter GetParam(IParameterSet parameterSet, long paramID)
        {
            foreach (IParameter param in parameterSet)
            {
                if (param.Id == paramID)
                    return param;
            }
            return null;
        }

        /// <summary>
        /// Looks up the connector chosen in the numeric box among the device's connectors; returns
        /// null when there is no device or no connector has that ID.
        /// </summary>
        private IConnector GetCurrentConnector()
        {
            // The numeric box spans the int range, so this cast does not overflow.
            int connectorID = (int)_connectorIDNumericUpDown.Value;
            if (_device != null)
            {
                foreach (IConnector connector in _device.Connectors)
                {
                    if (connectorID == connector.ConnectorId)
                    {
                        return connector;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Connector controls apply only to host parameters of a device. An explicit connector
        /// fixes the source, so the device and host choice is locked.
        /// </summary>
        private void EnableControlFlags()
        {
            _hostConnectorGroupBox.Enabled = _model.IsHostParameter && _explicitConnector == null;
            _connectorIDNumericUpDown.Enabled = _model.IsHostParameter && _explicitConnector == null;
            // The combo also needs a non-empty connector list, while the numeric ID box stays
            // editable without one.
            _connectorsComboBox.Enabled = _model.IsHostParameter && _device != null && _connectors != null && _connectors.Count > 0;
            _deviceRadioButton.Enabled = _explicitConnector == null;
            _hostRadioButton.Enabled = _explicitConnector == null;
        }

        /// <summary>
        /// Fills the UI elements.
        /// </summary>
        private void _connectorIDNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            ConnectorAdapter connectorAdapter;
            // An ID with no matching connector clears the combo selection, but the typed ID is
            // kept.
            if (_connectors != null && _connectors.TryGetValue((int)_connectorIDNumericUpDown.Value, out connectorAdapter))
            {
                if (connectorAdapter != _connectorsComboBox.SelectedItem)
                    _connectorsComboBox.SelectedItem = connectorAdapter;
            }
            else
            {
                _connectorsComboBox.SelectedItem = null;
            }
            
            // The connector decides the host parameter set, so the parameter list is rebuilt.
            UpdateParameters();
        }

        private void _paramIDTextBox_TextChanged(object sender, EventArgs e)
        {
            long paramID;
            ParameterAdapter paramAdapter;

            // The ID must parse as a long and be present in the current parameter list; otherwise
            // the combo shows no selection.
            if (_parameters != null && long.TryParse(_paramIDTextBox.Text.Trim(), out paramID) && _parameters.TryGetValue(paramID, out paramAdapter))
            {
                if (paramAdapter != _parametersComboBox.SelectedItem)
                    _parametersComboBox.SelectedItem = paramAdapter;
            }
            else
            {
                _parametersComboBox.SelectedItem = null;
            }

            // Sub-elements belong to one parameter, so they are rebuilt for every change of the ID
            // text.
            UpdateSubElements();
        }

        /// <summary>
        /// Only syncs the combo; it does not rebuild any list.
        /// </summary>
        private void _subElementIdTextBox_TextChanged(object sender, EventArgs e)
        {
            ElementAdapter elementAdapter;

            if (_subElements != null && _subElements.TryGetValue(_subElementIdTextBox.Text.Trim(), out elementAdapter))
            {
                if (elementAdapter != _subElementNameComboBox.SelectedItem)
                    _subElementNameComboBox.SelectedItem = elementAdapter;
            }
            else
            {
                _subElementNameComboBox.SelectedItem = null;
            }
        }

        private void _connectorsComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            ConnectorAdapter adapter = _connectorsComboBox.SelectedItem as ConnectorAdapter;
            // Writes the model only when the ID differs, so a selection that already matches
            // leaves the model alone.
            if (adapter != null && adapter.ConnectorID != _model.ConnectorID)
                _model.ConnectorID = adapter.ConnectorID;
        }

        private void _parametersComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            ParameterAdapter paramAdapter = _parametersComboBox.SelectedItem as ParameterAdapter;
            if (paramAdapter != null)
            {
                string paramID = paramAdapter.ParamID.ToString(CultureInfo.InvariantCulture);
                // Compared against the trimmed model value, so an ID that differs only by spaces
                // is not written again.
                if (paramID != _model.ParamID.Trim())
                    _model.ParamID = paramID;
            }
        }

        private void _subElementNameComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            ElementAdapter elementAdapter = _subElementNameComboBox.SelectedItem as ElementAdapter;
            if (elementAdapter != null)
            {
                // Identifier is compared as a string and used as the dictionary key, so this
                // yields the same text.
                string subElementID = elementAdapter.Identifier.ToString(CultureInfo.InvariantCulture);
                if (subElementID != _model.SubElementID)
                    _model.SubElementID = subElementID;
            }
        }

        /// <summary>
        /// The path is resolved when the text box is validated, not on every keystroke.
        /// </summary>
        private void _deviceTextBox_Validated(object sender, EventArgs e)
        {
            UpdateDevicePath();
        }

        /// <summary>
        /// Both radio buttons share this handler, so switching between them can run it twice, once
        /// for each button.
        /// </summary>
        private void _deviceOrHostRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // The model keeps IsHostParameter as the opposite of IsDeviceParameter, which the next
            // assertion checks.
            _model.IsDeviceParameter = _deviceRadioButton.Checked;

            Debug.Assert(_model.IsHostParameter == _hostRadioButton.Checked);

            // Switching between device and host parameter changes whether connectors are listed
            // and which parameter set applies.
            UpdateConnectors();
        }
    }
}
