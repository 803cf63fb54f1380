/*
 * Edits two string settings of a test action, "Path" and "Regex", through an object selector
 * limited to device objects and a text box. Reload copies the stored values into both editors,
 * writes them back when the action has no configuration entries yet, and then validates so error
 * markers show. Leaving either editor raises Validating, which calls SaveAndValidate, so each edit
 * is stored before validation reads it. Validation asks the action itself when it is an
 * IValidateableObject and otherwise the test runner, then maps messages named "Path" or "Regex"
 * onto the matching editor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverTestreport.ConfigPages
{
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_testreport_addruntimeversioninformation.htm")]
	public class AddRuntimeVersionInformationPage : UserControl, ITestCaseConfiguratorPage2
	{
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;
		private readonly ISelectObjectControl _selectObjectControl;

		private IContainer components;
		private TableLayoutPanel _tableLayoutPanel;
		private Label _devicePathLabel;
		private Label _regExLabel;
		private TextBox _regExTextBox;
		private ErrorProvider _errorProvider;
		private ToolTip _toolTip;

		public AddRuntimeVersionInformationPage()
			: base()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Chains to the parameterless constructor so InitializeComponent has built the layout and
		/// error provider before this body uses them; the selector is created here at run time and
		/// inserted afterwards.
		/// </summary>
		public AddRuntimeVersionInformationPage(ITestAction action)
			: this()
		{
			this._action = action;
			this._dataAccess = Helpers.CreateTestDataAccess(action);
			this._selectObjectControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);

			InitiallizeSelectObject();

			// A padding of -20 draws the error icon 20 pixels toward the text box, over its right
			// edge, instead of beside it.
			this._errorProvider.SetIconPadding(this._regExTextBox, -20);
			// The selector's Validating is wired here because the selector does not exist yet when
			// InitializeComponent hooks up the text box.
			this._selectObjectControl.Control.Validating += OnValidating_SaveAndValidate;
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
			this._selectObjectControl.ObjectPath = this._dataAccess.ReadString("Path", string.Empty);
			this._regExTextBox.Text = this._dataAccess.ReadString("Regex", string.Empty);

			// With no entries yet, the values just loaded are written back so the action holds
			// both settings before the first validation.
			if (this._action.Configuration.Count == 0)
				this.Save();

			string noUsage;
			Control noUsage2;
			// The result is ignored; the call is made only to refresh the error markers.
			this.Validate(out noUsage, out noUsage2);
		}

		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// Saving first makes validation check what the editors hold now rather than the last
			// stored values.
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

		private void InitiallizeSelectObject()
		{
			this._selectObjectControl.AllowedObjectCallback = new AllowedObjectDelegate(ObjectValidators.IsDeviceObject);
			this._selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			// Column 1, row 0 sits beside the device path label, and the two-column span gives the
			// selector the rest of that row.
			this._tableLayoutPanel.Controls.Add(this._selectObjectControl.Control, 1, 0);
			this._tableLayoutPanel.SetColumnSpan(this._selectObjectControl.Control, 2);
		}

		public void Save()
		{
			// save path
			this._dataAccess.UpdateString("Path", this._selectObjectControl.ObjectPath);

			// save regex
			this._dataAccess.UpdateString("Regex", this._regExTextBox.Text);
		}

		public bool CanSave {
			get { return true; }
		}

		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// Both markers are cleared first so a field that is now correct loses a marker left by
			// an earlier run.
			this._selectObjectControl.SetError("");
			this._errorProvider.SetError(this._regExTextBox, "");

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

			// The first Path or Regex message supplies stMessage and failedControl, while each
			// such message sets its field's marker, a later one replacing an earlier text. For
			// Regex "bad" then Path "missing", stMessage is "bad", failedControl is the text box,
			// and both editors are marked. Other names and messages that are not
			// IConfigurationMessage are skipped.
			foreach (IMessage message in messages)
			{
				IConfigurationMessage configMessage = message as IConfigurationMessage;
				if (configMessage != null)
				{
					switch (configMessage.Name)
					{
						case "Path":
							if (failedControl == null)
							{
								stMessage = configMessage.Text;
								failedControl = this._selectObjectControl.Control;
							}
							this._selectObjectControl.SetError(configMessage.Text);
							break;
						case "Regex":
							if (failedControl == null)
							{
								stMessage = configMessage.Text;
								failedControl = this._regExTextBox;
							}
							this._errorProvider.SetError(this._regExTextBox, configMessage.Text);
							break;
					}
				}
			}

			// True when no message named Path or Regex was found, even if other messages exist.
			return failedControl == null;
		}

		#region UI Eventhandling
		/// <summary>
		/// e.Cancel is left unset, so focus can leave an editor whose value failed validation.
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
			// components owns the error provider and tool tip, so disposing it releases both.
			if (disposing && this.components != null)
				this.components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AddRuntimeVersionInformationPage));
			this._tableLayoutPanel = new TableLayoutPanel();
			this._devicePathLabel = new Label();
			this._regExLabel = new Label();
			this._regExTextBox = new TextBox();
			this._errorProvider = new ErrorProvider(this.components);
			this._toolTip = new ToolTip(this.components);
			this._tableLayoutPanel.SuspendLayout();
			((ISupportInitialize)this._errorProvider).BeginInit();
			this.SuspendLayout();

			resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
			this._tableLayoutPanel.Controls.Add(this._devicePathLabel, 0, 0);
			this._tableLayoutPanel.Controls.Add(this._regExLabel, 0, 1);
			this._tableLayoutPanel.Controls.Add(this._regExTextBox, 1, 1);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";

			resources.ApplyResources(this._devicePathLabel, "_devicePathLabel");
			this._devicePathLabel.Name = "_devicePathLabel";

			resources.ApplyResources(this._regExLabel, "_regExLabel");
			this._regExLabel.Name = "_regExLabel";

			resources.ApplyResources(this._regExTextBox, "_regExTextBox");
			this._regExTextBox.Name = "_regExTextBox";
			this._regExTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);

			this._errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;

			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._tableLayoutPanel);
			this.Name = "AddRuntimeVersionInformationPage";
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			((ISupportInitialize)this._errorProvider).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
