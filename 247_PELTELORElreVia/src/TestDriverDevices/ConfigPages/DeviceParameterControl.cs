/*
 * Edits a device-parameter reference in a test configuration: a device or explicit connector path,
 * device vs. host parameter, connector id, parameter id and optional sub-element id. A path change
 * or a project switch resolves the path, then one refresh chain runs: connectors, then the
 * parameter set, then sub-elements. Each level rebuilds its combo box, id autocomplete list and
 * lookup dictionary. Combo boxes and id fields keep each other in step through their change
 * handlers, and these handlers re-enter the same chain. Reload, Save and SaveAndValidate move the
 * values to and from ITestDataAccess. Validate turns configuration messages into error marks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;
using System.Globalization;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	public partial class DeviceParameterControl : UserControl
	{
		/// <summary>
		/// Supplies the path picker; it is created at run time and placed in the source table's
		/// first row, second column.
		/// </summary>
		private readonly ISelectObjectControl _selectObjectControl;
		/// <summary>
		/// Set, together with _explicitConnector, from one path lookup in UpdateDevicePath; each
		/// stays null unless the found object has that type.
		/// </summary>
		private IDeviceObject _device;
		private IExplicitConnector _explicitConnector;
		/// <summary>
		/// Maps connector id to its combo item; null when no connector list applies. The id
		/// handlers use it to find the combo item matching a typed or spun value.
		/// </summary>
		private Dictionary<int, ConnectorAdapter> _connectors;
		/// <summary>
		/// Maps parameter id to its combo item; null when no parameter set is known, so typed ids
		/// then just clear the combo selection.
		/// </summary>
		private Dictionary<long, ParameterAdapter> _parameters;
		/// <summary>
		/// Has three states read by UpdateSubElements: null means nothing is known and free text is
		/// allowed; empty means the parameter has no sub-elements; filled means a pick list exists.
		/// </summary>
		private Dictionary<string, ElementAdapter> _subelements;

		public DeviceParameterControl()
		{
			InitializeComponent();

			// Created before the DesignMode return so the autocomplete Clear and AddRange calls in
			// the refresh methods always have a collection to work on.
			_parameterIdTextBox.AutoCompleteCustomSource = new AutoCompleteStringCollection();
			_subelementIdTextBox.AutoCompleteCustomSource = new AutoCompleteStringCollection();

			// When DesignMode is true here, the picker, event hookups and icon padding below are
			// skipped, and Dispose skips the matching unhooks.
			if (this.DesignMode)
				return;

			_selectObjectControl = APEnvironment.CreateSelectObjectControl();
			InitiallizeSelectObject();

			_selectObjectControl.TextChanged += _selectObjectControl_TextChanged;
			// Subscribes to an engine-wide event, so Dispose must unsubscribe or the engine keeps
			// this control alive.
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += Projects_PrimaryProjectSwitched;

			// Negative padding draws the error icon over the right edge of the control instead of
			// beside it.
			_errorProvider.SetIconPadding(_connectorIdNumericUpDown, -30);
			_errorProvider.SetIconPadding(_parameterIdTextBox, -20);
			_errorProvider.SetIconPadding(_subelementIdTextBox, -20);
			// Routes focus loss on the picker into the same page-wide validation as the other
			// inputs.
			_selectObjectControl.Control.Validating += OnValidating;
		}

		#region Properties

		public string DevicePath
		{
			// Reads from the picker, so this property needs the run-time construction path to have
			// run.
			get { return _selectObjectControl.ObjectPath; }
			set { _selectObjectControl.ObjectPath = value; }
		}

		public bool IsDeviceParameter
		{
			get { return _deviceParameterRadioButton.Checked; }
			// Checking either radio button unchecks the other, because both share one flow panel;
			// the resulting CheckedChanged rebuilds connectors and parameters.
			set
			{
				if (value)
					_deviceParameterRadioButton.Checked = true;
				else
					_hostParameterRadioButton.Checked = true;
			}
		}

		public decimal ConnectionID
		{
			get { return _connectorIdNumericUpDown.Value; }
			// NumericUpDown throws if the value lies outside its range, which the designer sets to
			// the full int range.
			set { _connectorIdNumericUpDown.Value = value; }
		}

		public string ParameterID
		{
			get { return _parameterIdTextBox.Text; }
			set { _parameterIdTextBox.Text = value; }
		}

		public string SubelementID
		{
			get { return _subelementIdTextBox.Text; }
			set { _subelementIdTextBox.Text = value; }
		}

		#endregion

		#region Save, Reload and Validate

		public void Reload(ITestDataAccess dataAccess)
		{
			// Keys and defaults: a missing IsDeviceParameter means device parameter, and a missing
			// ConnectorID reads as 0.
			_selectObjectControl.ObjectPath = dataAccess.ReadString("DevicePath", string.Empty);
			IsDeviceParameter = dataAccess.ReadBool("IsDeviceParameter", true);
			decimal connectorId;
			// Parsing is invariant and integer-only, so a stored value such as "1.5" fails and the
			// up-down keeps its current value.
			if (decimal.TryParse(dataAccess.ReadString("ConnectorID", "0"), NumberStyles.Integer, CultureInfo.InvariantCulture, out connectorId))
				_connectorIdNumericUpDown.Value = connectorId;
			// Parameter and sub-element ids are written last because the earlier steps can refill
			// the lists and write default ids; writing them now replaces those defaults and lets
			// the text handlers re-select the matching items.
			_parameterIdTextBox.Text = dataAccess.ReadString("ParamID", string.Empty);
			_subelementIdTextBox.Text = dataAccess.ReadString("SubElementID", string.Empty);
		}

		/// <summary>
		/// Stops at the first helper that fails and passes on its message and control; keys after
		/// that point are left unchanged for this call.
		/// </summary>
		public bool SaveAndValidate(ITestDataAccess dataAccess, out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// device path
			if (!APEnvironment.SaveGuiToConfigHelper.SaveSelectObject(dataAccess, _selectObjectControl, "DevicePath",
																		out stMessage, out failedControl))
				return false;

			// In device mode a stored ConnectorID is removed rather than kept, so no leftover host
			// connector id remains.
			dataAccess.UpdateBool("IsDeviceParameter", _deviceParameterRadioButton.Checked);
			if (_deviceParameterRadioButton.Checked)
				dataAccess.Remove("ConnectorID");
			else
			{
				if (!APEnvironment.SaveGuiToConfigHelper.SaveNumericUpDown(dataAccess, _connectorIdNumericUpDown,
																			"ConnectorID", true, false, out stMessage,
																			out failedControl, _errorProvider))
					return false;
			}

			// parameter
			if (!APEnvironment.SaveGuiToConfigHelper.SaveTextBox(dataAccess, _parameterIdTextBox, "ParamID",
																	out stMessage, out failedControl, _errorProvider))
				return false;

			// subelement
			if (!string.IsNullOrEmpty(_subelementIdTextBox.Text))
			{
				// An empty sub-element id skips validation and removes the key, so the sub-element
				// is optional.
				if (!APEnvironment.SaveGuiToConfigHelper.SaveTextBox(dataAccess, _subelementIdTextBox, "SubElementID",
																		out stMessage, out failedControl, _errorProvider))
					return false;
			}
			else
				dataAccess.Remove("SubElementID");

			return true;
		}

		#endregion

		#region Select Devcie+Connector

		private void InitiallizeSelectObject()
		{
			// Limits the picker to objects that ObjectValidators.IsDeviceObject accepts.
			_selectObjectControl.AllowedObjectCallback = ObjectValidators.IsDeviceObject;
			_selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;

			// Fills the source table cell at column 1, row 0, next to the path label.
			_sourceTableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 0);
		}

		private void _selectObjectControl_TextChanged(object send, EventArgs e)
		{
			UpdateDevicePath();
		}

		private void _chooseParameterButton_Click(object sender, EventArgs e)
		{
			// When the path names an explicit connector, the device is null and the dialog lists
			// that connector's host parameters.
			SelectParameterForm dlg = new SelectParameterForm(_device, _explicitConnector, _deviceParameterRadioButton.Checked);
			// The dialog is modal and its result is read only after it closes.
			dlg.ShowDialog(this);
			if (dlg.DialogResult == DialogResult.OK)
			{
				if (_deviceParameterRadioButton.Checked)
				{
					_parameterIdTextBox.Text = dlg.ParameterID;
					_subelementIdTextBox.Text = dlg.SubelementID;
				}
				else
				{
					decimal connectorId;
					// This parse uses the current culture, unlike Reload; if the text does not
					// parse, the connector id is left unchanged.
					if (decimal.TryParse(dlg.ConnectorID, out connectorId))
						_connectorIdNumericUpDown.Value = connectorId;

					// Setting the parameter id before the sub-element id matters: the parameter
					// TextChanged rebuilds the sub-element list, and the sub-element text set next
					// then selects from the new list.
					_parameterIdTextBox.Text = dlg.ParameterID;
					_subelementIdTextBox.Text = dlg.SubelementID;
				}
			}
		}


		#endregion

		#region event handlers

		private void ParameterRadioButtons_CheckedChanged(object sender, EventArgs e)
		{
			// fill params according settings
			UpdateConnectors();
		}

		private void Projects_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			// A switch of primary project can make the same path resolve to another object or to
			// nothing, so it is resolved again.
			UpdateDevicePath();
		}

		#endregion

		#region update content

		private void UpdateDevicePath()
		{
			// Trimming makes a path of only spaces count as empty.
			string path = _selectObjectControl.ObjectPath.Trim();
			if (string.IsNullOrEmpty(path))
			{
				// device not found ==> clear params 
				_device = null;
				_explicitConnector = null;
			}
			else
			{
				Core.Objects.IObject obj = TestActionBase.GetDeviceOrConnectorFromPath(path, false);
				_device = (obj is IDeviceObject ? (IDeviceObject)obj : null);
				_explicitConnector = (obj is IExplicitConnector ? (IExplicitConnector)obj : null);
			}

			// fill connectors and such
			UpdateConnectors();
		}

		/// <summary>
		/// Clears the combo first, so the selection cannot be read from it; the wanted connector is
		/// found again by comparing each id with the up-down value.
		/// </summary>
		private void UpdateConnectors()
		{
			// save the current selection
			ConnectorAdapter selectedConnector = null;

			_connectorComboBox.Items.Clear();
			// Only host-parameter mode with a resolved device has a connector list; an explicit
			// connector path leaves _connectors null.
			if (_device == null || !_hostParameterRadioButton.Checked)
				_connectors = null;
			else
			{
				// fill combo 
				_connectors = new Dictionary<int, ConnectorAdapter>();
				foreach (IConnector connector in _device.Connectors)
				{
					ConnectorAdapter adapter = new ConnectorAdapter(connector);
					// A later connector with the same id replaces the earlier one in the
					// dictionary, while both stay in the combo box.
					_connectors[adapter.ConnectorID] = adapter;

					if (adapter.ConnectorID == _connectorIdNumericUpDown.Value)
						selectedConnector = adapter;

					_connectorComboBox.Items.Add(adapter);
				}
			}

			// re-select if selection is lost
			if (selectedConnector == null && _connectors != null && _connectors.Count > 0)
			{
				selectedConnector = _connectorComboBox.Items[0] as ConnectorAdapter;
				_connectorIdNumericUpDown.Value = selectedConnector.ConnectorID;
			}

			// Setting null clears the combo when no connector applies; a non-null item fires
			// SelectedValueChanged, which writes back the same id.
			_connectorComboBox.SelectedItem = selectedConnector;

			// enable/disable parameter tab controls
			EnableControlFlags();
			EnableChooseButton();

			// fill parameters, namely the combo box
			UpdateParameters();
		}

		private void EnableChooseButton()
		{
			// Device mode needs a non-empty device parameter set; host mode needs at least one
			// connector with host parameters; an explicit connector needs host parameters of its
			// own.
			if (_device != null)
			{
				if (_deviceParameterRadioButton.Checked)
					_chooseParameterButton.Enabled = (_device.DeviceParameterSet.Count > 0);
				else
				{
					bool found = false;
					foreach (IConnector conn in _device.Connectors)
						if (conn.HostParameterSet.Count > 0)
						{
							found = true;
							break;
						}
					_chooseParameterButton.Enabled = found;
				}
			}
			else if (_explicitConnector != null)
				_chooseParameterButton.Enabled = (_explicitConnector.HostParameterSet.Count > 0);
			else
				_chooseParameterButton.Enabled = false;
		}

		/// <summary>
		/// Picks the set in this order: device parameters in device mode, then the current
		/// connector's host parameters, then the explicit connector's. With no match it passes
		/// null, which disables and empties the parameter list.
		/// </summary>
		private void UpdateParameters()
		{
			// determine current parameter set
			if (_device != null)
			{
				if (_deviceParameterRadioButton.Checked)
				{
					// device parameter  AND _device != null
					UpdateParameterSet(_device.DeviceParameterSet);
					return;
				}

				// host parameter
				IConnector conn = GetCurrentConnector();
				if (conn != null)
				{
					UpdateParameterSet(conn.HostParameterSet);
					return;
				}
			}
			else if (_explicitConnector != null)
			{
				UpdateParameterSet(_explicitConnector.HostParameterSet);
				return;
			}

			UpdateParameterSet(null);
		}

		/// <summary>
		/// Keeps the typed parameter id when it names a parameter in the new set; otherwise it
		/// falls back as worked below. It ends by rebuilding the sub-elements.
		/// </summary>
		private void UpdateParameterSet(IParameterSet paramSet)
		{
			// save current selection
			ParameterAdapter selectedParam = null;

			_parameterNameComboBox.Items.Clear();
			_parameterIdTextBox.AutoCompleteCustomSource.Clear();
			if (paramSet == null)
				_parameters = null;
			else
			{
				// test if the combobox maches the idTextbox
				long paramId;
				// Example: text "17" parses and selects parameter 17 if present; text "abc" fails
				// to parse, so no match is kept.
				bool parsed = long.TryParse(_parameterIdTextBox.Text, out paramId);

				// build the new collection
				_parameters = new Dictionary<long, ParameterAdapter>();
				List<string> autoCompleteList = new List<string>(paramSet.Count);

				// clear list and fill again : should be faster since its not sorted, but no big difference between both version at get dicts with just a few hundred entries
				_parameterNameComboBox.BeginUpdate();
				foreach (IParameter param in paramSet)
				{
					ParameterAdapter adapter = new ParameterAdapter(param);
					// Duplicate ids keep only the last adapter in the dictionary, while all of
					// them remain in the combo.
					_parameters[adapter.ParamID] = adapter;

					if (parsed && adapter.ParamID == paramId)
						selectedParam = adapter;

					autoCompleteList.Add(adapter.ParamID.ToString(CultureInfo.InvariantCulture));

					_parameterNameComboBox.Items.Add(adapter);
				}
				_parameterNameComboBox.EndUpdate();

				_parameterIdTextBox.AutoCompleteCustomSource.AddRange(autoCompleteList.ToArray());
			}

			_parameterNameComboBox.Enabled = (_parameters != null && _parameters.Count > 0);

			// synchronize controls
			if (selectedParam == null && _parameters != null && _parameters.Count > 0)
			{
				// nothing is selected/found but list is filled
				selectedParam = _parameterNameComboBox.Items[0] as ParameterAdapter;
				_parameterIdTextBox.Text = selectedParam.ParamID.ToString(CultureInfo.InvariantCulture);
			}
			else if (selectedParam == null && _parameters != null)
			{
				// nothing is selected/found, so just empty text should be displayed
				_parameterIdTextBox.Text = "";
			}

			_parameterNameComboBox.SelectedItem = selectedParam;

			// update SubElemns too
			UpdateSubElements();
		}

		/// <summary>
		/// The source set is chosen in a different order from UpdateParameters: an explicit
		/// connector comes first, then device parameters, then the connector from the up-down. It
		/// also matches sub-elements by trimmed text.
		/// </summary>
		private void UpdateSubElements()
		{
			// save current selection
			ElementAdapter selectedElement = null;
			_subelements = null;

			_subelementNameComboBox.Items.Clear();
			_subelementIdTextBox.AutoCompleteCustomSource.Clear();
			IParameterSet parameterSet = null;
			if (_explicitConnector != null)
				parameterSet = _explicitConnector.HostParameterSet;
			else if (_deviceParameterRadioButton.Checked && _device != null)
				parameterSet = _device.DeviceParameterSet;
			else
			{
				IConnector connector = GetCurrentConnector();
				if (connector != null)
					parameterSet = connector.HostParameterSet;
			}

			// Read before the list is refilled so an existing sub-element id can be matched after
			// the rebuild.
			string currentText = _subelementIdTextBox.Text.Trim();

			if (parameterSet != null)
			{
				long paramId;
				if (long.TryParse(_parameterIdTextBox.Text, out paramId))
				{
					// get param
					IParameter param = GetParam(parameterSet, paramId);
					// A dictionary is created only when the id names a parameter; when that
					// parameter has no sub-elements it stays empty, and the block below then
					// disables the group and clears the text.
					if (param != null)
						_subelements = new Dictionary<string, ElementAdapter>();
					if (param != null && param.HasSubElements)
					{
						List<string> autoCompleteList = new List<string>(param.SubElements.Count);

						_subelementNameComboBox.BeginUpdate();
						foreach (IDataElement element in param.SubElements)
						{
							ElementAdapter adapter = new ElementAdapter(element);
							// The identifier is both the dictionary key and the autocomplete
							// entry, so typed text matches exactly after trimming.
							_subelements[adapter.Identifier] = adapter;

							if (adapter.Identifier == currentText)
								selectedElement = adapter;

							autoCompleteList.Add(adapter.Identifier);

							_subelementNameComboBox.Items.Add(adapter);
						}
						_subelementNameComboBox.EndUpdate();

						_subelementIdTextBox.AutoCompleteCustomSource.AddRange(autoCompleteList.ToArray());
					}
				}
			}

			// _subelements stays null when no set is known, the id does not parse or names no parameter. In that case
			// free text is still allowed, but there is nothing to pick from.
			if (_subelements == null)
			{
				_subelementGroupBox.Enabled = true;
				_subelementIdTextBox.Enabled = true;
				_subelementNameComboBox.Enabled = false;
			}
			else
			{
				if (_subelements.Count == 0)
				{
					// nothig to select, but we're initialized - so disable
					_subelementGroupBox.Enabled = false;
					_subelementIdTextBox.Enabled = false;
					_subelementNameComboBox.Enabled = false;
					_subelementIdTextBox.Text = "";
				}
				else
				{
					_subelementGroupBox.Enabled = true;
					_subelementIdTextBox.Enabled = true;
					_subelementNameComboBox.Enabled = true;
					// Example: the stored text "x" matches no identifier, so the first element is
					// taken and its identifier replaces the text.
					if (selectedElement == null)
					{
						// first element in selected
						selectedElement = _subelementNameComboBox.Items[0] as ElementAdapter;
						_subelementIdTextBox.Text = selectedElement.Identifier;
					}
					if (selectedElement != null)
						_subelementNameComboBox.SelectedItem = selectedElement;
				}
			}
		}

		private IConnector GetCurrentConnector()
		{
			// The cast always fits because the designer limits the up-down to the int range.
			int connectorId = (int)_connectorIdNumericUpDown.Value;
			if (_device != null)
				foreach (IConnector conn in _device.Connectors)
					if (connectorId == conn.ConnectorId)
						return conn;

			return null;
		}

		/// <summary>
		/// An explicit connector path locks the user into its host parameters: both radio buttons
		/// and the connector group are disabled.
		/// </summary>
		private void EnableControlFlags()
		{
			_hostParameterGroupBox.Enabled = (_hostParameterRadioButton.Checked && _explicitConnector == null);
			_connectorIdNumericUpDown.Enabled = (_hostParameterRadioButton.Checked && _explicitConnector == null);
			// The connector combo is enabled only when the connector list just built has entries.
			_connectorComboBox.Enabled = (_hostParameterRadioButton.Checked && _device != null && _connectors != null && _connectors.Count > 0);
			_deviceParameterRadioButton.Enabled = _explicitConnector == null;
			_hostParameterRadioButton.Enabled = _explicitConnector == null;
		}

		/// <summary>
		/// Linear search by id; returns null when no parameter in the set has that id.
		/// </summary>
		private IParameter GetParam(IParameterSet parameterSet, long paramID)
		{
			foreach (IParameter param in parameterSet)
				if (param.Id == paramID)
					return param;
			return null;
		}


		/// <summary>
		/// Keeps the combo in step with a typed or spun id; an id that names no listed connector
		/// clears the combo selection.
		/// </summary>
		private void _connectorIdNumericUpDown_ValueChanged(object sender, EventArgs e)
		{
			ConnectorAdapter current;
			if (_connectors != null && _connectors.TryGetValue((int)_connectorIdNumericUpDown.Value, out current))
			{
				// The comparison avoids setting the same item again, which would raise
				// SelectedValueChanged for no change.
				if (current != _connectorComboBox.SelectedItem)
					_connectorComboBox.SelectedItem = current;
			}
			else
				_connectorComboBox.SelectedItem = null;

			// new connectorId might have changed parameter set
			UpdateParameters();
		}

		private void _parameterIdTextBox_TextChanged(object sender, EventArgs e)
		{
			long paramId;
			ParameterAdapter current;
			// The text is trimmed before parsing, so surrounding spaces still match a listed
			// parameter.
			if (_parameters != null && long.TryParse(_parameterIdTextBox.Text.Trim(), out paramId) &&
				_parameters.TryGetValue(paramId, out current))
			{
				if (current != _parameterNameComboBox.SelectedItem)
					_parameterNameComboBox.SelectedItem = current;
			}
			else
				_parameterNameComboBox.SelectedItem = null;

			// new parameter id may need new sub-element
			UpdateSubElements();
		}

		private void _subelementIdTextBox_TextChanged(object sender, EventArgs e)
		{
			ElementAdapter current;
			// Only an exact match after trimming selects an item; any other text clears the
			// selection and keeps the text as typed.
			if (_subelements != null && _subelements.TryGetValue(_subelementIdTextBox.Text.Trim(), out current))
			{
				if (current != _subelementNameComboBox.SelectedItem)
					_subelementNameComboBox.SelectedItem = current;
			}
			else
				_subelementNameComboBox.SelectedItem = null;
		}

		private void _connectorComboBox_SelectedValueChanged(object sender, EventArgs e)
		{
			ConnectorAdapter adapter = _connectorComboBox.SelectedItem as ConnectorAdapter;
			// A null selection, as set by the id handlers, does not write back, so a typed id that
			// is not listed survives.
			if (adapter != null)
				_connectorIdNumericUpDown.Value = adapter.ConnectorID;
		}

		private void _parameterNameComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			ParameterAdapter adapter = _parameterNameComboBox.SelectedItem as ParameterAdapter;
			if (adapter != null)
				_parameterIdTextBox.Text = adapter.ParamID.ToString();
		}

		private void _subelementNameComboBox_SelectedValueChanged(object sender, EventArgs e)
		{
			ElementAdapter adapter = _subelementNameComboBox.SelectedItem as ElementAdapter;
			if (adapter != null)
				_subelementIdTextBox.Text = adapter.Identifier;
		}
		#endregion

		#region ITestCaseConfiguratorPage Members

		/// <summary>
		/// Writes the same keys as SaveAndValidate without any checks.
		/// </summary>
		public void Save(ITestDataAccess dataAccess)
		{
			// store device path
			dataAccess.UpdateString("DevicePath", this._selectObjectControl.ObjectPath);

			// parameter type
			dataAccess.UpdateBool("IsDeviceParameter", this._deviceParameterRadioButton.Checked);

			// store connector and parameter ID
			if (_deviceParameterRadioButton.Checked)
				dataAccess.Remove("ConnectorID");
			else
				dataAccess.UpdateString("ConnectorID", _connectorIdNumericUpDown.Value.ToString());
			// The parameter id is saved as typed, with no trimming or parsing.
			dataAccess.UpdateString("ParamID", _parameterIdTextBox.Text);
			if (!string.IsNullOrEmpty(_subelementIdTextBox.Text))
				dataAccess.UpdateString("SubElementID", _subelementIdTextBox.Text);
			else
				dataAccess.Remove("SubElementID");
		}

		/// <summary>
		/// Marks every message field and keeps the caller's first failure: stMessage and
		/// failedControl are set only while failedControl is still null.
		/// </summary>
		public void Validate(ICollection<IMessage> messages, ref string stMessage, ref Control failedControl)
		{
			// Clearing comes first so marks from an earlier run disappear even when this call
			// returns early with no messages.
			_selectObjectControl.SetError("");
			_errorProvider.SetError(_deviceParameterRadioButton, "");
			_errorProvider.SetError(_connectorIdNumericUpDown, "");
			_errorProvider.SetError(_parameterIdTextBox, "");
			_errorProvider.SetError(_subelementIdTextBox, "");

			if (messages == null || messages.Count == 0)
				return;

			foreach (IMessage message in messages)
			{
				// Messages of other types are skipped, as are configuration messages whose name
				// matches no case below.
				IConfigurationMessage msg = message as IConfigurationMessage;
				if (msg == null)
					continue;
				switch (msg.Name)
				{
					case "DevicePath":
						if (failedControl == null)
						{
							stMessage = msg.Text;
							failedControl = _selectObjectControl.Control;
						}
						_selectObjectControl.SetError(msg.Text);
						break;

					case "IsDeviceParameter":
						if (failedControl == null)
						{
							stMessage = msg.Text;
							failedControl = _deviceParameterRadioButton;
						}
						_errorProvider.SetError(_deviceParameterRadioButton, msg.Text);
						break;

					case "ConnectorID":
						if (failedControl == null)
						{
							stMessage = msg.Text;
							failedControl = _connectorIdNumericUpDown;
						}
						_errorProvider.SetError(_connectorIdNumericUpDown, msg.Text);
						break;

					case "ParamID":
						if (failedControl == null)
						{
							stMessage = msg.Text;
							failedControl = _parameterIdTextBox;
						}
						_errorProvider.SetError(_parameterIdTextBox, msg.Text);
						break;

					case "SubElementID":
						if (failedControl == null)
						{
							stMessage = msg.Text;
							failedControl = _subelementIdTextBox;
						}
						_errorProvider.SetError(_subelementIdTextBox, msg.Text);
						break;
				}
			}
		}

		/// <summary>
		/// Walks up the parents to the nearest configuration page and runs its whole save and
		/// validate, ignoring the result. The event is never cancelled, so focus can always leave.
		/// </summary>
		private void OnValidating(object sender, CancelEventArgs e)
		{
			// HACK: portedTestCases can't check on kill-focus since we don't leave the configuration page
			// ==> force valid checking on any input there, this enables checking persistent test cases
			Control p = this.Parent;
			while (p != null)
			{
				ITestCaseConfiguratorPage configPage = p as ITestCaseConfiguratorPage;
				if (configPage != null)
				{
					string stMsg;
					Control failedControl;
					configPage.SaveAndValidate(out stMsg, out failedControl);
					break;
				}
				p = p.Parent;
			}
		}
		#endregion

		#region dispose

		/// <summary>
		/// Unhooks only what the run-time construction path hooked, matching its DesignMode check.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				if (!this.DesignMode)
				{
					_selectObjectControl.TextChanged -= _selectObjectControl_TextChanged;
					// Without this the engine's project list would keep a reference to a disposed
					// control and keep calling it on project switches.
					APEnvironment.Engine.Projects.PrimaryProjectSwitched -= Projects_PrimaryProjectSwitched;
				}
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

	}
}
