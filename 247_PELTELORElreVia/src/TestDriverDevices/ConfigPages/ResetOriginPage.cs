/*
 * Provides a configuration page for a reset-origin test action with one setting, the device path,
 * edited through an object-selection control created by the environment. The action constructor
 * creates the data access and the selection control, places the control in the table and hooks its
 * Validating event. Reload shows the stored path, saves when the action has no configuration yet,
 * and validates. Save writes the path back, and validation shows the first DevicePath message for
 * the action on the selection control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	[global::PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_devices_resetorigin.htm")]
	public class ResetOriginPage : UserControl, ITestCaseConfiguratorPage2
	{
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess = null;
		/// <summary>
		/// Created only by the action constructor; it stays null with the parameterless one.
		/// </summary>
		private readonly ISelectObjectControl _selectObjectControl = null;

		private IContainer components;
		private GroupBox _deviceGroupBox;
		private TableLayoutPanel tableLayoutPanel1;
		private Label _pathLabel;

		public ResetOriginPage()
		{
			InitializeComponent();
		}

		public ResetOriginPage(ITestAction action) : this()
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(_action);
			_selectObjectControl = APEnvironment.CreateSelectObjectControl();

			// Initialize select object control 
			InitiallizeSelectObject();
			// When focus leaves the selection control, the path is saved and validated
			// immediately.
			_selectObjectControl.Control.Validating += new CancelEventHandler(OnValidating_SaveAndValidate);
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
			_selectObjectControl.ObjectPath = _dataAccess.ReadString("DevicePath", string.Empty);

			//After first initialization of action no existing configuration parameters. Save method must be executed.
			if (_action.Configuration.Count == 0)
				this.Save();

			//Validate to show current validation state
			string message;
			Control failedControlCtrl;
			// Outputs are discarded; this only refreshes the error shown on the selection control.
			this.Validate(out message, out failedControlCtrl);

		}

		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			// Save must run first because validation reads the action's stored configuration.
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

		#region Initialization
		private void InitiallizeSelectObject()
		{
			// ObjectValidators.IsDeviceObject is passed as the callback that decides which objects
			// the control allows.
			_selectObjectControl.AllowedObjectCallback = ObjectValidators.IsDeviceObject;

			_selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			// Placed in column 1 of row 0, beside the path label in column 0; the Left and Right
			// anchors stretch it across the column.
			tableLayoutPanel1.Controls.Add(_selectObjectControl.Control, 1, 0);
		}

		#endregion

		#region Save and Validate methods
		public void Save()
		{
			_dataAccess.UpdateString("DevicePath", _selectObjectControl.ObjectPath);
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

			// Clears any earlier error so that a fixed path no longer shows one.
			_selectObjectControl.SetError("");

			ICollection<IMessage> messages;
			IValidateableObject validateableAction = _action as IValidateableObject;
			if (validateableAction != null)
			{
				validateableAction.Validate();
				messages = validateableAction.ValidationMessages;
			}
			else
				messages = TestActionResetOrigin.ValidateConfiguration(_action);


			if (messages != null && messages.Count > 0)
			{
				foreach (IMessage message in messages)
				{
					IConfigurationMessage confMessage = message as IConfigurationMessage;
					// Only DevicePath messages count; the first one sets the outputs, while each
					// later one overwrites the control's error text, so the last message is
					// displayed.
					if (confMessage != null && confMessage.Name == "DevicePath")
					{
						if (failedControl == null)
						{
							stMessage = confMessage.Text;
							failedControl = _selectObjectControl.Control;
						}

						_selectObjectControl.SetError(confMessage.Text);
					}
				}
			}

			return failedControl == null;

		}

		/// <summary>
		/// Never sets e.Cancel, so focus can leave the control even when the path is invalid.
		/// </summary>
		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			string text;
			Control c;

			//Save and validate method executes validation, too
			SaveAndValidate(out text, out c);
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ResetOriginPage));
			this._deviceGroupBox = new GroupBox();
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this._pathLabel = new Label();
			this._deviceGroupBox.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _deviceGroupBox
			// 
			resources.ApplyResources(this._deviceGroupBox, "_deviceGroupBox");
			this._deviceGroupBox.Controls.Add(this.tableLayoutPanel1);
			this._deviceGroupBox.Name = "_deviceGroupBox";
			this._deviceGroupBox.TabStop = false;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._pathLabel, 0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _pathLabel
			// 
			resources.ApplyResources(this._pathLabel, "_pathLabel");
			this._pathLabel.Name = "_pathLabel";
			// 
			// ResetOriginPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._deviceGroupBox);
			this.Name = "ResetOriginPage";
			this._deviceGroupBox.ResumeLayout(false);
			this._deviceGroupBox.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

	}

}
