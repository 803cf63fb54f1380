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

namespace PELTELOR.ElreVia.TestDriverFileIO.ConfigPages
{
	/// <summary>
	/// Test Configuration page for editing a test action to delete a file.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_fileio_deletefile.htm")]
	public class DeleteFilePage : UserControl, ITestCaseConfiguratorPage2
	{
		#region ctor
		/// <summary>
		/// Default constructor for VS designer
		/// </summary>
		public DeleteFilePage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Create Test Case configuration page and link it with a test action
		/// </summary>
		/// <param name="action">Test action the configuration is related to</param>
		public DeleteFilePage(ITestAction action)
			: this()
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(_action);

			// Adjust icon placeholder for error icon
			_errorProvider.SetIconPadding(_directoryTextBox, -20);
			// A negative padding draws each error icon 20 pixels inside the text box's right edge
			// instead of beside it.
			_errorProvider.SetIconPadding(_fileTextBox, -20);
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
			// Missing settings read as empty strings.
			_directoryTextBox.Text = _dataAccess.ReadString("Directory", String.Empty);
			_fileTextBox.Text = _dataAccess.ReadString("File", String.Empty);


			// if there is no config at all until now - create one (with default values)
			if (_action.Configuration.Count == 0)
			{
				// This runs after both text boxes are filled, so their displayed values become the
				// first stored configuration.
				Save();
			}

			// validate data and mark control, containing error, accordingly
			string stMessage;
			Control failedControl;
			// The result is ignored; on load only the error icons matter.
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
			// Save must come first because Validate checks the action's stored configuration, not
			// the text boxes.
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
			// This is consistent with CanExecuteStandardCommand, which reports every command as
			// unsupported.
			throw new InvalidOperationException(Strings.Error_NotSupported);
			// no special handling for any command
		}
		#endregion

		#region private methods
		/// <summary>
		/// Saves the user interface settings to the test action's configuration
		/// </summary>
		public void Save()
		{
			_dataAccess.UpdateString("Directory", _directoryTextBox.Text);
			_dataAccess.UpdateString("File", _fileTextBox.Text);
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

			// Both marks are cleared first so a fixed entry loses its icon.
			_errorProvider.SetError(_directoryTextBox, "");
			_errorProvider.SetError(_fileTextBox, "");

			ICollection<IMessage> messages;
			if (_action is IValidateableObject)
			{
				((IValidateableObject)_action).Validate();
				messages = ((IValidateableObject)_action).ValidationMessages;
			}
			else
			{
				// Without its own validation, the action is checked against the static delete-file
				// rules.
				messages = TestActionDeleteFile.ValidateConfiguration(_action);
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
					// Messages are matched to text boxes by configuration key. Other names are
					// ignored and do not make the result false.
					switch (configurationMessage.Name)
					{
						case "Directory":
							// The first matching message, in collection order, picks the focus
							// control and returned text. A later message for the same box replaces
							// only its icon text.
							if (failedControl == null)
							{
								stMessage = configurationMessage.Text;
								failedControl = _directoryTextBox;
							}
							_errorProvider.SetError(_directoryTextBox, configurationMessage.Text);
							break;
						case "File":
							if (failedControl == null)
							{
								stMessage = configurationMessage.Text;
								failedControl = _fileTextBox;
							}
							_errorProvider.SetError(_fileTextBox, configurationMessage.Text);
							break;
					}
				}
			}

			// This is false only when at least one message was mapped to a text box.
			return (failedControl == null);
		}

		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			string stMessage;
			Control failedControl;
			// e.Cancel is never set, so focus can always leave an invalid text box; errors are
			// only marked.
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeleteFilePage));
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._directoryLabel = new System.Windows.Forms.Label();
			this._fileLabel = new System.Windows.Forms.Label();
			this._directoryTextBox = new System.Windows.Forms.TextBox();
			this._fileTextBox = new System.Windows.Forms.TextBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._directoryLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._fileLabel, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this._directoryTextBox, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this._fileTextBox, 1, 1);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _directoryLabel
			// 
			resources.ApplyResources(this._directoryLabel, "_directoryLabel");
			this._directoryLabel.Name = "_directoryLabel";
			// 
			// _fileLabel
			// 
			resources.ApplyResources(this._fileLabel, "_fileLabel");
			this._fileLabel.Name = "_fileLabel";
			// 
			// _directoryTextBox
			// 
			resources.ApplyResources(this._directoryTextBox, "_directoryTextBox");
			this._directoryTextBox.Name = "_directoryTextBox";
			this._directoryTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _fileTextBox
			// 
			resources.ApplyResources(this._fileTextBox, "_fileTextBox");
			this._fileTextBox.Name = "_fileTextBox";
			this._fileTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// DeleteFilePage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "DeleteFilePage";
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region additional ui components

		private IContainer components;
		private TableLayoutPanel tableLayoutPanel1;
		private Label _directoryLabel;
		private Label _fileLabel;
		private TextBox _directoryTextBox;
		private TextBox _fileTextBox;
		private ErrorProvider _errorProvider;
		private ToolTip _toolTip;
		#endregion
	}
}
