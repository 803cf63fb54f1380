/*
 * Provides a configuration page for a gateway-deletion test action with two settings: a flag to
 * remove all gateways and the name of a single gateway. Reload copies both stored values into the
 * controls, writes them back when the action has no configuration yet, and then validates.
 * SaveAndValidate and the Validating handlers first write the controls back to the action and then
 * validate. Validation puts an error icon on the checkbox or the text box for each matching
 * configuration message and reports the first failing control. Only the constructor that takes an
 * action sets the action and data access, which Reload, Save and validation all need.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	[global::PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_devices_deletegateway.htm")]
	public class DeleteGatewayPage : UserControl, ITestCaseConfiguratorPage2
	{
		private readonly ITestAction _action;
		/// <summary>
		/// Reads and writes the action's configuration values by key; stays null when the
		/// parameterless constructor is used.
		/// </summary>
		private readonly ITestDataAccess _dataAccess = null;

		private IContainer components;
		private TableLayoutPanel _mainTableLayoutPanel;
		private Label _nameLabel;
		private Button _nameButton;
		private TextBox _nameTextBox;
		private CheckBox _deleteAllCheckBox;
		private ErrorProvider _errorProvider;
		private ToolTip _toolTip;

		public DeleteGatewayPage()
		{
			InitializeComponent();
		}

		public DeleteGatewayPage(ITestAction action) : this()
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(action);
			// Negative padding moves the error icon 20 pixels toward the text box, so it overlaps
			// the box's edge instead of sitting beside it.
			_errorProvider.SetIconPadding(_nameTextBox, -20);
		}

		public string PageName
		{
			get { return null; }
		}

		public Control Control
		{
			get { return this; }
		}

		public void Reload()
		{
			// Fill controls with configuration values 
			_deleteAllCheckBox.Checked = _dataAccess.ReadBool("RemoveAllGateways", true);
			// Missing keys fall back to true and an empty name, so a new action starts in
			// delete-all mode; assigning Checked raises CheckedChanged only when the value
			// changes, and that handler toggles the text box.
			_nameTextBox.Text = _dataAccess.ReadString("GatewayName", string.Empty);

			//After first initialization of action no existing configuration parameters. Save method must be executed.
			if (_action.Configuration.Count == 0)
				this.Save();

			//Validate to show current validation state
			string message;
			Control failedControlCtrl;
			// The result and outputs are discarded; the call only refreshes the error icons.
			this.Validate(out message, out failedControlCtrl);

		}

		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			// Save must run first because validation inspects the action's stored configuration,
			// not the controls.
			Save();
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

		private void _deleteAllCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// The name can only be edited while a single gateway is targeted.
			_nameTextBox.Enabled = !_deleteAllCheckBox.Checked;
		}

		private void _nameButton_Click(object sender, EventArgs e)
		{
			SelectGatewayForm dialog = new SelectGatewayForm();
			if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				IGateway gateway = dialog.SelectedGateway;
				if (gateway != null)
				{
					// Enabled is set here as well because unchecking only raises CheckedChanged if
					// the box was checked.
					_nameTextBox.Enabled = true;
					_nameTextBox.Text = gateway.Name;
					_deleteAllCheckBox.Checked = false;

				}

				//Updates validation status - validation not fired after assigning new gateway name
				OnValidating_SaveAndValidate(this, new CancelEventArgs());
			}

		}

		public void Save()
		{
			_dataAccess.UpdateBool("RemoveAllGateways", _deleteAllCheckBox.Checked);
			if (!_deleteAllCheckBox.Checked)
			{
				// While delete-all is checked, the stored name is left untouched, so a previously
				// saved name survives toggling the checkbox on and off.
				_dataAccess.UpdateString("GatewayName", _nameTextBox.Text);

			}
		}

		public bool CanSave
		{
			get
			{
				return true;	// Default for ConfigPages without management of save state 
			}
		}

		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// Both icons are cleared first so that errors fixed since the last run disappear.
			_errorProvider.SetError(_deleteAllCheckBox, "");
			_errorProvider.SetError(_nameTextBox, "");

			ICollection<IMessage> messages;
			// The action's own validation takes precedence; the static validator is used only when
			// the action cannot validate itself.
			IValidateableObject validateableAction = _action as IValidateableObject;
			if (validateableAction != null)
			{
				validateableAction.Validate();
				messages = validateableAction.ValidationMessages;
			}
			else
				messages = TestActionDeleteGateway.ValidateConfiguration(_action);


			if (messages != null && messages.Count > 0)
			{
				foreach (IMessage message in messages)
				{
					IConfigurationMessage confMessage = message as IConfigurationMessage;
					if (confMessage != null)
					{
						switch (confMessage.Name)
						{
							case "RemoveAllGateways":
								// Only the first matching message sets the outputs; for example,
								// messages for RemoveAllGateways and then GatewayName give the
								// checkbox as failedControl, yet both controls show an icon.
								if (failedControl == null)
								{
									stMessage = confMessage.Text;
									failedControl = _deleteAllCheckBox;
								}
								_errorProvider.SetError(_deleteAllCheckBox, confMessage.Text);
								break;
							case "GatewayName":
								if (failedControl == null)
								{
									stMessage = confMessage.Text;
									failedControl = _nameTextBox;
								}
								_errorProvider.SetError(_nameTextBox, confMessage.Text);
								break;
							// Non-configuration messages and other names are ignored and do not
							// make the result false.
							default:
								break;
						}
					}
				}
			}

			return failedControl == null;

		}

		/// <summary>
		/// Wired to Validating on both the text box and the checkbox; e.Cancel is never set, so
		/// focus can still leave an invalid control.
		/// </summary>
		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			string text;
			Control c;

			//Save and validate method executes validation, too
			SaveAndValidate(out text, out c);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the checkbox across all three columns in row 0, with the label, text box and
		/// button in row 1 of that table.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DeleteGatewayPage));
			this._mainTableLayoutPanel = new TableLayoutPanel();
			this._nameLabel = new Label();
			this._nameButton = new Button();
			this._nameTextBox = new TextBox();
			this._deleteAllCheckBox = new CheckBox();
			this._errorProvider = new ErrorProvider(this.components);
			this._toolTip = new ToolTip(this.components);
			this._mainTableLayoutPanel.SuspendLayout();
			((ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _mainTableLayoutPanel
			// 
			resources.ApplyResources(this._mainTableLayoutPanel, "_mainTableLayoutPanel");
			this._mainTableLayoutPanel.Controls.Add(this._nameLabel, 0, 1);
			this._mainTableLayoutPanel.Controls.Add(this._nameButton, 2, 1);
			this._mainTableLayoutPanel.Controls.Add(this._nameTextBox, 1, 1);
			this._mainTableLayoutPanel.Controls.Add(this._deleteAllCheckBox, 0, 0);
			this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
			// 
			// _nameLabel
			// 
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Name = "_nameLabel";
			// 
			// _nameButton
			// 
			resources.ApplyResources(this._nameButton, "_nameButton");
			this._nameButton.Name = "_nameButton";
			this._nameButton.UseVisualStyleBackColor = true;
			this._nameButton.Click += new EventHandler(this._nameButton_Click);
			// 
			// _nameTextBox
			// 
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.Name = "_nameTextBox";
			this._nameTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _deleteAllCheckBox
			// 
			resources.ApplyResources(this._deleteAllCheckBox, "_deleteAllCheckBox");
			this._mainTableLayoutPanel.SetColumnSpan(this._deleteAllCheckBox, 3);
			this._deleteAllCheckBox.Name = "_deleteAllCheckBox";
			this._deleteAllCheckBox.UseVisualStyleBackColor = true;
			this._deleteAllCheckBox.CheckedChanged += new EventHandler(this._deleteAllCheckBox_CheckedChanged);
			this._deleteAllCheckBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// DeleteGatewayPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._mainTableLayoutPanel);
			this.Name = "DeleteGatewayPage";
			this._mainTableLayoutPanel.ResumeLayout(false);
			this._mainTableLayoutPanel.PerformLayout();
			((ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

	}
}
