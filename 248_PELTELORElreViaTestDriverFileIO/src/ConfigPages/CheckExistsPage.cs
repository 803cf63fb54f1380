using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.UICommands;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TestDriverFileIO.ConfigPages
{
	/// <summary>
	/// Test Configuration page to edit a test action to check file existence.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_fileio_checkexists.htm")]
	public class CheckExistsPage : UserControl, ITestCaseConfiguratorPage2
	{
		#region ctor
		/// <summary>
		/// Default constructor for VS designer
		/// </summary>
		public CheckExistsPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Create Test Case configuration page and link it with a test action
		/// </summary>
		/// <param name="action">Test action the configuration is related to</param>
		public CheckExistsPage(ITestAction action)
			: this()
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(_action);

			// Adjust icon placeholder for error icon
			_errorProvider.SetIconPadding(_pathTextBox, -20);
			// A negative padding draws the error icon 20 pixels inside the control's right edge
			// instead of beside it.
			_errorProvider.SetIconPadding(_checkGroupBox, -20);
			_errorProvider.SetIconPadding(_typeGroupBox, -20);
		}
		#endregion

		#region private fields
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;
		#endregion

		#region ITestCasePage members
		/// <summary>
		/// Get the displayed name of the tab
		/// </summary>
		public string PageName
		{
			get
			{
				return null; // page has no caption - it's displayed as single tab
			}
		}

		/// <summary>
		/// Get the control to be registered as TestCasePage
		/// </summary>
		public Control Control
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Refreshed the control contents to display the current test action configuration from the test case
		/// </summary>
		public void Reload()
		{
			_pathTextBox.Text = _dataAccess.ReadString("CheckPath", String.Empty);

			// Missing settings default to "must exist" with type Any, the same state the designer
			// gives the radio buttons.
			if (_dataAccess.ReadBool("CheckExists", true))
			{
				_checkExistsRadioButton.Checked = true;
				_typeGroupBox.Enabled = true;
				TestActionCheckExists.CheckType checkType;
				// TryParse fails on a missing or unknown name and falls back to Any. A numeric
				// string can parse to an undefined value, which the default branch below also maps
				// to Any.
				if (!Enum.TryParse<TestActionCheckExists.CheckType>(_dataAccess.ReadString("CheckType", TestActionCheckExists.CheckType.Any.ToString()), out checkType))
				{
					checkType = TestActionCheckExists.CheckType.Any;
				}
				switch (checkType)
				{
					case TestActionCheckExists.CheckType.File:
						_typeFileRadioButton.Checked = true;
						break;
					case TestActionCheckExists.CheckType.Directory:
						_typeDirectoryRadioButton.Checked = true;
						break;
					case TestActionCheckExists.CheckType.Any:
					default:
						_typeAnyRadioButton.Checked = true;
						break;
				}
			}
			else
			{
				_checkNotExistsRadioButton.Checked = true;
				// The file/directory choice has no meaning for "must not exist", so it is
				// disabled, and Save drops the stored type.
				_typeGroupBox.Enabled = false;
			}

			// if there is no config at all until now - create one (with default values)
			if (_action.Configuration.Count == 0)
			{
				// This runs after the controls hold their defaults, so exactly those defaults
				// become the first stored configuration.
				Save();
			}

			// validate data and mark control, containing error, accordingly
			string stMessage;
			Control failedControl;
			// Validation reads the stored configuration, not the controls. The result is ignored
			// here; only the error icons matter on load.
			Validate(out stMessage, out failedControl);
		}

		/// <summary>
		/// Saves and validates the settings in the user interface
		/// </summary>
		/// <param name="stMessage">Message explaining the invalid state</param>
		/// <param name="failedControl">Control to set the focus to if data is inavlid</param>
		/// <returns>true if validation is ok</returns>
		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			// Save must come first because Validate checks the action's stored configuration.
			// Otherwise unsaved edits would be judged in their old state.
			this.Save();
			return Validate(out stMessage, out failedControl);
		}

		/// <summary>
		/// Checks if the page can execute the specified standard command
		/// </summary>
		/// <param name="commandGuid">Guid of the command</param>
		/// <returns>bool</returns>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
			// no special handling for any command
		}

		/// <summary>
		/// Executes the specified standard command
		/// </summary>
		/// <param name="commandGuid">Guid of the command to be executed</param>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			throw new InvalidOperationException(Strings.Error_NotSupported);
			// no special handling for any command
		}
		#endregion

		#region ui event handlers
		private void _pathButton_Click(object sender, EventArgs e)
		{
			FileDialog dlg = new OpenFileDialog();
			try
			{
				// FileInfo throws for an empty or malformed path. The dialog then opens at its
				// default location.
				FileInfo fi = new FileInfo(_pathTextBox.Text);
				dlg.InitialDirectory = fi.DirectoryName;
				dlg.FileName = fi.Name; // path must not end with backslash!!
				dlg.CheckFileExists = false;
				dlg.CheckPathExists = false;
			}
			catch (Exception) { /* don't let string format exceptions bubble up, just use buttons default directory */ }

			dlg.Title = Strings.Dailog_Title_SelectPathToCheckExists;
			if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
			{
				_pathTextBox.Text = dlg.FileName;
			}
		}

		private void OnCheckedChanged_CheckExistsRadioButtons(object sender, EventArgs e)
		{
			// Both check radio buttons share this handler, so the type group follows the "must
			// exist" choice whichever button fires.
			_typeGroupBox.Enabled = _checkExistsRadioButton.Checked;
		}
		#endregion

		#region private methods
		/// <summary>
		/// Saves the user interface settings to the test action's configuration
		/// </summary>
		public void Save()
		{
			_dataAccess.UpdateString("CheckPath", _pathTextBox.Text);
			_dataAccess.UpdateBool("CheckExists", _checkExistsRadioButton.Checked);
			// CheckType is stored only for "must exist" and removed otherwise, so no stale type
			// survives a switch to "must not exist".
			if (_checkExistsRadioButton.Checked)
			{
				if (_typeFileRadioButton.Checked)
				{
					_dataAccess.UpdateString("CheckType", TestActionCheckExists.CheckType.File.ToString());
				}
				else if (_typeDirectoryRadioButton.Checked)
				{
					_dataAccess.UpdateString("CheckType", TestActionCheckExists.CheckType.Directory.ToString());
				}
				else
				{
					// If neither File nor Directory is checked, the type counts as Any.
					_dataAccess.UpdateString("CheckType", TestActionCheckExists.CheckType.Any.ToString());
				}
			}
			else
			{
				_dataAccess.Remove("CheckType");
			}
		}

		/// <summary>
		/// Gets whether the settings of the page can be saved
		/// </summary>
		public bool CanSave
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// checks the entries in the dialog for limits and ranges and displays errors/warnings in the error provider
		/// </summary>
		/// <param name="stMessage">error message</param>
		/// <param name="failedControl">control that has an related validation error</param>
		/// <returns>true if data is valid</returns>
		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// Every mark is cleared first so that a control whose error was fixed loses its icon.
			_errorProvider.SetError(_pathTextBox, "");
			_errorProvider.SetError(_checkGroupBox, "");
			_errorProvider.SetError(_typeGroupBox, "");

			ICollection<IMessage> messages;
			// The action's own validation is used when available. Otherwise the static rules for
			// this action type apply.
			if (_action is IValidateableObject)
			{
				((IValidateableObject)_action).Validate();
				messages = ((IValidateableObject)_action).ValidationMessages;
			}
			else
			{
				messages = TestActionCheckExists.ValidateConfiguration(_action);
			}
			if (messages == null || messages.Count == 0)
			{
				return true;
			}
			// check all messages to set an error message for a failed control

			foreach (IMessage message in messages)
			{
				IConfigurationMessage configurationMessage = message as IConfigurationMessage;
				if (configurationMessage != null)
				{
					// Messages are matched to controls by configuration key. Messages with any
					// other name are ignored and do not make the result false.
					switch (configurationMessage.Name)
					{
						case "CheckPath":
							// The first matching message supplies the focus control and text. A
							// later message for the same control replaces only its icon text.
							if (failedControl == null)
							{
								stMessage = configurationMessage.Text;
								failedControl = _pathTextBox;
							}
							_errorProvider.SetError(_pathTextBox, configurationMessage.Text);
							break;
						case "CheckExists":
							if (failedControl == null)
							{
								stMessage = configurationMessage.Text;
								failedControl = _checkGroupBox;
							}
							_errorProvider.SetError(_checkGroupBox, configurationMessage.Text);
							break;
						case "CheckType":
							if (failedControl == null)
							{
								stMessage = configurationMessage.Text;
								failedControl = _typeGroupBox;
							}
							_errorProvider.SetError(_typeGroupBox, configurationMessage.Text);
							break;
					}
				}
			}

			// This is false only when at least one message was mapped to a control.
			return (failedControl == null);
		}

		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			string stMessage;
			Control failedControl;
			// e.Cancel is never set, so focus can always leave an invalid control; errors are only
			// marked.
			SaveAndValidate(out stMessage, out failedControl);
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckExistsPage));
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._pathLabel = new System.Windows.Forms.Label();
			this._pathTextBox = new System.Windows.Forms.TextBox();
			this._pathButton = new System.Windows.Forms.Button();
			this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._typeGroupBox = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this._typeAnyRadioButton = new System.Windows.Forms.RadioButton();
			this._typeFileRadioButton = new System.Windows.Forms.RadioButton();
			this._typeDirectoryRadioButton = new System.Windows.Forms.RadioButton();
			this._checkGroupBox = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._checkExistsRadioButton = new System.Windows.Forms.RadioButton();
			this._checkNotExistsRadioButton = new System.Windows.Forms.RadioButton();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._tableLayoutPanel.SuspendLayout();
			this._typeGroupBox.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this._checkGroupBox.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _pathLabel
			// 
			resources.ApplyResources(this._pathLabel, "_pathLabel");
			this._pathLabel.Name = "_pathLabel";
			// 
			// _pathTextBox
			// 
			resources.ApplyResources(this._pathTextBox, "_pathTextBox");
			this._pathTextBox.Name = "_pathTextBox";
			this._pathTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _pathButton
			// 
			resources.ApplyResources(this._pathButton, "_pathButton");
			this._pathButton.Name = "_pathButton";
			this._pathButton.UseVisualStyleBackColor = true;
			this._pathButton.Click += new System.EventHandler(this._pathButton_Click);
			// 
			// _tableLayoutPanel
			// 
			resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
			this._tableLayoutPanel.Controls.Add(this._pathLabel, 0, 0);
			this._tableLayoutPanel.Controls.Add(this._pathTextBox, 1, 0);
			this._tableLayoutPanel.Controls.Add(this._pathButton, 2, 0);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			// 
			// _typeGroupBox
			// 
			resources.ApplyResources(this._typeGroupBox, "_typeGroupBox");
			this._typeGroupBox.Controls.Add(this.tableLayoutPanel2);
			this._typeGroupBox.Name = "_typeGroupBox";
			this._typeGroupBox.TabStop = false;
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this._typeAnyRadioButton, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this._typeFileRadioButton, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this._typeDirectoryRadioButton, 0, 2);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// _typeAnyRadioButton
			// 
			resources.ApplyResources(this._typeAnyRadioButton, "_typeAnyRadioButton");
			this._typeAnyRadioButton.Checked = true;
			this._typeAnyRadioButton.Name = "_typeAnyRadioButton";
			this._typeAnyRadioButton.TabStop = true;
			this._typeAnyRadioButton.UseVisualStyleBackColor = true;
			this._typeAnyRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _typeFileRadioButton
			// 
			resources.ApplyResources(this._typeFileRadioButton, "_typeFileRadioButton");
			this._typeFileRadioButton.Name = "_typeFileRadioButton";
			this._typeFileRadioButton.UseVisualStyleBackColor = true;
			this._typeFileRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _typeDirectoryRadioButton
			// 
			resources.ApplyResources(this._typeDirectoryRadioButton, "_typeDirectoryRadioButton");
			this._typeDirectoryRadioButton.Name = "_typeDirectoryRadioButton";
			this._typeDirectoryRadioButton.UseVisualStyleBackColor = true;
			this._typeDirectoryRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _checkGroupBox
			// 
			resources.ApplyResources(this._checkGroupBox, "_checkGroupBox");
			this._checkGroupBox.Controls.Add(this.tableLayoutPanel1);
			this._checkGroupBox.Name = "_checkGroupBox";
			this._checkGroupBox.TabStop = false;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._checkExistsRadioButton, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._checkNotExistsRadioButton, 0, 1);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _checkExistsRadioButton
			// 
			resources.ApplyResources(this._checkExistsRadioButton, "_checkExistsRadioButton");
			this._checkExistsRadioButton.Checked = true;
			this._checkExistsRadioButton.Name = "_checkExistsRadioButton";
			this._checkExistsRadioButton.TabStop = true;
			this._checkExistsRadioButton.UseVisualStyleBackColor = true;
			this._checkExistsRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_CheckExistsRadioButtons);
			this._checkExistsRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _checkNotExistsRadioButton
			// 
			resources.ApplyResources(this._checkNotExistsRadioButton, "_checkNotExistsRadioButton");
			this._checkNotExistsRadioButton.Name = "_checkNotExistsRadioButton";
			this._checkNotExistsRadioButton.UseVisualStyleBackColor = true;
			this._checkNotExistsRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_CheckExistsRadioButtons);
			this._checkNotExistsRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// CheckExistsPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._typeGroupBox);
			this.Controls.Add(this._checkGroupBox);
			this.Controls.Add(this._tableLayoutPanel);
			this.Name = "CheckExistsPage";
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			this._typeGroupBox.ResumeLayout(false);
			this._typeGroupBox.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this._checkGroupBox.ResumeLayout(false);
			this._checkGroupBox.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region additional ui components

		private IContainer components;
		private ToolTip _toolTip;
		private Label _pathLabel;
		private TextBox _pathTextBox;
		private Button _pathButton;
		private TableLayoutPanel _tableLayoutPanel;
		private GroupBox _typeGroupBox;
		private TableLayoutPanel tableLayoutPanel2;
		private RadioButton _typeAnyRadioButton;
		private RadioButton _typeFileRadioButton;
		private RadioButton _typeDirectoryRadioButton;
		private GroupBox _checkGroupBox;
		private TableLayoutPanel tableLayoutPanel1;
		private RadioButton _checkExistsRadioButton;
		private RadioButton _checkNotExistsRadioButton;
		private ErrorProvider _errorProvider;
		#endregion
	}
}
