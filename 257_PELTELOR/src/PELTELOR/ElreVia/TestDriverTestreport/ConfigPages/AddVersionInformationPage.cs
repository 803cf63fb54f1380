/*
 * Edits two string settings of a test action, "Name" and "Version", through two text boxes. Reload
 * copies the stored values into them, writes them back when the action has no configuration
 * entries, and then validates only to show error markers. Each box's Validating event runs
 * SaveAndValidate, storing the edit before it is checked. Validation uses the action's own
 * IValidateableObject implementation when present, otherwise the test runner, and marks whichever
 * box a configuration message names.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverTestreport.ConfigPages
{
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_testreport_addversioninformation.htm")]
	public class AddVersionInformationPage : UserControl, ITestCaseConfiguratorPage2
	{
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;

		private IContainer components;
		private TableLayoutPanel _tableLayoutPanel;
		private Label _componentNameLabel;
		private Label _versionLabel;
		private TextBox _componentNameTextBox;
		private TextBox _versionTextBox;
		private ErrorProvider _errorProvider;
		private ToolTip _toolTip;

		public AddVersionInformationPage()
			: base()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Chains to the parameterless constructor so the text boxes and error provider exist
		/// before their icon padding is set.
		/// </summary>
		public AddVersionInformationPage(ITestAction action)
			: this()
		{
			this._action = action;
			this._dataAccess = Helpers.CreateTestDataAccess(action);

			// -20 draws each error icon 20 pixels toward its text box, overlapping the box's right
			// edge.
			this._errorProvider.SetIconPadding(this._componentNameTextBox, -20);
			this._errorProvider.SetIconPadding(this._versionTextBox, -20);
		}

		#region ITestCaseConfiguratorPage2 members
		public string PageName {
			get {
				return null;
			}
		}

		public Control Control {
			get {
				return this;
			}
		}

		public void Reload()
		{
			this._componentNameTextBox.Text = this._dataAccess.ReadString("Name", string.Empty);
			this._versionTextBox.Text = this._dataAccess.ReadString("Version", string.Empty);

			// An action without entries gets both loaded values stored, so the first validation
			// sees both settings.
			if (this._action.Configuration.Count == 0)
				this.Save();

			string noUsage;
			Control noUsage2;
			// Only the error markers matter here; the result and out values are discarded.
			this.Validate(out noUsage, out noUsage2);
		}

		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// Storing first means validation judges the text currently typed, not the previous
			// saved state.
			this.Save();

			return this.Validate(out stMessage, out failedControl);
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			throw new InvalidOperationException(Strings.Error_NotSupported);
		}
		#endregion

		public void Save()
		{
			// save name
			this._dataAccess.UpdateString("Name", this._componentNameTextBox.Text);

			// save Version
			this._dataAccess.UpdateString("Version", this._versionTextBox.Text);
		}

		public bool CanSave {
			get { return true; }
		}

		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// Old markers are cleared so a corrected box does not keep an earlier error.
			this._errorProvider.SetError(this._componentNameTextBox, "");
			this._errorProvider.SetError(this._versionTextBox, "");

			ICollection<IMessage> messages;
			IValidateableObject validateable = this._action as IValidateableObject;
			if (validateable != null)
			{
				validateable.Validate();
				messages = validateable.ValidationMessages;
			}
			else
			{
				messages = TestRunner.Instance.ValidateConfiguration(this._action);
			}

			if (messages == null || messages.Count == 0)
				return true;

			// The first Name or Version message decides stMessage and failedControl; each one
			// still sets its box's marker. For Version "empty" then Name "missing", stMessage is
			// "empty", failedControl is the version box, and both boxes are marked. Messages with
			// other names, or not of IConfigurationMessage, are ignored.
			foreach (IMessage message in messages)
			{
				IConfigurationMessage configMessage = message as IConfigurationMessage;
				if (configMessage != null)
				{
					switch (configMessage.Name)
					{
						case "Name":
							if (failedControl == null)
							{
								stMessage = configMessage.Text;
								failedControl = this._componentNameTextBox;
							}
							this._errorProvider.SetError(this._componentNameTextBox, configMessage.Text);
							break;
						case "Version":
							if (failedControl == null)
							{
								stMessage = configMessage.Text;
								failedControl = this._versionTextBox;
							}
							this._errorProvider.SetError(this._versionTextBox, configMessage.Text);
							break;
					}
				}
			}

			// Succeeds when no Name or Version message appeared, even if other messages were
			// returned.
			return failedControl == null;
		}

		#region UI Eventhandling
		/// <summary>
		/// The outcome is not used and e.Cancel stays unset, so focus may move on despite an error.
		/// </summary>
		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			string message;
			Control failedControl;
			this.SaveAndValidate(out message, out failedControl);
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a two-row grid, labels in column 0 and text boxes in column 1, with properties
		/// applied from the class's resources, and hooks both boxes' Validating events.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AddVersionInformationPage));
			this._tableLayoutPanel = new TableLayoutPanel();
			this._componentNameLabel = new Label();
			this._versionLabel = new Label();
			this._componentNameTextBox = new TextBox();
			this._versionTextBox = new TextBox();
			this._errorProvider = new ErrorProvider(this.components);
			this._toolTip = new ToolTip(this.components);
			this._tableLayoutPanel.SuspendLayout();
			((ISupportInitialize)this._errorProvider).BeginInit();
			this.SuspendLayout();

			resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
			this._tableLayoutPanel.Controls.Add(this._componentNameLabel, 0, 0);
			this._tableLayoutPanel.Controls.Add(this._versionLabel, 0, 1);
			this._tableLayoutPanel.Controls.Add(this._componentNameTextBox, 1, 0);
			this._tableLayoutPanel.Controls.Add(this._versionTextBox, 1, 1);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";

			resources.ApplyResources(this._componentNameLabel, "_componentNameLabel");
			this._componentNameLabel.Name = "_componentNameLabel";

			resources.ApplyResources(this._versionLabel, "_versionLabel");
			this._versionLabel.Name = "_versionLabel";

			resources.ApplyResources(this._componentNameTextBox, "_componentNameTextBox");
			this._componentNameTextBox.Name = "_componentNameTextBox";
			this._componentNameTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);

			resources.ApplyResources(this._versionTextBox, "_versionTextBox");
			this._versionTextBox.Name = "_versionTextBox";
			this._versionTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);

			this._errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;

			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._tableLayoutPanel);
			this.Name = "AddVersionInformationPage";
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			((ISupportInitialize)this._errorProvider).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
