/*
 * Edits a start-timer test action: a timer name and, optionally, an output variable that receives
 * the start time in one of four formats, with a live preview of the current time in the chosen
 * format. Reload copies the stored keys into the controls and Save writes them back through the
 * shared data access object. Both then call Validate, which matches configuration messages to
 * controls by key name and sets error icons. Checkbox and radio button events call UpdateVariable
 * and UpdateTimeFormat, which set which controls are enabled and refresh the preview. Use the
 * constructor that takes an action at runtime, because the parameterless one leaves the action and
 * data access null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestDriverSystem.ConfigPages
{
	/// <summary>
	/// Configuration page for start timer test actions.
	/// </summary>
	[
	 PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic(@"elrevia_test_manager.chm::/_tm_test_action_system_starttimer.htm")
	]
	public class StartTimerPage : UserControl, ITestCaseConfiguratorPage2
	{
		/// <summary>
		/// The test action for which this instance was created.
		/// </summary>
		readonly ITestAction _action;
		/// <summary>
		/// The test data access for <see cref="_action"/>
		/// </summary>
		readonly ITestDataAccess _dataAccess;

		#region Initialization

		/// <summary>
		/// Default constructur required by VS designer.
		/// </summary>
		public StartTimerPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Creates a new instance of <see cref="StartTimerPage"/>.
		/// </summary>
		/// <param name="action">The test action for which a new instance shall be created</param>
		public StartTimerPage(ITestAction action)
			: this()
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(action);
			// The predefined format strings are only suggestions; the combo box text stays free
			// for any format the user types.
			_timeFormatPreviewComboBox.Items.AddRange(Utilities.DATE_TIME_FORMATS);

			// Layout is suspended while the width-sync component is given both tables and told to
			// skip the radio-button flow panel, then resumed so the new sizes are laid out once.
			SuspendLayout();
			ISyncControlWidth syncWidths = ComponentManager.Singleton.CreateInstance<ISyncControlWidth>(Guids.SyncControlWidth);
			syncWidths.AddTable(_tableLayoutPanel, 0);
			syncWidths.AddTable(_variableTableLayoutPanel, 0);
			syncWidths.ExcludeControl(flowLayoutPanel1);
			syncWidths.Update();
			ResumeLayout();

			// Negative padding moves each error icon back over its control; the combo box gets a
			// larger shift than the text boxes.
			_errorProvider.SetIconPadding(_timerNameTextBox, -20);
			_errorProvider.SetIconPadding(_variableTextBox, -20);
			_errorProvider.SetIconPadding(_timeFormatPreviewComboBox, -30);
		}

		#endregion

		#region ITestCaseConfiguratorPage members

		/// <summary>
		/// The name of the tab page to show this page in.
		/// </summary>
		public string PageName
		{
			get { return null; }
		}

		/// <summary>
		/// This instance is the content of the tab page. In this case it's 'this'.
		/// </summary>
		public Control Control
		{
			get { return this; }
		}

		public void Reload()
		{
			_timerNameTextBox.Text = _dataAccess.ReadString("TimerName", string.Empty);

			// The presence of the key, not its value, decides the checkbox, which matches Save
			// removing the key when the box is cleared.
			_variableCheckBox.Checked = _dataAccess.Exists("OutputVariable");
			if (_variableCheckBox.Checked)
			{
				_variableTextBox.Text = _dataAccess.ReadString("OutputVariable", string.Empty);
				DateTimeFormat timeFormat;
				// A missing TimeFormat key defaults to OwnFormat, and an unparsable value takes
				// the else branch, which also selects OwnFormat. A numeric string that names no
				// member still parses and reaches the default case. For example, a stored
				// "IECTimeOfDay" checks the time-of-day button.
				if (Enum.TryParse(_dataAccess.ReadString("TimeFormat", DateTimeFormat.OwnFormat.ToString()), out timeFormat))
				{
					switch (timeFormat)
					{
						case DateTimeFormat.dotNetDateTime:
							_timeFormatDotNetRadioButton.Checked = true;
							break;
						case DateTimeFormat.IECDateAndTime:
							_timeFormatIecDateAndTimeRadioButton.Checked = true;
							break;
						case DateTimeFormat.IECTimeOfDay:
							_timeFormatIecTimeOfDayRadioButton.Checked = true;
							break;
						case DateTimeFormat.OwnFormat:
						default:
							_timeFormatOwnFormatRadioButton.Checked = true;
							break;
					}
				}
				else
					_timeFormatOwnFormatRadioButton.Checked = true;

				// The custom format text is loaded only for OwnFormat; otherwise the combo box
				// keeps whatever text it had.
				if (_timeFormatOwnFormatRadioButton.Checked)
					_timeFormatPreviewComboBox.Text = _dataAccess.ReadString("OwnTimeFormat", string.Empty);
			}

			// These are called explicitly because setting Checked to the value it already has
			// raises no CheckedChanged event, so the handlers may not have run.
			UpdateVariable();
			UpdateTimeFormat();

			// An action with no stored configuration gets the current control values written once,
			// so its keys exist before validation reads them.
			if (_action.Configuration.Count == 0)
				this.Save();

			string stMessage;
			Control failedControl;
			// Here validation only sets error icons; the message and control it returns are
			// discarded.
			this.Validate(out stMessage, out failedControl);
		}

		#region Validation

		/// <summary>
		/// Save runs first because Validate checks the action's stored configuration, not the
		/// controls.
		/// </summary>
		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			Save();
			return this.Validate(out stMessage, out failedControl);
		}

		#endregion

		#region Commands
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			// No standard command is supported, so callers are expected to check
			// CanExecuteStandardCommand, which always returns false.
			throw new InvalidOperationException(Strings.Error_NotSupported);
		}
		#endregion

		#endregion

		#region ITestActionConfigurationPage members

		private void _variableCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateVariable();
			UpdateTimeFormat();
		}

		/// <summary>
		/// This enables all output-variable controls together; UpdateTimeFormat then narrows the
		/// combo box, so it must run after this.
		/// </summary>
		private void UpdateVariable()
		{
			bool enabled = _variableCheckBox.Checked;
			_variableTextBox.Enabled = enabled;
			_timeFormatDotNetRadioButton.Enabled = enabled;
			_timeFormatIecDateAndTimeRadioButton.Enabled = enabled;
			_timeFormatIecTimeOfDayRadioButton.Enabled = enabled;
			_timeFormatOwnFormatRadioButton.Enabled = enabled;
			_timeFormatPreviewComboBox.Enabled = enabled;
			_timeFormatPreviewTextBox.Enabled = enabled;
		}

		private void OnCheckedChanged_TimeFormat(object sender, EventArgs e)
		{
			UpdateTimeFormat();
		}

		private void UpdateTimeFormat()
		{
			// For example, with the checkbox on and IEC date-and-time selected, the combo box is
			// disabled.
			_timeFormatPreviewComboBox.Enabled = _variableCheckBox.Checked && _timeFormatOwnFormatRadioButton.Checked;
			UpdatePreview();
		}

		private void _timeFormatPreviewComboBox_TextChanged(object sender, EventArgs e)
		{
			UpdatePreview();
		}

		/// <summary>
		/// Formats DateTime.Now through TestActionBase.ConvertDateTime and runs on every format
		/// switch and every keystroke in the combo box.
		/// </summary>
		private void UpdatePreview()
		{
			// determine converter
			IConverterToIEC2 convertToIec = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.TXT) as IConverterToIEC2;
			// Without a converter of this interface, the error appears on the preview box and the
			// old preview text stays.
			if (convertToIec == null)
			{
				_errorProvider.SetError(_timeFormatPreviewTextBox, Strings.Error_NoInstanceOfIConverterToIEC2);
				return;
			}

			// convert datetime
			try
			{
				object timeObject = null;
				if (_timeFormatDotNetRadioButton.Checked)
					timeObject = TestActionBase.ConvertDateTime(convertToIec, DateTime.Now, DateTimeFormat.dotNetDateTime, null);
				else if (_timeFormatIecDateAndTimeRadioButton.Checked)
					timeObject = TestActionBase.ConvertDateTime(convertToIec, DateTime.Now, DateTimeFormat.IECDateAndTime, null);
				else if (_timeFormatIecTimeOfDayRadioButton.Checked)
					timeObject = TestActionBase.ConvertDateTime(convertToIec, DateTime.Now, DateTimeFormat.IECTimeOfDay, null);
				else if (_timeFormatOwnFormatRadioButton.Checked)
				{
					// An empty custom format shows a prompt text instead of attempting a
					// conversion.
					if (!string.IsNullOrEmpty(_timeFormatPreviewComboBox.Text))
						timeObject = TestActionBase.ConvertDateTime(convertToIec, DateTime.Now, DateTimeFormat.OwnFormat, _timeFormatPreviewComboBox.Text);
					else
						timeObject = Strings.Error_SpecifyYourOwnDateTimeFormat;
				}
				else
					timeObject = string.Empty;
				_timeFormatPreviewTextBox.Text = timeObject is string ? (string)timeObject : timeObject.ToString();
				// A successful conversion clears any earlier error on the preview box.
				_errorProvider.SetError(_timeFormatPreviewTextBox, string.Empty);
			}
			catch (Exception e)
			{
				// NOTE: We need to compensate the mask width of the error provider because the control needs to be larger than the shown preview string in this special case
				_errorProvider.SetIconPadding(_timeFormatPreviewTextBox, -20);
				// When conversion throws, for example on a partly typed custom format, the old
				// preview text stays and the exception message is appended to the localized
				// prefix.
				_errorProvider.SetError(_timeFormatPreviewTextBox, Strings.Error_FormatDateTime + e.Message);
			}
		}

		public void Save()
		{
			_dataAccess.UpdateString("TimerName", _timerNameTextBox.Text);
			// With the checkbox cleared, all three variable keys are removed, so Reload later sees
			// the option as off.
			if (_variableCheckBox.Checked)
			{
				_dataAccess.UpdateString("OutputVariable", _variableTextBox.Text);
				// If no radio button is checked, OwnFormat is stored.
				DateTimeFormat timeFormat = DateTimeFormat.OwnFormat;
				if (_timeFormatDotNetRadioButton.Checked)
					timeFormat = DateTimeFormat.dotNetDateTime;
				else if (_timeFormatIecDateAndTimeRadioButton.Checked)
					timeFormat = DateTimeFormat.IECDateAndTime;
				else if (_timeFormatIecTimeOfDayRadioButton.Checked)
					timeFormat = DateTimeFormat.IECTimeOfDay;
				else if (_timeFormatOwnFormatRadioButton.Checked)
					timeFormat = DateTimeFormat.OwnFormat;
				else
					timeFormat = DateTimeFormat.OwnFormat;
				_dataAccess.UpdateString("TimeFormat", timeFormat.ToString());
				// OwnTimeFormat is written only for OwnFormat; the other formats leave any earlier
				// value in storage.
				if (timeFormat == DateTimeFormat.OwnFormat)
					_dataAccess.UpdateString("OwnTimeFormat", _timeFormatPreviewComboBox.Text);
			}
			else
			{
				_dataAccess.Remove("OutputVariable");
				_dataAccess.Remove("TimeFormat");
				_dataAccess.Remove("OwnTimeFormat");
			}
		}

		#region Validation

		public bool CanSave
		{
			get { return true; }
		}

		/// <summary>
		/// Validates the configuration on current page and sets the error provider accordingly.
		/// </summary>
		/// <param name="stMessage">Returns the first error message reported by <see cref="TestActionBase.ValidateConfiguration"/> for this page.</param>
		/// <param name="failedControl">Returns the first control that validation failed for.</param>
		/// <returns>true is no erroneous control could be found.</returns>
		private bool Validate(out string stMessage, out Control failedControl)
		{
			// Icons from the previous run are cleared first so that a problem already fixed does
			// not keep its icon.
			stMessage = null;
			failedControl = null;
			_errorProvider.SetError(_timerNameTextBox, "");
			_errorProvider.SetError(_variableTextBox, "");
			_errorProvider.SetError(_timeFormatOwnFormatRadioButton, "");
			_errorProvider.SetError(_timeFormatPreviewComboBox, "");
			ICollection<IMessage> messages;
			// The action's own validation is used when it implements IValidateableObject;
			// otherwise the TestRunner singleton validates it.
			IValidateableObject validateable = _action as IValidateableObject;
			if (validateable != null)
			{
				validateable.Validate();
				messages = validateable.ValidationMessages;
			}
			else
				messages = TestRunner.Instance.ValidateConfiguration(_action);

			if (messages == null || messages.Count == 0)
				return true;

			// Each message is matched by its Name to a storage key. The first match fills the out
			// parameters, and later messages for the same control overwrite its icon text.
			// Messages with other names, or that are not configuration messages, are ignored, so
			// the result can be true even when messages exist.
			foreach (IMessage message in messages)
			{
				IConfigurationMessage configMessage = message as IConfigurationMessage;
				if (configMessage != null)
				{
					switch (configMessage.Name)
					{
						case "TimerName":
							if (failedControl == null)
							{
								stMessage = configMessage.Text;
								failedControl = _timerNameTextBox;
							}

							_errorProvider.SetError(_timerNameTextBox, configMessage.Text);
							break;
						case "OutputVariable":
							if (failedControl == null)
							{
								stMessage = configMessage.Text;
								failedControl = _variableTextBox;
							}

							_errorProvider.SetError(_variableTextBox, configMessage.Text);
							break;
						// TimeFormat errors go on the own-format radio button whichever button is
						// checked.
						case "TimeFormat":
							if (failedControl == null)
							{
								stMessage = configMessage.Text;
								failedControl = _timeFormatOwnFormatRadioButton;
							}

							_errorProvider.SetError(_timeFormatOwnFormatRadioButton, configMessage.Text);
							break;
						case "OwnTimeFormat":
							if (failedControl == null)
							{
								stMessage = configMessage.Text;
								failedControl = _timeFormatPreviewComboBox;
							}

							_errorProvider.SetError(_timeFormatPreviewComboBox, configMessage.Text);
							break;
						default:
							break;
					}
				}
			}

			return failedControl == null;
		}

		/// <summary>
		/// Every input control saves and validates when it loses focus; e is never cancelled, so
		/// focus can always leave.
		/// </summary>
		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			String message;
			Control failedControl;
			this.SaveAndValidate(out message, out failedControl);
		}

		#endregion
		#endregion

		#region Component Designer generated code

		private IContainer components;
		private TableLayoutPanel _tableLayoutPanel;
		private Label _nameLlabel;
		private TextBox _timerNameTextBox;
		private ErrorProvider _errorProvider;
		private ToolTip _toolTip;
		private GroupBox _startTimeGroupBox;
		private TableLayoutPanel _variableTableLayoutPanel;
		private CheckBox _variableCheckBox;
		/// <summary>
		/// The four radio buttons share this panel, so WinForms makes them mutually exclusive.
		/// </summary>
		private FlowLayoutPanel flowLayoutPanel1;
		private RadioButton _timeFormatDotNetRadioButton;
		private RadioButton _timeFormatIecDateAndTimeRadioButton;
		private RadioButton _timeFormatIecTimeOfDayRadioButton;
		private RadioButton _timeFormatOwnFormatRadioButton;
		private ComboBox _timeFormatPreviewComboBox;
		private TextBox _timeFormatPreviewTextBox;
		private TextBox _variableTextBox;
		private Label _timeFormatPreviewLabel;
		private Panel _panel;

		/// <summary>
		/// Disposing the container also disposes the error provider and tool tip that were created
		/// with it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The .NET radio button starts checked here, so turning on the variable checkbox for an
		/// action with no stored format offers that format first.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(StartTimerPage));
			this._tableLayoutPanel = new TableLayoutPanel();
			this._nameLlabel = new Label();
			this._timerNameTextBox = new TextBox();
			this._errorProvider = new ErrorProvider(this.components);
			this._toolTip = new ToolTip(this.components);
			this._panel = new Panel();
			this._startTimeGroupBox = new GroupBox();
			this._variableTableLayoutPanel = new TableLayoutPanel();
			this._variableCheckBox = new CheckBox();
			this.flowLayoutPanel1 = new FlowLayoutPanel();
			this._timeFormatDotNetRadioButton = new RadioButton();
			this._timeFormatIecDateAndTimeRadioButton = new RadioButton();
			this._timeFormatIecTimeOfDayRadioButton = new RadioButton();
			this._timeFormatOwnFormatRadioButton = new RadioButton();
			this._timeFormatPreviewComboBox = new ComboBox();
			this._timeFormatPreviewTextBox = new TextBox();
			this._variableTextBox = new TextBox();
			this._timeFormatPreviewLabel = new Label();
			this._tableLayoutPanel.SuspendLayout();
			((ISupportInitialize)(this._errorProvider)).BeginInit();
			this._panel.SuspendLayout();
			this._startTimeGroupBox.SuspendLayout();
			this._variableTableLayoutPanel.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _tableLayoutPanel
			// 
			resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
			this._tableLayoutPanel.Controls.Add(this._nameLlabel, 0, 0);
			this._tableLayoutPanel.Controls.Add(this._timerNameTextBox, 1, 0);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			// 
			// _nameLlabel
			// 
			resources.ApplyResources(this._nameLlabel, "_nameLlabel");
			this._nameLlabel.Name = "_nameLlabel";
			// 
			// _timerNameTextBox
			// 
			resources.ApplyResources(this._timerNameTextBox, "_timerNameTextBox");
			this._timerNameTextBox.Name = "_timerNameTextBox";
			this._timerNameTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// _panel
			// 
			resources.ApplyResources(this._panel, "_panel");
			this._panel.Controls.Add(this._tableLayoutPanel);
			this._panel.Name = "_panel";
			// 
			// _startTimeGroupBox
			// 
			resources.ApplyResources(this._startTimeGroupBox, "_startTimeGroupBox");
			this._startTimeGroupBox.Controls.Add(this._variableTableLayoutPanel);
			this._startTimeGroupBox.Name = "_startTimeGroupBox";
			this._startTimeGroupBox.TabStop = false;
			// 
			// _variableTableLayoutPanel
			// 
			resources.ApplyResources(this._variableTableLayoutPanel, "_variableTableLayoutPanel");
			this._variableTableLayoutPanel.Controls.Add(this._variableCheckBox, 0, 0);
			this._variableTableLayoutPanel.Controls.Add(this.flowLayoutPanel1, 0, 1);
			this._variableTableLayoutPanel.Controls.Add(this._timeFormatPreviewComboBox, 1, 2);
			this._variableTableLayoutPanel.Controls.Add(this._timeFormatPreviewTextBox, 1, 3);
			this._variableTableLayoutPanel.Controls.Add(this._variableTextBox, 1, 0);
			this._variableTableLayoutPanel.Controls.Add(this._timeFormatPreviewLabel, 0, 2);
			this._variableTableLayoutPanel.Name = "_variableTableLayoutPanel";
			// 
			// _variableCheckBox
			// 
			resources.ApplyResources(this._variableCheckBox, "_variableCheckBox");
			this._variableCheckBox.Name = "_variableCheckBox";
			this._variableCheckBox.UseVisualStyleBackColor = true;
			this._variableCheckBox.CheckedChanged += new EventHandler(this._variableCheckBox_CheckedChanged);
			this._variableCheckBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this._variableTableLayoutPanel.SetColumnSpan(this.flowLayoutPanel1, 2);
			this.flowLayoutPanel1.Controls.Add(this._timeFormatDotNetRadioButton);
			this.flowLayoutPanel1.Controls.Add(this._timeFormatIecDateAndTimeRadioButton);
			this.flowLayoutPanel1.Controls.Add(this._timeFormatIecTimeOfDayRadioButton);
			this.flowLayoutPanel1.Controls.Add(this._timeFormatOwnFormatRadioButton);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// _timeFormatDotNetRadioButton
			// 
			resources.ApplyResources(this._timeFormatDotNetRadioButton, "_timeFormatDotNetRadioButton");
			this._timeFormatDotNetRadioButton.Checked = true;
			this._timeFormatDotNetRadioButton.Name = "_timeFormatDotNetRadioButton";
			this._timeFormatDotNetRadioButton.TabStop = true;
			this._timeFormatDotNetRadioButton.UseVisualStyleBackColor = true;
			this._timeFormatDotNetRadioButton.CheckedChanged += new EventHandler(this.OnCheckedChanged_TimeFormat);
			this._timeFormatDotNetRadioButton.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _timeFormatIecDateAndTimeRadioButton
			// 
			resources.ApplyResources(this._timeFormatIecDateAndTimeRadioButton, "_timeFormatIecDateAndTimeRadioButton");
			this._timeFormatIecDateAndTimeRadioButton.Name = "_timeFormatIecDateAndTimeRadioButton";
			this._timeFormatIecDateAndTimeRadioButton.TabStop = true;
			this._timeFormatIecDateAndTimeRadioButton.UseVisualStyleBackColor = true;
			this._timeFormatIecDateAndTimeRadioButton.CheckedChanged += new EventHandler(this.OnCheckedChanged_TimeFormat);
			this._timeFormatIecDateAndTimeRadioButton.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _timeFormatIecTimeOfDayRadioButton
			// 
			resources.ApplyResources(this._timeFormatIecTimeOfDayRadioButton, "_timeFormatIecTimeOfDayRadioButton");
			this._timeFormatIecTimeOfDayRadioButton.Name = "_timeFormatIecTimeOfDayRadioButton";
			this._timeFormatIecTimeOfDayRadioButton.TabStop = true;
			this._timeFormatIecTimeOfDayRadioButton.UseVisualStyleBackColor = true;
			this._timeFormatIecTimeOfDayRadioButton.CheckedChanged += new EventHandler(this.OnCheckedChanged_TimeFormat);
			this._timeFormatIecTimeOfDayRadioButton.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _timeFormatOwnFormatRadioButton
			// 
			resources.ApplyResources(this._timeFormatOwnFormatRadioButton, "_timeFormatOwnFormatRadioButton");
			this._timeFormatOwnFormatRadioButton.Name = "_timeFormatOwnFormatRadioButton";
			this._timeFormatOwnFormatRadioButton.TabStop = true;
			this._timeFormatOwnFormatRadioButton.UseVisualStyleBackColor = true;
			this._timeFormatOwnFormatRadioButton.CheckedChanged += new EventHandler(this.OnCheckedChanged_TimeFormat);
			this._timeFormatOwnFormatRadioButton.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _timeFormatPreviewComboBox
			// 
			resources.ApplyResources(this._timeFormatPreviewComboBox, "_timeFormatPreviewComboBox");
			this._timeFormatPreviewComboBox.FormattingEnabled = true;
			this._timeFormatPreviewComboBox.Name = "_timeFormatPreviewComboBox";
			this._timeFormatPreviewComboBox.TextChanged += new EventHandler(this._timeFormatPreviewComboBox_TextChanged);
			this._timeFormatPreviewComboBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _timeFormatPreviewTextBox
			// 
			resources.ApplyResources(this._timeFormatPreviewTextBox, "_timeFormatPreviewTextBox");
			this._timeFormatPreviewTextBox.Name = "_timeFormatPreviewTextBox";
			this._timeFormatPreviewTextBox.ReadOnly = true;
			// 
			// _variableTextBox
			// 
			resources.ApplyResources(this._variableTextBox, "_variableTextBox");
			this._variableTextBox.Name = "_variableTextBox";
			this._variableTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _timeFormatPreviewLabel
			// 
			resources.ApplyResources(this._timeFormatPreviewLabel, "_timeFormatPreviewLabel");
			this._timeFormatPreviewLabel.Name = "_timeFormatPreviewLabel";
			// 
			// StartTimerPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._startTimeGroupBox);
			this.Controls.Add(this._panel);
			this.Name = "StartTimerPage";
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			((ISupportInitialize)(this._errorProvider)).EndInit();
			this._panel.ResumeLayout(false);
			this._panel.PerformLayout();
			this._startTimeGroupBox.ResumeLayout(false);
			this._startTimeGroupBox.PerformLayout();
			this._variableTableLayoutPanel.ResumeLayout(false);
			this._variableTableLayoutPanel.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
