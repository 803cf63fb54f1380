/*
 * Edits the settings of a test action that changes a task. The settings are the target task,
 * priority, interval, watchdog, and a program to add or remove. Reload reads the stored keys
 * through the data-access object into the controls, and Save writes them back. Validate asks the
 * action to validate itself and maps each returned message name onto the control that shows its
 * error. A checkbox gates each optional group: it enables that group's inputs and decides whether
 * its keys are stored at all. Validating events on the inputs call Save, then Validate, so the
 * stored configuration follows the screen as focus moves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverObjects.ConfigPages
{
	/// <summary>
	/// Links the page to its help topic; the string is a path inside a compiled help file.
	/// </summary>
	[AssociatedOnlineHelpTopic(@"elrevia_test_manager.chm::/_tm_test_action_objects_changetask.htm")]
	public class ChangeTaskPage : UserControl, ITestCaseConfiguratorPage2
	{
		#region Private Fields

		/// <summary>
		/// Picks the task; the validator callback limits it to task objects, and its path is stored
		/// under the "Task" key.
		/// </summary>
		private readonly ISelectObjectControl _selectTaskControl;
		/// <summary>
		/// Picks the program to add when the add checkbox is ticked; restricted to program objects.
		/// </summary>
		private readonly ISelectObjectControl _selectAddPOUControl;
		/// <summary>
		/// Picks the program to remove when the remove checkbox is ticked; restricted to program
		/// objects like the add picker.
		/// </summary>
		private readonly ISelectObjectControl _selectRemovePOUControl;

		/// <summary>
		/// The action whose configuration this page edits, and also the object Validate checks.
		/// </summary>
		private readonly ITestAction _action;
		/// <summary>
		/// Reads and writes the action's configuration keys; built from _action in the constructor,
		/// so it is bound to that action.
		/// </summary>
		private readonly ITestDataAccess _dataAccess;

		private IContainer components;
		private ErrorProvider _errorProvider;
		private Panel _taskPanel;
		private TableLayoutPanel _taskTableLayoutPanel;
		private Label _taskLabel;
		private GroupBox _pousGroupBox;
		private TableLayoutPanel _pousTableLayoutPanel;
		private CheckBox _pousAddCheckBox;
		private CheckBox _pousRemoveCheckBox;
		private GroupBox _watchdogGroupBox;
		private TableLayoutPanel _watchdogTableLayoutPanel;
		private CheckBox _watchdogChangeCheckBox;
		private RadioButton _watchdogEnableRadioButton;
		private RadioButton _watchdogDisableRadioButton;
		private Label _watchdogTimeLabel;
		private TextBox _watchdogTimeTextBox;
		private Label _watchdogSensivityLabel;
		private TextBox _watchdogSensivityTextBox;
		private Label _watchdogUnitLabel;
		private TextBox _watchdogUnitTextBox;
		private GroupBox _intervalGroupBox;
		private TableLayoutPanel _intervalTableLayoutPanel;
		private CheckBox _intervalChangeCheckBox;
		private TextBox _intervalTimeTextBox;
		private Label _intervalUnitLabel;
		private TextBox _intervalUnitTextBox;
		private GroupBox _priorityGroupBox;
		private TableLayoutPanel _priorityTableLayoutPanel;
		private CheckBox _priorityChangeCheckBox;
		private TextBox _priorityTextBox;
		private ToolTip _toolTip;

		#endregion

		#region Constructor

		/// <summary>
		/// InitializeComponent must run first because the code below adds the pickers into table
		/// panels that it creates.
		/// </summary>
		public ChangeTaskPage(ITestAction action)
		{
			this.InitializeComponent();

			// Places the task picker in column 1, row 0, beside the task label, which the designer
			// put in column 0.
			this._selectTaskControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);
			this._selectTaskControl.AllowedObjectCallback = ObjectValidators.IsTaskObject;
			this._selectTaskControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this._taskTableLayoutPanel.Controls.Add(this._selectTaskControl.Control, 1, 0);

			this._selectAddPOUControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);
			// NameOnly is set only when the created control also implements ISelectObjectControl2;
			// other controls keep their default display.
			if (this._selectAddPOUControl is ISelectObjectControl2)
				((ISelectObjectControl2)this._selectAddPOUControl).NameOnly = true;
			this._selectAddPOUControl.AllowedObjectCallback = ObjectValidators.IsPOUObjectProgram;
			this._selectAddPOUControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			// The add picker goes to row 0 and the remove picker to row 1, each beside its
			// checkbox in column 0.
			this._pousTableLayoutPanel.Controls.Add(this._selectAddPOUControl.Control, 1, 0);

			this._selectRemovePOUControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);
			if (this._selectRemovePOUControl is ISelectObjectControl2)
				((ISelectObjectControl2)this._selectRemovePOUControl).NameOnly = true;
			this._selectRemovePOUControl.AllowedObjectCallback = ObjectValidators.IsPOUObjectProgram;
			this._selectRemovePOUControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this._pousTableLayoutPanel.Controls.Add(this._selectRemovePOUControl.Control, 1, 1);

			// Registers column 0 of all five table panels so their label columns share one width,
			// which lines up the inputs across the groups.
			var syncControlWidth = ComponentManager.Singleton.CreateInstance<ISyncControlWidth>(Guids.SyncControlWidth);
			syncControlWidth.AddTable(_taskTableLayoutPanel, 0);
			syncControlWidth.AddTable(_priorityTableLayoutPanel, 0);
			syncControlWidth.AddTable(_intervalTableLayoutPanel, 0);
			syncControlWidth.AddTable(_watchdogTableLayoutPanel, 0);
			syncControlWidth.AddTable(_pousTableLayoutPanel, 0);
			syncControlWidth.Update();

			this._action = action;
			this._dataAccess = Helpers.CreateTestDataAccess(this._action);

			// set additional padding for error provider icon
			this._errorProvider.SetIconPadding(this._priorityTextBox, -20);
			// The negative padding pulls the error icon over the right edge of each text box
			// instead of placing it past the box.
			this._errorProvider.SetIconPadding(this._intervalTimeTextBox, -20);
			this._errorProvider.SetIconPadding(this._intervalUnitTextBox, -20);
			this._errorProvider.SetIconPadding(this._watchdogTimeTextBox, -20);
			this._errorProvider.SetIconPadding(this._watchdogUnitTextBox, -20);
			this._errorProvider.SetIconPadding(this._watchdogSensivityTextBox, -20);

			// validate ui objects
			this._selectTaskControl.Control.Validating += OnValidating_SaveAndValidate;
			// The pickers are created here rather than in the designer, so their Validating
			// handlers are attached here; the checkboxes and text boxes get theirs in
			// InitializeComponent.
			this._selectAddPOUControl.Control.Validating += OnValidating_SaveAndValidate;
			this._selectRemovePOUControl.Control.Validating += OnValidating_SaveAndValidate;
		}

		#endregion

		#region ITestCaseConfiguratorPage Members

		/// <summary>
		/// Returns null, so the page supplies no name of its own.
		/// </summary>
		public string PageName
		{
			get
			{
				return null;
			}
		}

		public Control Control
		{
			get
			{
				return this;
			}
		}


		/// <summary>
		/// Reads every key, falling back to false or an empty string, which is what Save leaves for
		/// a group whose checkbox was cleared, because Save removes those keys.
		/// </summary>
		public void Reload()
		{
			this._selectTaskControl.ObjectPath = this._dataAccess.ReadString("Task", String.Empty);

			this._priorityChangeCheckBox.Checked = this._dataAccess.ReadBool("ChangePriority", false);
			this._priorityTextBox.Text = this._dataAccess.ReadString("Priority", String.Empty);

			// The key spelling here must match the one used in Save exactly, or the interval
			// setting is lost on the next reload.
			this._intervalChangeCheckBox.Checked = this._dataAccess.ReadBool("ChangeInverval", false);
			this._intervalTimeTextBox.Text = this._dataAccess.ReadString("IntervalTime", String.Empty);
			this._intervalUnitTextBox.Text = this._dataAccess.ReadString("IntervalUnit", String.Empty);

			this._watchdogChangeCheckBox.Checked = this._dataAccess.ReadBool("ChangeWatchdog", false);
			// With no stored value the default false selects the disable button, so one of the two
			// radio buttons is always checked after a reload.
			if (this._dataAccess.ReadBool("WatchdogEnableState", false))
				this._watchdogEnableRadioButton.Checked = true;
			else
				this._watchdogDisableRadioButton.Checked = true;
			this._watchdogTimeTextBox.Text = this._dataAccess.ReadString("WatchdogTime", String.Empty);
			this._watchdogUnitTextBox.Text = this._dataAccess.ReadString("WatchdogUnit", String.Empty);
			this._watchdogSensivityTextBox.Text = this._dataAccess.ReadString("WatchdogSensivity", String.Empty);

			this._pousAddCheckBox.Checked = this._dataAccess.ReadBool("AddPouEnabled", false);
			this._selectAddPOUControl.ObjectPath = this._dataAccess.ReadString("AddPouName", String.Empty);

			this._pousRemoveCheckBox.Checked = this._dataAccess.ReadBool("RemovePouEnabled", false);
			this._selectRemovePOUControl.ObjectPath = this._dataAccess.ReadString("RemovePouName", String.Empty);

			// Assigning Checked fires the CheckedChanged handlers only when the value actually
			// changes, so this call sets the enabled state in every case.
			UpdateGroups();

			// ensure validation
			if (this._action.Configuration.Count == 0)
				this.Save();
			string message; Control control; this.Validate(out message, out control);
		}

		/// <summary>
		/// Save runs before Validate because Validate checks the action, not the controls, so the
		/// action must already hold the current input.
		/// </summary>
		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			this.Save();
			return this.Validate(out stMessage, out failedControl);
		}

		#endregion

		#region ITestCaseConfiguratorPage2 Members

		/// <summary>
		/// The page offers no standard commands, so ExecuteStandardCommand is never expected to be
		/// reached.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			throw new InvalidOperationException("Not supported");
		}

		#endregion

		#region Update UI

		/// <summary>
		/// Brings the enabled state of every group's inputs in line with its checkbox. Reload calls
		/// it after the checkboxes are set, and the handlers below redo each part when the user
		/// ticks a box.
		/// </summary>
		private void UpdateGroups()
		{
			this._priorityTextBox.Enabled = this._priorityChangeCheckBox.Checked;
			UpdateGroupInterval();
			UpdateGroupWatchdog();
			this._selectAddPOUControl.Control.Enabled = this._pousAddCheckBox.Checked;
			this._selectRemovePOUControl.Control.Enabled = this._pousRemoveCheckBox.Checked;
		}

		private void UpdateGroupInterval()
		{
			bool intervalEnabled = this._intervalChangeCheckBox.Checked;
			this._intervalTimeTextBox.Enabled = intervalEnabled;
			this._intervalUnitTextBox.Enabled = intervalEnabled;
		}

		/// <summary>
		/// Labels are disabled along with the inputs so the whole watchdog row looks inactive while
		/// its checkbox is clear.
		/// </summary>
		private void UpdateGroupWatchdog()
		{
			bool watchdogEnabled = this._watchdogChangeCheckBox.Checked;
			this._watchdogEnableRadioButton.Enabled = watchdogEnabled;
			this._watchdogDisableRadioButton.Enabled = watchdogEnabled;
			this._watchdogTimeLabel.Enabled = watchdogEnabled;
			this._watchdogTimeTextBox.Enabled = watchdogEnabled;
			this._watchdogUnitLabel.Enabled = watchdogEnabled;
			this._watchdogUnitTextBox.Enabled = watchdogEnabled;
			this._watchdogSensivityLabel.Enabled = watchdogEnabled;
			this._watchdogSensivityTextBox.Enabled = watchdogEnabled;
		}

		private void _priorityChangeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			this._priorityTextBox.Enabled = this._priorityChangeCheckBox.Checked;
		}

		private void _intervalChangeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateGroupInterval();
		}

		private void _watchdogChangeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateGroupWatchdog();
		}

		private void _pousAddCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			this._selectAddPOUControl.Control.Enabled = this._pousAddCheckBox.Checked;
		}

		private void _pousRemoveCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			this._selectRemovePOUControl.Control.Enabled = this._pousRemoveCheckBox.Checked;
		}

		#endregion

		#region Data handling

		/// <summary>
		/// Writes the task path every time. Each optional group is written only when its checkbox
		/// is ticked; otherwise all of that group's keys are removed. For example, clearing the
		/// priority box with "5" typed removes both "ChangePriority" and "Priority", and the next
		/// Reload shows an unticked box with empty text.
		/// </summary>
		public void Save()
		{
			this._dataAccess.UpdateString("Task", this._selectTaskControl.ObjectPath);

			bool changeChecked = this._priorityChangeCheckBox.Checked;
			if (changeChecked)
			{
				this._dataAccess.UpdateBool("ChangePriority", changeChecked);
				this._dataAccess.UpdateString("Priority", this._priorityTextBox.Text);
			}
			else
			{
				this._dataAccess.Remove("ChangePriority");
				this._dataAccess.Remove("Priority");
			}

			changeChecked = this._intervalChangeCheckBox.Checked;
			if (changeChecked)
			{
				this._dataAccess.UpdateBool("ChangeInverval", changeChecked);
				this._dataAccess.UpdateString("IntervalTime", this._intervalTimeTextBox.Text);
				this._dataAccess.UpdateString("IntervalUnit", this._intervalUnitTextBox.Text);
			}
			else
			{
				this._dataAccess.Remove("ChangeInverval");
				this._dataAccess.Remove("IntervalTime");
				this._dataAccess.Remove("IntervalUnit");
			}

			changeChecked = this._watchdogChangeCheckBox.Checked;
			if (changeChecked)
			{
				this._dataAccess.UpdateBool("ChangeWatchdog", changeChecked);
				// Stores whether the enable button is checked; false means the disable button was
				// chosen, since the two are exclusive.
				this._dataAccess.UpdateBool("WatchdogEnableState", this._watchdogEnableRadioButton.Checked);
				this._dataAccess.UpdateString("WatchdogTime", this._watchdogTimeTextBox.Text);
				this._dataAccess.UpdateString("WatchdogUnit", this._watchdogUnitTextBox.Text);
				this._dataAccess.UpdateString("WatchdogSensivity", this._watchdogSensivityTextBox.Text);
			}
			else
			{
				this._dataAccess.Remove("ChangeWatchdog");
				this._dataAccess.Remove("WatchdogEnableState");
				this._dataAccess.Remove("WatchdogTime");
				this._dataAccess.Remove("WatchdogUnit");
				this._dataAccess.Remove("WatchdogSensivity");
			}

			changeChecked = this._pousAddCheckBox.Checked;
			if (changeChecked)
			{
				this._dataAccess.UpdateBool("AddPouEnabled", changeChecked);
				this._dataAccess.UpdateString("AddPouName", this._selectAddPOUControl.ObjectPath);
			}
			else
			{
				this._dataAccess.Remove("AddPouEnabled");
				this._dataAccess.Remove("AddPouName");
			}

			changeChecked = this._pousRemoveCheckBox.Checked;
			if (changeChecked)
			{
				this._dataAccess.UpdateBool("RemovePouEnabled", changeChecked);
				this._dataAccess.UpdateString("RemovePouName", this._selectRemovePOUControl.ObjectPath);
			}
			else
			{
				this._dataAccess.Remove("RemovePouEnabled");
				this._dataAccess.Remove("RemovePouName");
			}
		}

		/// <summary>
		/// Always true, so callers may save this page at any time; correctness is reported through
		/// Validate instead.
		/// </summary>
		public bool CanSave
		{
			get { return true; }
		}

		/// <summary>
		/// Clears every error mark first so marks from an earlier run do not linger. It then
		/// collects messages from the action's own Validate when it is an IValidateableObject, or
		/// from the static configuration check otherwise.
		/// </summary>
		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// reset fields
			this._selectTaskControl.SetError("");
			this._errorProvider.SetError(this._priorityTextBox, "");
			this._errorProvider.SetError(this._intervalTimeTextBox, "");
			this._errorProvider.SetError(this._intervalUnitTextBox, "");
			this._errorProvider.SetError(this._watchdogEnableRadioButton, "");
			this._errorProvider.SetError(this._watchdogTimeTextBox, "");
			this._errorProvider.SetError(this._watchdogUnitTextBox, "");
			this._errorProvider.SetError(this._watchdogSensivityTextBox, "");
			this._selectAddPOUControl.SetError("");
			this._selectRemovePOUControl.SetError("");

			ICollection<IMessage> messages;
			var validateableObject = this._action as IValidateableObject;
			if (validateableObject != null)
			{
				validateableObject.Validate();
				messages = validateableObject.ValidationMessages;
			}
			else
				messages = TestActionChangeTask.ValidateConfiguration(this._action);

			// A null or empty message collection counts as valid.
			if (messages == null || messages.Count == 0)
				return true;

			// Every message with a known name gets its error shown, but only the first one sets
			// the returned control and text, so focus goes to the earliest reported problem.
			foreach (var message in messages)
			{
				var configMessage = message as IConfigurationMessage;
				// Messages that are not configuration messages carry no control name to map to, so
				// they are skipped.
				if (configMessage == null)
					continue;

				// Names not listed below are ignored and do not make the page invalid. For
				// example, a single message named "Other" leaves failedControl null, and the
				// method returns true.
				switch (configMessage.Name)
				{
					case "Task":
						if (failedControl == null)
						{
							failedControl = this._selectTaskControl.Control;
							stMessage = configMessage.Text;
						}
						this._selectTaskControl.SetError(configMessage.Text);
						break;
					case "Priority":
						if (failedControl == null)
						{
							failedControl = this._priorityTextBox;
							stMessage = configMessage.Text;
						}
						this._errorProvider.SetError(this._priorityTextBox, configMessage.Text);
						break;
					case "IntervalTime":
						if (failedControl == null)
						{
							failedControl = this._intervalTimeTextBox;
							stMessage = configMessage.Text;
						}
						this._errorProvider.SetError(this._intervalTimeTextBox, configMessage.Text);
						break;
					case "IntervalUnit":
						if (failedControl == null)
						{
							failedControl = this._intervalUnitTextBox;
							stMessage = configMessage.Text;
						}
						this._errorProvider.SetError(this._intervalUnitTextBox, configMessage.Text);
						break;
					// The enable-state error is shown on the enable radio button, which stands for
					// the whole radio pair.
					case "WatchdogEnableState":
						if (failedControl == null)
						{
							failedControl = this._watchdogEnableRadioButton;
							stMessage = configMessage.Text;
						}
						this._errorProvider.SetError(this._watchdogEnableRadioButton, configMessage.Text);
						break;
					case "WatchdogTime":
						if (failedControl == null)
						{
							failedControl = this._watchdogTimeTextBox;
							stMessage = configMessage.Text;
						}
						this._errorProvider.SetError(this._watchdogTimeTextBox, configMessage.Text);
						break;
					case "WatchdogUnit":
						if (failedControl == null)
						{
							failedControl = this._watchdogUnitTextBox;
							stMessage = configMessage.Text;
						}
						this._errorProvider.SetError(this._watchdogUnitTextBox, configMessage.Text);
						break;
					case "WatchdogSensivity":
						if (failedControl == null)
						{
							failedControl = this._watchdogSensivityTextBox;
							stMessage = configMessage.Text;
						}
						this._errorProvider.SetError(this._watchdogSensivityTextBox, configMessage.Text);
						break;
					case "AddPouName":
						if (failedControl == null)
						{
							failedControl = this._selectAddPOUControl.Control;
							stMessage = configMessage.Text;
						}
						this._selectAddPOUControl.SetError(configMessage.Text);
						break;
					case "RemovePouName":
						if (failedControl == null)
						{
							failedControl = this._selectRemovePOUControl.Control;
							stMessage = configMessage.Text;
						}
						this._selectRemovePOUControl.SetError(configMessage.Text);
						break;
				}
			}

			// The result is false only when at least one message matched a known name.
			return failedControl == null;
		}

		#endregion

		#region Additional events

		/// <summary>
		/// Saves and validates whenever an input loses focus. The results are dropped and e.Cancel
		/// is left alone, so focus is never held back; errors appear only as icons.
		/// </summary>
		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			string message; Control control;
			this.SaveAndValidate(out message, out control);
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Disposing components releases the error provider and tooltip, which were created with
		/// this container.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeTaskPage));
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._taskPanel = new System.Windows.Forms.Panel();
			this._taskTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._taskLabel = new System.Windows.Forms.Label();
			this._pousGroupBox = new System.Windows.Forms.GroupBox();
			this._pousTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._pousAddCheckBox = new System.Windows.Forms.CheckBox();
			this._pousRemoveCheckBox = new System.Windows.Forms.CheckBox();
			this._watchdogGroupBox = new System.Windows.Forms.GroupBox();
			this._watchdogTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._watchdogChangeCheckBox = new System.Windows.Forms.CheckBox();
			this._watchdogEnableRadioButton = new System.Windows.Forms.RadioButton();
			this._watchdogDisableRadioButton = new System.Windows.Forms.RadioButton();
			this._watchdogTimeLabel = new System.Windows.Forms.Label();
			this._watchdogTimeTextBox = new System.Windows.Forms.TextBox();
			this._watchdogSensivityLabel = new System.Windows.Forms.Label();
			this._watchdogSensivityTextBox = new System.Windows.Forms.TextBox();
			this._watchdogUnitLabel = new System.Windows.Forms.Label();
			this._watchdogUnitTextBox = new System.Windows.Forms.TextBox();
			this._intervalGroupBox = new System.Windows.Forms.GroupBox();
			this._intervalTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._intervalChangeCheckBox = new System.Windows.Forms.CheckBox();
			this._intervalTimeTextBox = new System.Windows.Forms.TextBox();
			this._intervalUnitLabel = new System.Windows.Forms.Label();
			this._intervalUnitTextBox = new System.Windows.Forms.TextBox();
			this._priorityGroupBox = new System.Windows.Forms.GroupBox();
			this._priorityTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._priorityChangeCheckBox = new System.Windows.Forms.CheckBox();
			this._priorityTextBox = new System.Windows.Forms.TextBox();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this._taskPanel.SuspendLayout();
			this._taskTableLayoutPanel.SuspendLayout();
			this._pousGroupBox.SuspendLayout();
			this._pousTableLayoutPanel.SuspendLayout();
			this._watchdogGroupBox.SuspendLayout();
			this._watchdogTableLayoutPanel.SuspendLayout();
			this._intervalGroupBox.SuspendLayout();
			this._intervalTableLayoutPanel.SuspendLayout();
			this._priorityGroupBox.SuspendLayout();
			this._priorityTableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// _errorProvider
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// _taskPanel
			resources.ApplyResources(this._taskPanel, "_taskPanel");
			this._taskPanel.Controls.Add(this._taskTableLayoutPanel);
			this._taskPanel.Name = "_taskPanel";
			// _taskTableLayoutPanel
			resources.ApplyResources(this._taskTableLayoutPanel, "_taskTableLayoutPanel");
			this._taskTableLayoutPanel.Controls.Add(this._taskLabel, 0, 0);
			this._taskTableLayoutPanel.Name = "_taskTableLayoutPanel";
			// _taskLabel
			resources.ApplyResources(this._taskLabel, "_taskLabel");
			this._taskLabel.Name = "_taskLabel";
			// _pousGroupBox
			resources.ApplyResources(this._pousGroupBox, "_pousGroupBox");
			this._pousGroupBox.Controls.Add(this._pousTableLayoutPanel);
			this._pousGroupBox.Name = "_pousGroupBox";
			this._pousGroupBox.TabStop = false;
			// _pousTableLayoutPanel
			resources.ApplyResources(this._pousTableLayoutPanel, "_pousTableLayoutPanel");
			this._pousTableLayoutPanel.Controls.Add(this._pousAddCheckBox, 0, 0);
			this._pousTableLayoutPanel.Controls.Add(this._pousRemoveCheckBox, 0, 1);
			this._pousTableLayoutPanel.Name = "_pousTableLayoutPanel";
			// _pousAddCheckBox
			resources.ApplyResources(this._pousAddCheckBox, "_pousAddCheckBox");
			this._pousAddCheckBox.Name = "_pousAddCheckBox";
			this._pousAddCheckBox.UseVisualStyleBackColor = true;
			this._pousAddCheckBox.CheckedChanged += new System.EventHandler(this._pousAddCheckBox_CheckedChanged);
			this._pousAddCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// _pousRemoveCheckBox
			resources.ApplyResources(this._pousRemoveCheckBox, "_pousRemoveCheckBox");
			this._pousRemoveCheckBox.Name = "_pousRemoveCheckBox";
			this._pousRemoveCheckBox.UseVisualStyleBackColor = true;
			this._pousRemoveCheckBox.CheckedChanged += new System.EventHandler(this._pousRemoveCheckBox_CheckedChanged);
			this._pousRemoveCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// _watchdogGroupBox
			resources.ApplyResources(this._watchdogGroupBox, "_watchdogGroupBox");
			this._watchdogGroupBox.Controls.Add(this._watchdogTableLayoutPanel);
			this._watchdogGroupBox.Name = "_watchdogGroupBox";
			this._watchdogGroupBox.TabStop = false;
			// _watchdogTableLayoutPanel
			resources.ApplyResources(this._watchdogTableLayoutPanel, "_watchdogTableLayoutPanel");
			this._watchdogTableLayoutPanel.Controls.Add(this._watchdogChangeCheckBox, 0, 0);
			this._watchdogTableLayoutPanel.Controls.Add(this._watchdogEnableRadioButton, 1, 0);
			this._watchdogTableLayoutPanel.Controls.Add(this._watchdogDisableRadioButton, 2, 0);
			this._watchdogTableLayoutPanel.Controls.Add(this._watchdogTimeLabel, 0, 1);
			this._watchdogTableLayoutPanel.Controls.Add(this._watchdogTimeTextBox, 1, 1);
			this._watchdogTableLayoutPanel.Controls.Add(this._watchdogSensivityLabel, 0, 2);
			this._watchdogTableLayoutPanel.Controls.Add(this._watchdogSensivityTextBox, 1, 2);
			this._watchdogTableLayoutPanel.Controls.Add(this._watchdogUnitLabel, 3, 1);
			this._watchdogTableLayoutPanel.Controls.Add(this._watchdogUnitTextBox, 4, 1);
			this._watchdogTableLayoutPanel.Name = "_watchdogTableLayoutPanel";
			// _watchdogChangeCheckBox
			resources.ApplyResources(this._watchdogChangeCheckBox, "_watchdogChangeCheckBox");
			this._watchdogChangeCheckBox.Name = "_watchdogChangeCheckBox";
			this._watchdogChangeCheckBox.UseVisualStyleBackColor = true;
			this._watchdogChangeCheckBox.CheckedChanged += new System.EventHandler(this._watchdogChangeCheckBox_CheckedChanged);
			this._watchdogChangeCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// _watchdogEnableRadioButton
			resources.ApplyResources(this._watchdogEnableRadioButton, "_watchdogEnableRadioButton");
			this._watchdogEnableRadioButton.Name = "_watchdogEnableRadioButton";
			this._watchdogEnableRadioButton.TabStop = true;
			this._watchdogEnableRadioButton.UseVisualStyleBackColor = true;
			// _watchdogDisableRadioButton
			resources.ApplyResources(this._watchdogDisableRadioButton, "_watchdogDisableRadioButton");
			this._watchdogDisableRadioButton.Name = "_watchdogDisableRadioButton";
			this._watchdogDisableRadioButton.TabStop = true;
			this._watchdogDisableRadioButton.UseVisualStyleBackColor = true;
			// _watchdogTimeLabel
			resources.ApplyResources(this._watchdogTimeLabel, "_watchdogTimeLabel");
			this._watchdogTimeLabel.Name = "_watchdogTimeLabel";
			// _watchdogTimeTextBox
			this._watchdogTableLayoutPanel.SetColumnSpan(this._watchdogTimeTextBox, 2);
			resources.ApplyResources(this._watchdogTimeTextBox, "_watchdogTimeTextBox");
			this._watchdogTimeTextBox.Name = "_watchdogTimeTextBox";
			this._watchdogTimeTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// _watchdogSensivityLabel
			resources.ApplyResources(this._watchdogSensivityLabel, "_watchdogSensivityLabel");
			this._watchdogSensivityLabel.Name = "_watchdogSensivityLabel";
			// _watchdogSensivityTextBox
			this._watchdogTableLayoutPanel.SetColumnSpan(this._watchdogSensivityTextBox, 2);
			resources.ApplyResources(this._watchdogSensivityTextBox, "_watchdogSensivityTextBox");
			this._watchdogSensivityTextBox.Name = "_watchdogSensivityTextBox";
			this._watchdogSensivityTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// _watchdogUnitLabel
			resources.ApplyResources(this._watchdogUnitLabel, "_watchdogUnitLabel");
			this._watchdogUnitLabel.Name = "_watchdogUnitLabel";
			// _watchdogUnitTextBox
			resources.ApplyResources(this._watchdogUnitTextBox, "_watchdogUnitTextBox");
			this._watchdogUnitTextBox.Name = "_watchdogUnitTextBox";
			this._watchdogUnitTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// _intervalGroupBox
			resources.ApplyResources(this._intervalGroupBox, "_intervalGroupBox");
			this._intervalGroupBox.Controls.Add(this._intervalTableLayoutPanel);
			this._intervalGroupBox.Name = "_intervalGroupBox";
			this._intervalGroupBox.TabStop = false;
			// _intervalTableLayoutPanel
			resources.ApplyResources(this._intervalTableLayoutPanel, "_intervalTableLayoutPanel");
			this._intervalTableLayoutPanel.Controls.Add(this._intervalChangeCheckBox, 0, 0);
			this._intervalTableLayoutPanel.Controls.Add(this._intervalTimeTextBox, 1, 0);
			this._intervalTableLayoutPanel.Controls.Add(this._intervalUnitLabel, 2, 0);
			this._intervalTableLayoutPanel.Controls.Add(this._intervalUnitTextBox, 3, 0);
			this._intervalTableLayoutPanel.Name = "_intervalTableLayoutPanel";
			// _intervalChangeCheckBox
			resources.ApplyResources(this._intervalChangeCheckBox, "_intervalChangeCheckBox");
			this._intervalChangeCheckBox.Name = "_intervalChangeCheckBox";
			this._intervalChangeCheckBox.UseVisualStyleBackColor = true;
			this._intervalChangeCheckBox.CheckedChanged += new System.EventHandler(this._intervalChangeCheckBox_CheckedChanged);
			this._intervalChangeCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// _intervalTimeTextBox
			resources.ApplyResources(this._intervalTimeTextBox, "_intervalTimeTextBox");
			this._intervalTimeTextBox.Name = "_intervalTimeTextBox";
			this._intervalTimeTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// _intervalUnitLabel
			resources.ApplyResources(this._intervalUnitLabel, "_intervalUnitLabel");
			this._intervalUnitLabel.Name = "_intervalUnitLabel";
			// _intervalUnitTextBox
			resources.ApplyResources(this._intervalUnitTextBox, "_intervalUnitTextBox");
			this._intervalUnitTextBox.Name = "_intervalUnitTextBox";
			this._intervalUnitTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// _priorityGroupBox
			resources.ApplyResources(this._priorityGroupBox, "_priorityGroupBox");
			this._priorityGroupBox.Controls.Add(this._priorityTableLayoutPanel);
			this._priorityGroupBox.Name = "_priorityGroupBox";
			this._priorityGroupBox.TabStop = false;
			// _priorityTableLayoutPanel
			resources.ApplyResources(this._priorityTableLayoutPanel, "_priorityTableLayoutPanel");
			this._priorityTableLayoutPanel.Controls.Add(this._priorityChangeCheckBox, 0, 0);
			this._priorityTableLayoutPanel.Controls.Add(this._priorityTextBox, 1, 0);
			this._priorityTableLayoutPanel.Name = "_priorityTableLayoutPanel";
			// _priorityChangeCheckBox
			resources.ApplyResources(this._priorityChangeCheckBox, "_priorityChangeCheckBox");
			this._priorityChangeCheckBox.Name = "_priorityChangeCheckBox";
			this._priorityChangeCheckBox.UseVisualStyleBackColor = true;
			this._priorityChangeCheckBox.CheckedChanged += new System.EventHandler(this._priorityChangeCheckBox_CheckedChanged);
			this._priorityChangeCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// _priorityTextBox
			resources.ApplyResources(this._priorityTextBox, "_priorityTextBox");
			this._priorityTextBox.Name = "_priorityTextBox";
			this._priorityTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// ChangeTaskPage
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._pousGroupBox);
			this.Controls.Add(this._watchdogGroupBox);
			this.Controls.Add(this._intervalGroupBox);
			this.Controls.Add(this._priorityGroupBox);
			this.Controls.Add(this._taskPanel);
			this.Name = "ChangeTaskPage";
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this._taskPanel.ResumeLayout(false);
			this._taskPanel.PerformLayout();
			this._taskTableLayoutPanel.ResumeLayout(false);
			this._taskTableLayoutPanel.PerformLayout();
			this._pousGroupBox.ResumeLayout(false);
			this._pousGroupBox.PerformLayout();
			this._pousTableLayoutPanel.ResumeLayout(false);
			this._pousTableLayoutPanel.PerformLayout();
			this._watchdogGroupBox.ResumeLayout(false);
			this._watchdogGroupBox.PerformLayout();
			this._watchdogTableLayoutPanel.ResumeLayout(false);
			this._watchdogTableLayoutPanel.PerformLayout();
			this._intervalGroupBox.ResumeLayout(false);
			this._intervalGroupBox.PerformLayout();
			this._intervalTableLayoutPanel.ResumeLayout(false);
			this._intervalTableLayoutPanel.PerformLayout();
			this._priorityGroupBox.ResumeLayout(false);
			this._priorityGroupBox.PerformLayout();
			this._priorityTableLayoutPanel.ResumeLayout(false);
			this._priorityTableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

	}
}
